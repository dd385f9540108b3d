/*
 * Command-line demo that writes the given lines to a Log rooted at the first argument in three
 * ways. It writes them once as a List<string> and once as an ArrayList under the name "example".
 * It then joins them with "; " into the message of an exception that is thrown and caught at once,
 * so WriteErrorLog gets a real stack trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FilesOperation;

namespace Example
{
    /// <summary>
    /// Writes one entry of each kind: dotnet run --project example -- &lt;folder&gt;/ "line" ...
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both a folder and at least one line are needed, or the program exits with code 1
            // before any Log is made.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: example <log folder ending with a separator> <line> [<line> ...]");
                return 1;
            }

            Log log = Log.GetIns(args[0]);
            List<string> lines = args.Skip(1).ToList();

            log.WriteReadmeLog(lines, Log.LogType.System);
            log.WriteReadmeLog(new ArrayList(lines), Log.LogType.System, "example");
            try
            {
                throw new InvalidOperationException(string.Join("; ", lines));
            }
            catch (Exception ex)
            {
                log.WriteErrorLog(ex, Log.LogType.Error);
            }
            return 0;
        }
    }
}
