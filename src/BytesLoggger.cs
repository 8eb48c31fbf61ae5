/*
 * Collects byte buffers from callers and appends them, on a timer, to numbered log files in one
 * directory. SaveToLog pads each buffer to a multiple of 16 bytes and queues it under
 * bufferLocker. Each timer tick, the elapsed handler stops the timer, joins the queued buffers
 * into one array, hands it to RecordCmdHistFile and removes only the entries it joined.
 * RecordCmdHistFile picks the target file on a background task and appends under fileLocker. It
 * rolls over to the next number once a file passes 100,000,000 bytes and shifts old files down
 * once numbers run out. Every failure is swallowed, so callers never see an exception.
 */
using System;

using System.Linq;

using System.Text;

using System.Timers;

using System.IO;

using System.Threading.Tasks;

using System.Collections.Generic;



namespace IXTELIX

{

    // Class to log and save bytes to a file

    internal class BytesLoggger    

    {

        // Log timer

        private System.Timers.Timer logTimer;



        // Log file name

        private string sharedLogFileName;



        // Log file directory

        private string sharedLogFileDirectory;



        // Buffers waiting to be saved to file

        private List<Byte[]> _saveToFileBufferList;



        // Private variable for lock of the buffer list

        private object bufferLocker;



        // Object for write privilege

        private object fileLocker;



        // Extension of the log files

        private string _fileExtension = ".dat";



        // constructor function

        public BytesLoggger(string logFilePath, double saveIntervalms = 10000, int fileFormat = 0)

        {

            // init log timer

            logTimer = new System.Timers.Timer(saveIntervalms);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler runs
            // alongside callers of SaveToLog; the two lockers keep the list and the files
            // consistent between them.
            logTimer.Elapsed += LogTimer_Elapsed;



            // init buffer list

            this._saveToFileBufferList = new List<Byte[]>();



            // init the locker

            bufferLocker = new object();

            // fileLocker serialises file shifting and appends across the background tasks that
            // RecordCmdHistFile starts, one per flush.
            fileLocker = new object();



            // setup the file type to save

            switch (fileFormat)

            {

                // Only 1 selects .csv; 0 and any other value give .dat. The extension changes only
                // the file name, not the bytes written.
                case 0:

                    _fileExtension = ".dat";

                    break;

                case 1:

                    _fileExtension = ".csv";

                    break;

                default:

                    _fileExtension = ".dat";

                    break;

            }



            // For a path such as logs/run, the stored name is run and the directory is logs, so
            // the first file written is logs/run1.dat. The timer starts only after both parts are
            // stored, so no flush sees them unset.
            try

            {

                // save log file name

                sharedLogFileName = Path.GetFileName(logFilePath);



                // save log file directory

                sharedLogFileDirectory = Path.GetDirectoryName(logFilePath);

                if (string.IsNullOrEmpty(sharedLogFileDirectory))

                {

                    sharedLogFileDirectory = ".";

                }



                // start log timer

                logTimer.Start();

            }

            catch (Exception ex)

            {

            }

        }



        // Save command to list

        public void SaveToLog(byte[] inputBuffer)

        {

            // An empty buffer is skipped; a null one throws inside the try and is dropped
            // silently.
            try

            {

                // check the input buffer

                if (inputBuffer.Length != 0)

                {

                    // init the buffer data

                    byte[] localSaveBytes = new byte[] { };



                    // calculate the size (size = 16x)

                    int bufferCount = (((inputBuffer.Length - 1) / 16) * 16) + 16;



                    // resize the buffer

                    Array.Resize(ref localSaveBytes, bufferCount);



                    // blockcopy

                    Buffer.BlockCopy(inputBuffer, 0, localSaveBytes, 0, inputBuffer.Length);



                    // add to list

                    lock (this.bufferLocker)

                    {

                        // The queued entry is a copy rounded up to a multiple of 16 bytes with
                        // zero fill, from ((len - 1) / 16) * 16 + 16: 1 byte gives 16, 16 gives
                        // 16, 17 gives 32.
                        this._saveToFileBufferList.Add(localSaveBytes);

                    }

                }

            }

            catch (Exception ex)

            {

            }

        }



        // log timer interval

        private void LogTimer_Elapsed(object sender, ElapsedEventArgs e)

        {

            // Stopping first halts further ticks while this flush runs, and the finally block
            // restarts the timer even when the flush throws. The count is read once, so buffers
            // added during the flush wait for the next tick.
            try

            {

                // stop

                logTimer.Stop();



                lock (this.bufferLocker)

                {

                // get bytes list count

                int logBytesListCount = this._saveToFileBufferList.Count;



                // check list

                if (logBytesListCount > 0)

                {

                    // init local

                    int totalBytes = 0;



                    // calculate total byte length

                    for (int i = 0; i < logBytesListCount; i++)

                    {

                        // calculate total bytes

                        totalBytes += this._saveToFileBufferList[i].Length;

                    }



                    // init the save bytes

                    byte[] localSaveBytes = new byte[totalBytes];



                    // init the offset

                    int saveOffset = 0;



                    // add bytes to the save byte

                    for (int i = 0; i < logBytesListCount; i++)

                    {

                        // blockcopy

                        Buffer.BlockCopy(this._saveToFileBufferList[i].ToArray(), 0, localSaveBytes, saveOffset, this._saveToFileBufferList[i].Length);



                        // set offset

                        saveOffset += this._saveToFileBufferList[i].Length;

                    }



                    // save to file

                    this.RecordCmdHistFile(localSaveBytes);



                    // remove the saved entries from the list

                    lock (this.bufferLocker)

                    {

                        // Only the entries just joined are removed; later ones stay in order. This
                        // runs once RecordCmdHistFile has queued its write task, not after the
                        // write finishes.
                        _saveToFileBufferList.RemoveRange(0, logBytesListCount);

                    }

                }

                }

            }

            catch (Exception ex)

            {

            }

            finally

            {

                logTimer.Start();

            }

        }



