using System.IO;
using System.Text;

namespace FilesOperation
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class Files
    {
        /// <summary>
        /// Appends content to fileName in folderPath, creating the folder with its parents and the
        /// file when missing. A backslash in folderPath stands for the host's folder separator.
        /// Nothing is caught here: Log swallows every failure itself.
        /// </summary>
        public void SaveFile(string folderPath, string fileName, string content, string encoding)
        {
            folderPath = folderPath.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(folderPath);
            File.AppendAllText(Path.Combine(folderPath, fileName), content, Encoding.GetEncoding(encoding));
        }
    }
}
