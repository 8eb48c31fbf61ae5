/*
 * Writes text lines or raw bytes to a file path, creating its directory when needed.
 * SaveStringsToFile queues the write on a background task behind the one queued before it and
 * returns at once, so such writes run one at a time, in call order. SaveBytesToFile writes
 * synchronously and reports success.
 */
using System;




using System.Threading.Tasks;

using System.IO;



namespace IXTELIX

{
    internal class FileWriter

    {

        // Generate locker

        private static object fileLocker = new object();

        // Last queued write, so that queued writes run in call order
        private static Task lastWriteTask = Task.FromResult(0);



        // Method to save data to specific file

        internal static void SaveStringsToFile(string filePath, string[] saveData, bool overwriteExisting = false)

        {

            // declare local directory path

            string localDirectoryPath = "";



            // check file directory

            try

            {

                // get the directory path fromthe filepath

                localDirectoryPath = Path.GetDirectoryName(filePath);

            }

            catch (Exception ex)

            {

                // A path that GetDirectoryName rejects ends the call without writing, and its
                // exception reaches the caller, as do those of the directory creation below.
                throw;

            }



            // check directory path exist

            if (!string.IsNullOrEmpty(localDirectoryPath) && !Directory.Exists(localDirectoryPath))

            {

                // create directory

                Directory.CreateDirectory(localDirectoryPath);

            }



            // write data to csv files via task

            lock (fileLocker)
            {
            lastWriteTask = lastWriteTask.ContinueWith(_ =>

            {

                // Because the write runs later, the caller gets no result, and any exception is
                // swallowed here. The lock is static, so writes from every caller go one at a
                // time, even to different files.
                try

                {

                    // lock the file to write

                    lock (fileLocker)

                    {

                        // check overwrite is desired or not

                        if (!overwriteExisting)

                        {

                            // AppendAllLines creates a missing file and adds each string followed
                            // by a line break.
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

            }, TaskScheduler.Default);
            }

        }



        // Method to save data to specific file

        internal static bool SaveBytesToFile(string filePath, byte[] saveData)

        {

            // declare local directory path

            string localDirectoryPath = "";



            // check file directory

            try

            {

                // get the directory path fromthe filepath

                localDirectoryPath = Path.GetDirectoryName(filePath);



                // check directory path exist

                if (!string.IsNullOrEmpty(localDirectoryPath) && !Directory.Exists(localDirectoryPath))

                {

                   // create directory

                   Directory.CreateDirectory(localDirectoryPath);

                }



                // write to file

                File.WriteAllBytes(filePath, saveData);

                return true;

            }

            catch (Exception ex)

            {

                // Any failure, including directory creation, returns false instead of throwing;
                // WriteAllBytes replaces an existing file entirely.
                return false;

            }            

        }

    }

}