        //file write

        private void RecordCmdHistFile(byte[] cmdHistBuffer)

        {

            // Files are named directory/name plus a number plus the extension, starting at 1; the
            // data is copied so the queued task owns its own array.
            try

            {

                // data directory

                if (!Directory.Exists(sharedLogFileDirectory))

                {

                    Directory.CreateDirectory(sharedLogFileDirectory);

                }



                // file directory

                string configFileName = sharedLogFileDirectory + "/" + this.sharedLogFileName + "1" + _fileExtension;



                // create local bytes

                byte[] localFileBytes = new byte[] { };



                // resize local bytes

                Array.Resize(ref localFileBytes, cmdHistBuffer.Length);



                // blockcopy

                Buffer.BlockCopy(cmdHistBuffer, 0, localFileBytes, 0, cmdHistBuffer.Length);



                // task

                Task.Run(() =>

                {

                    // While the current file exceeds 100,000,000 bytes, the next number is tried,
                    // and a missing file counts as size 0 and ends the search. With run1 full and
                    // run2 at 40 MB, the loop runs once, picks run2 and leaves postFix at 3.
                    // postFix ends above 10 only when files 1 through 9 are all full.
                    try

                    {

                        // check file

                        if (File.Exists(configFileName))

                        {

                            // get current file size (in bytes)

                            long fileSizeBytes = new FileInfo(configFileName).Length;



                            // init the post fix

                            int postFix = 2;



                            // check until current size is lower than 100mb

                            while (fileSizeBytes > 100000000)

                            {

                                // change file name

                                configFileName = this.sharedLogFileName + postFix;



                                // increment

                                postFix++;



                                // file directory

                                configFileName = sharedLogFileDirectory + "/" + configFileName + _fileExtension;



                                // check file

                                if (File.Exists(configFileName))

                                {

                                    // update file size in bytes

                                    fileSizeBytes = new FileInfo(configFileName).Length;

                                }

                                else

                                {

                                    // return 0

                                    fileSizeBytes = 0;

                                }

                            }



                            // check the file numbers

                            if (postFix > 10)

                            {

                                // wait lock to manipulate files

                                lock (fileLocker)

                                {

                                    // re-order files

                                    // each file from 3 to 9 replaces the file numbered two below it

                                    for (int i = 3; i < 10; i++)

                                    {

                                        // Trace with files 1 to 9 present: i = 3 deletes 1 and
                                        // renames 3 to 1, i = 4 deletes 2 and renames 4 to 2, and
                                        // so on up to i = 9, which renames 9 to 7. Files 1 to 7
                                        // then hold the former 3 to 9, and 8 and 9 no longer
                                        // exist.
                                        string destFile = sharedLogFileName + i;

                                        string sourceFile = sharedLogFileName + (i - 2);

                                        string destFilePath = sharedLogFileDirectory + "/" + destFile + _fileExtension;

                                        string sourceFilePath = sharedLogFileDirectory + "/" + sourceFile + _fileExtension;

                                        if (File.Exists(sourceFilePath))

                                        {

                                            // The target name is freed first because File.Move
                                            // throws when its destination already exists.
                                            File.Delete(sourceFilePath);

                                        }

                                        if (File.Exists(destFilePath))

                                        {

                                            File.Move(destFilePath, sourceFilePath);

                                        }

                                    }



                                    // set new file name and path

                                    configFileName = sharedLogFileName + "8";

                                    postFix++;

                                    // Writing resumes at file 8, the first number the shift left
                                    // empty.
                                    configFileName = sharedLogFileDirectory + "/" + configFileName + _fileExtension;

                                }

                            }

                        }



                        // FileMode.Append creates a missing file and writes at its end;
                        // FileShare.None keeps other handles out during the write.
                        lock (fileLocker)

                        {

                            // append the bytes to the file

                            using (Stream cmdFileStream = new FileStream(configFileName, FileMode.Append, FileAccess.Write, FileShare.None))

                            {

                                // BinaryWriter.Write(byte[]) writes the raw bytes, so the encoding
                                // has no effect on the output.
                                using (BinaryWriter fileWriter = new BinaryWriter(cmdFileStream, Encoding.Default))

                                {

                                    fileWriter.Write(localFileBytes);

                                }

                            }

                        }

                    }

                    catch (Exception ex)

                    {

                    }
                });
            }

            catch (Exception ex)

            {

            }            

        }

    }

}
