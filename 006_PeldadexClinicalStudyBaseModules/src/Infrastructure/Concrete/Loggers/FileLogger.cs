/*
 * Appends timestamped lines to one fixed log file under C:\temp and creates the directory and the
 * file on first use. All four public methods go through WriteToFile, which echoes the text to
 * Debug output and then writes one line under a lock that every instance shares. A failure while
 * writing is caught and reported only to Debug output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Loggers;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Loggers
{
    public class FileLogger : ILogger
    {
        private const string Dir = @"C:\temp";
        private const string LogFile = @"C:\temp\ClinicalStudy.log";
        private static readonly object WriteLock = new object();

        public void LogException(Exception ex, string source)
        {
            WriteToFile("*** ERROR " + ex.Message + " " + ex.StackTrace, source);
        }

        public void Log(string msg)
        {
            WriteToFile(msg, null);
        }

        /// <summary>
        /// string.Format runs before WriteToFile's try block, so a malformed format string throws
        /// to the caller instead of being swallowed.
        /// </summary>
        public void LogFormat(string text, params object[] p)
        {
            WriteToFile(string.Format(text, p), null);
        }

        public void Log(string msg, string source)
        {
            WriteToFile(msg, source);
        }

        /// <summary>
        /// A line holds the time, the source and the text; source "Matrix" and text "ok" give
        /// "&lt;local time&gt; - Source:Matrix::ok", and a null source gives "Source:::ok".
        /// </summary>
        private static void WriteToFile(string text, string source)
        {
            Debug.WriteLine(text);
            // One write at a time, so the exists check and the create or append of two threads
            // cannot interleave.
            lock (WriteLock)
            try
            {
                // Determine whether the directory exists.
                if (!Directory.Exists(Dir))
                {
                    // Try to create the directory.
                    Directory.CreateDirectory(Dir);
                }

                if (File.Exists(LogFile))
                {
                    using (var w = File.AppendText(LogFile))
                    {
                        w.WriteLine(string.Format("{0} - Source:{1}::{2}", DateTime.Now.ToString(), source, text));
                        w.Flush();
                        w.Close();
                    }
                }
                else
                {
                    using (var w = File.CreateText(LogFile))
                    {
                        w.WriteLine(string.Format("{0} - Source:{1}::{2}", DateTime.Now.ToString(), source, text));
                        w.Flush();
                        w.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Reporting the error here keeps a failed file write from reaching the caller.
                Debug.WriteLine("Logger " + e.Message);
            }
        }
    }
}
