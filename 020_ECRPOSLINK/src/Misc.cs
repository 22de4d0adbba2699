/*
 * Appends timestamped messages to a log file in a fixed folder when the ENABLE_LOGGING setting
 * equals "1". LogInfo reloads the settings on every call, creates the folder if it is missing, and
 * opens, writes and closes the file for each message, so no stream is kept between calls.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ECR_POSLINK {
    class Misc {


        #region log functions
        public static void LogInfo (string msg) {
            ECR_POSLINK.Properties.Settings logsettings = new ECR_POSLINK.Properties.Settings();
            if (logsettings.ENABLE_LOGGING.Equals("1")) {
                System.IO.StreamWriter sw = null;
                string fileName = logsettings.logfilename;
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo("C:\\\\logs\\\\ecrposlog\\\\");
                if (!di.Exists) {
                    di.Create();
                }
                try {
                    // OpenOrCreate keeps earlier content, and FileShare.ReadWrite lets other
                    // handles open the file at the same time.
                    sw = new System.IO.StreamWriter(new System.IO.FileStream(di.FullName + fileName,
                                                                            System.IO.FileMode.OpenOrCreate,
                                                                            System.IO.FileAccess.ReadWrite,
                                                                            System.IO.FileShare.ReadWrite));
                    // Without this seek the stream starts at offset 0 and overwrites earlier
                    // lines.
                    sw.BaseStream.Seek(0, System.IO.SeekOrigin.End);

                    sw.WriteLine(DateTime.Now + ">>> " + msg);
                    // Update the underlying file.
                    sw.Flush();
                    sw.Close();

                } finally {
                    if (sw != null)
                        sw = null;
                }
            }
        }
        #endregion
    }
}
