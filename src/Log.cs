/*
 * Writes log text to dated files under a root folder, with one subfolder per log type. The public
 * methods build a block of lines that all carry one timestamp and sit between dashed separator
 * lines, then pass it to a private WriteLog. WriteLog picks the type folder, adds a yyyyMM month
 * folder and a yyyy-MM-dd file name, and hands the text to Files.SaveFile as UTF-8. The shared
 * static instance is rooted at the application base directory, while GetIns(string) builds an
 * instance for a given root. Every method swallows all exceptions, so a failed write gives no sign
 * to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace FilesOperation
{
    public class Log
    {
        /// <summary>
        /// 日志类型
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// Each name selects a Log\&lt;name&gt;\ subfolder in WriteLog, and WriteErrorLog
            /// prints the name, not the number, on its Ect line.
            /// </summary>
            System = 0,
            Error = 10,
            SqlError = 20
        }

        /// <summary>
        /// Created once when the type is initialised and returned by the parameterless GetIns, so
        /// all callers of GetIns() share one root folder.
        /// </summary>
        private static Log _instance = new Log();

        /// <summary>
        /// 获取默认实例
        /// </summary>
        public static Log GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// Returns a new instance on each call rather than a cached one. The path is joined by
        /// plain string concatenation, so it needs a trailing backslash: "C:\data" would give
        /// "C:\dataLog\System\".
        /// </summary>
        public static Log GetIns(string strLogPath)
        {
            return new Log(strLogPath);
        }

        /// <summary>
        /// 默认构造，在站点目录下写入日志
        /// </summary>
        public Log()
        {
            this.LogPath = System.AppDomain.CurrentDomain.BaseDirectory;
        }

        private object lockHelper = new object();

        private string LogPath = System.AppDomain.CurrentDomain.BaseDirectory;

        public Log(string strLogPath)
        {
            this.LogPath = strLogPath;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        private void WriteLog(String LogStr, LogType logType)
        {
            try
            {
                string folderPath = this.LogPath;

                #region 确定文件夹路径
                // A LogType value cast from a number outside the three names matches no case, so
                // the month folder goes directly under LogPath.
                switch (logType)
                {
                    case LogType.System:
                        folderPath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        folderPath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        folderPath += "Log\\SqlError\\";
                        break;
                }
                // The month folder and the day file name both come from DateTime.Now, so each
                // month gets its own folder and each day its own file.
                folderPath += DateTime.Now.ToString("yyyyMM") + "\\";
                #endregion

                //创建日志文件
                string logFileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                Files file = new Files();
                file.SaveFile(folderPath, logFileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }


        /// <summary>
        /// 写日志，自定义文件名
        /// </summary>
        private void WriteLog(String LogStr, LogType logType, string LogFileName)
        {
            try
            {
                string folderPath = this.LogPath;

                #region 确定文件夹路径
                switch (logType)
                {
                    case LogType.System:
                        folderPath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        folderPath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        folderPath += "Log\\SqlError\\";
                        break;
                }
                folderPath += DateTime.Now.ToString("yyyyMM") + "\\";
                #endregion

                //创建日志文件
                string logFileName = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                Files file = new Files();
                file.SaveFile(folderPath, logFileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime time = DateTime.Now;
                // The milliseconds are not padded here, so 7 ms prints as ":7", while the
                // WriteReadmeLog methods pad to three digits (":007").
                string timeStr = "[" + time.ToString("yyyy-MM-dd HH:mm:ss:") + time.Millisecond.ToString() + "] ";
                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                // GetBaseException returns the innermost exception. The lines below then print the
                // outer exception's message, source and stack, so an exception with no inner
                // exception shows its message and stack twice.
                str.AppendFormat("{0} Error Msg：{1}", timeStr, ex.GetBaseException().Message);
                str.AppendLine();
                str.AppendFormat("{0} Stack：{1}", timeStr, ex.GetBaseException().StackTrace);
                str.AppendLine();
                str.AppendFormat("{0} Ect：{1}", timeStr, logType);
                str.AppendLine();
                str.AppendFormat("{0} {1}", timeStr, ex.Message.ToString());
                str.AppendLine();
                str.AppendFormat("{0} {1}", timeStr, ex.Source);
                str.AppendLine();
                str.AppendFormat("{0} {1}", timeStr, ex.StackTrace);
                str.AppendLine();
                str.AppendLine("----------------------------------");
                this.WriteLog(str.ToString(), logType);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// 写提示日志
        /// </summary>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime time = DateTime.Now;
                string timeStr = "[" + time.ToString("yyyy-MM-dd HH:mm:ss:") + time.Millisecond.ToString("000") + "] ";

                StringBuilder str = new StringBuilder();

                str.AppendLine("----------------------------------");

                // Each item is written through AppendFormat, so a null item gives an empty text
                // after the timestamp. A null list throws here, the exception is swallowed, and
                // nothing is written.
                foreach (object item in arrMsg)
                {
                    str.AppendFormat("{0} {1}", timeStr, item);
                    str.AppendLine();
                }

                str.AppendLine("----------------------------------");

                this.WriteLog(str.ToString(), logType);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// 写提示日志
        /// </summary>
        public void WriteReadmeLog(List<string> ltMsg, LogType logType)
        {
            try
            {
                DateTime time = DateTime.Now;
                string timeStr = "[" + time.ToString("yyyy-MM-dd HH:mm:ss:") + time.Millisecond.ToString("000") + "] ";

                StringBuilder str = new StringBuilder();

                str.AppendLine("----------------------------------");

                // Same layout as the ArrayList overload. An empty list still writes the two
                // separator lines.
                foreach (string item in ltMsg)
                {
                    str.AppendFormat("{0} {1}", timeStr, item);
                    str.AppendLine();
                }

                str.AppendLine("----------------------------------");
                this.WriteLog(str.ToString(), logType);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// 写提示日志
        /// </summary>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, string LogFileName)
        {
            try
            {
                DateTime time = DateTime.Now;
                string timeStr = "[" + time.ToString("yyyy-MM-dd HH:mm:ss:") + time.Millisecond.ToString("000") + "] ";

                StringBuilder str = new StringBuilder();

                str.AppendLine("----------------------------------");

                foreach (object item in arrMsg)
                {
                    str.AppendFormat("{0} {1}", timeStr, item);
                    str.AppendLine();
                }

                str.AppendLine("----------------------------------");

                // Goes to the custom-name WriteLog, so the file is LogFileName_yyyy-MM-dd.log
                // instead of the daily default.
                this.WriteLog(str.ToString(), logType, LogFileName);
            }
            catch (System.Exception)
            {

            }
        }
    }
}
