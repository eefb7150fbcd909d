/*
 * Appends timestamped lines to a daily text log under a year/month folder tree rooted at filePath,
 * creating any missing folders first. Each call opens the day's file in append mode, writes one
 * line and closes it, so nothing stays open between calls.
 */
using System;
using System.IO;

namespace MelreVo.LIB
{
    /// <summary>
    /// 에러 로그를 Write하는 기능
    /// </summary>
    public class saveAsFile
    {
        public static string filePath = @"C:\POPLog";
        public void Write(string log)
        {
            // The if statement ends at its semicolon, so the braced block below runs on every
            // call, not only after the root folder is created.
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
            {
                if (!Directory.Exists(filePath + @"\" + DateTime.Now.ToString("yyyy")))
                {
                    Directory.CreateDirectory(filePath + @"\" + DateTime.Now.ToString("yyyy"));
                    Directory.CreateDirectory(filePath + @"\" + DateTime.Now.ToString("yyyy") + @"\" + DateTime.Now.ToString("MM"));
                }
                else
                {
                    if (!Directory.Exists(filePath + @"\" + DateTime.Now.ToString("yyyy") + @"\" + DateTime.Now.ToString("MM"))) Directory.CreateDirectory(filePath + @"\" + DateTime.Now.ToString("yyyy") + @"\" + DateTime.Now.ToString("MM"));
                }
                string fileName = filePath + @"\" + DateTime.Now.ToString("yyyy") + @"\" + DateTime.Now.ToString("MM") + @"\" + DateTime.Now.ToString("yyyy-MM-dd") + @".txt";
                using (StreamWriter w = new StreamWriter(fileName, true))
                {
                    w.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + log);
                    w.Close();
                }
            }
        }
    }
}
