/*
 * Static helpers that write lines or bytes to a file, creating the parent directory first. Line
 * writes run on a background task and are serialized by one static lock. Byte writes run
 * synchronously and report success as a Boolean.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace IXTELIX
{
    /// <summary>
    /// This class is used to help save string and bytes in a better structured manner
    /// </summary>
    internal class FileWriter
    {
        /// <summary>
        /// Shared by every SaveStringsToFile call, so concurrent background writes, to any file,
        /// happen one at a time.
        /// </summary>
        private static Object fileLocker;
        static FileWriter()
        {
            fileLocker = new Object();
        }


        internal static void SaveStringsToFile(String filePath, String[] saveData, Boolean overwriteExisting = false)
        {
            String dirName = "";
            try
            {
                //Get Directory
                dirName = Path.GetDirectoryName(filePath);
            }
            catch(Exception ex)
            {
                // An invalid path ends the call silently.
                return;
            }

            //Check if directory exist:
            if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
            {
                // A bare file name has an empty directory, so nothing is created; an exception
                // here reaches the caller.
                Directory.CreateDirectory(dirName);
            }


            //Save the file accordingly 
            Task.Run(() => {
                // By now the method has already returned, and any failure inside this task is
                // swallowed.
                try
                {
                    lock (fileLocker)
                    {
                        // The default appends and creates the file if it is missing; true replaces
                        // its contents.
                        if (!overwriteExisting)
                        {
                            File.AppendAllLines(filePath, saveData);
                        }
                        else
                        {
                            File.WriteAllLines(filePath, saveData);
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }


        /// <summary>
        /// Returns true once the bytes have been written, replacing any existing file. Returns
        /// false on any exception, including one from directory creation. Runs without fileLocker.
        /// </summary>
        internal static Boolean SaveBytesToFile(String filePath, byte[] saveData)
        {
            String dirName = "";
            try
            {
                //Get Directory
                dirName = Path.GetDirectoryName(filePath);

                //Check if directory exist:
                if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }

                File.WriteAllBytes(filePath, saveData);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
