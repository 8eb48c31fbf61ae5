/*
 * Buffers incoming byte packets in memory and periodically appends them, joined together, to a
 * rotating set of numbered log files. SaveToLog pads each packet and adds it to a list under
 * bufferLocker. Each timer tick drains that list into one array and hands it to RecordCmdHistFile,
 * which writes it on a background task. The timer is stopped for the whole tick and restarted
 * afterwards, so ticks do not overlap. fileLocker serializes the file rotation and the appends
 * made by different background tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.IO;

namespace IXTELIX
{
    internal class BytesLoggger
    {
        private System.Timers.Timer logTimer;
        /// <summary>
        /// File name and absolute directory come from the constructor path; the number suffix and
        /// the extension are added when writing.
        /// </summary>
        private string sharedLogFileName;
        private string sharedLogFileDirectory;
        /// <summary>
        /// Pending padded packets in arrival order; read and changed only under bufferLocker.
        /// </summary>
        private List<byte[]> _saveToFileBufferList;
        private Object bufferLocker;
        private Object fileLocker;
        private string _fileExtension = ".dat";

        //Class Description:
        //This class will be used to handle extensive cmd logging and shared buffer logging
        //The received bytes are collected in a list and saved to file periodically by a timer
        public BytesLoggger(string logFilePath, double saveIntervalms = 10000, int fileFormat = 0)
        {

            // Elapsed fires on a thread-pool thread every saveIntervalms milliseconds, 10 seconds
            // by default.
            logTimer = new System.Timers.Timer(saveIntervalms);
            logTimer.Elapsed += LogTimer_Elapsed;
            _saveToFileBufferList = new List<byte[]>();
            bufferLocker = new Object();
            fileLocker = new Object();
            // Only 1 selects ".csv"; 0 and every other value give ".dat". The bytes written are
            // the same either way.
            switch (fileFormat)
            {
                case 0:
                default:
                    _fileExtension = ".dat";
                    break;
                case 1:
                    _fileExtension = ".csv";
                    break;
            }

            // If the path cannot be parsed, the exception is swallowed before logTimer.Start, so
            // packets are buffered but never written.
            try
            {
                this.sharedLogFileName = Path.GetFileName(logFilePath);
                this.sharedLogFileDirectory = Path.GetDirectoryName(Path.GetFullPath(logFilePath));

                logTimer.Start();
            }
            catch(Exception ex)
            {

            }
        }

        public void SaveToLog(byte[] inputBuffer)
        {
            try
            {
                // Empty packets are dropped; a null buffer throws inside the try and is ignored.
                if(inputBuffer.Length != 0)
                {
                    lock (bufferLocker)
                    {

                        byte[] tempByArr =   new byte[1];
                        //for com board, set to next multiple of 16 --> multiple of 16===> 1-16, 17-32, 33-48, 49-64
                        Int32 totalLength = ((inputBuffer.Length-1) / 16) * 16 + 16;

                        Array.Resize(ref tempByArr, totalLength);

                        Buffer.BlockCopy(inputBuffer, 0, tempByArr, 0, inputBuffer.Length);


                        this._saveToFileBufferList.Add(tempByArr);
                    }
                }

            }
            catch (Exception ex)
            {

            }
        }

        private void LogTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {

                // Stopping first keeps a slow tick from overlapping the next one; the finally
                // block restarts the timer even after an exception.
                logTimer.Stop();
                lock (bufferLocker)
                {
                if (this._saveToFileBufferList.Count > 0)
                {

                    // The count is captured so that exactly these entries are joined and later
                    // removed.
                    Int32 prevTotalBufferLength = this._saveToFileBufferList.Count;
                    Int32 queuebufferTotalLength = 0;

                    for (int i = 0; i < prevTotalBufferLength; i++)
                    {
                        queuebufferTotalLength += this._saveToFileBufferList[i].Length;
                    }

                    // Sized as the sum of the padded lengths, e.g. entries of 16 and 32 bytes give
                    // a 48-byte buffer.
                    byte[] cmdHistBuffer = new byte[queuebufferTotalLength];


                    Int32 tempCounter = 0;    //will use for concatenation the bytes array
                    for (int i = 0; i < prevTotalBufferLength; i++)
                    {
                        // tempCounter is the write offset into cmdHistBuffer, advanced by each
                        // entry's length.
                        Buffer.BlockCopy(this._saveToFileBufferList[i].ToArray(), 0, cmdHistBuffer, tempCounter,
                            this._saveToFileBufferList[i].Length);
                        tempCounter += this._saveToFileBufferList[i].Length;
                    }

                    RecordCmdHistFile(cmdHistBuffer);
                    // Monitor locks are re-entrant, so this inner lock on the same object does not
                    // block the thread that already holds it.
                    lock (bufferLocker)
                    {

                        // RecordCmdHistFile only starts the write on another task, so the entries
                        // are removed whether or not that write later succeeds.
                        this._saveToFileBufferList.RemoveRange(0, prevTotalBufferLength);
                    }


                }//if (this._saveToFileBufferList.Count > 0)
                }//lock (bufferLocker)
            }
            catch (Exception ex)
            {

            }
            finally
            {
                logTimer.Start();
            }
        }

        /// <summary>
        /// Picks the target file and appends the buffer on a background task, returning before the
        /// write finishes. Files are named directory/name + number + extension, starting at number
        /// 1.
        /// </summary>
        private void RecordCmdHistFile(byte[] cmdHistBuffer)
        {
            string configFileName;
            try
            {    // create directory if necessary
                if (!Directory.Exists(this.sharedLogFileDirectory))
                {
                    Directory.CreateDirectory(this.sharedLogFileDirectory);
                }

                configFileName = this.sharedLogFileDirectory + "/" + sharedLogFileName + "1" + _fileExtension;

                Byte[] localFileBytes = new Byte[1];
                Array.Resize(ref localFileBytes, cmdHistBuffer.Length);
                // The background task gets its own copy of the bytes.
                Buffer.BlockCopy(cmdHistBuffer, 0, localFileBytes, 0, cmdHistBuffer.Length);

                Task.Run(() =>
                {
                    try
                    {
                        if (File.Exists(configFileName))
                        {
                            long currentFileSize = (new FileInfo(configFileName)).Length;
                            Int32 tempCounter = 2;
                            // While the current file is over 100,000,000 bytes, tries the next
                            // number (2, 3, ...) and stops at the first file that is missing or
                            // under that size.
                            while (currentFileSize > 100000000L)
                            {
                                configFileName = (this.sharedLogFileName + tempCounter.ToString());
                                tempCounter++;
                                configFileName = this.sharedLogFileDirectory + "/" + configFileName + _fileExtension;

                                if (!File.Exists(configFileName))
                                {
                                    currentFileSize = 0;
                                }
                                else
                                {
                                    currentFileSize = (new FileInfo(configFileName)).Length;
                                }
                            }///while (currentFileSize > 100000000L)

                            // tempCounter passes 10 only when files 1 through 9 were all over the
                            // limit. Files 3 to 9 are then moved down by two (3 to 1, 4 to 2, ...,
                            // 9 to 7), with each target deleted first. File 8, already moved to 6,
                            // becomes the new, empty target.
                            if (tempCounter > 10)
                            {
                                lock (this.fileLocker)
                                {
                                    for (int i = 3; i < 10; i++)
                                    {
                                        string configFileName3 = this.sharedLogFileName + i.ToString();
                                        string configFileName2 = this.sharedLogFileName + (i - 2).ToString();
                                        string sourceCameraFilePath = this.sharedLogFileDirectory + "/" + configFileName3 + _fileExtension;
                                        string destCameraFilePath = this.sharedLogFileDirectory + "/" + configFileName2 + _fileExtension;

                                        // first delete the destination file if it already exist
                                        if (File.Exists(destCameraFilePath))
                                        {
                                            File.Delete(destCameraFilePath);
                                        }        // delete if exist

                                        if (File.Exists(sourceCameraFilePath))
                                        {
                                            File.Move(sourceCameraFilePath, destCameraFilePath);
                                        }
                                    }

                                }//lock (this.fileLocker)

                                configFileName = this.sharedLogFileName + "8";
                                tempCounter++;
                                configFileName = this.sharedLogFileDirectory + "/" + configFileName + _fileExtension;
                            }//if (tempCounter > 10)
                        }

                        lock (this.fileLocker)
                        {
                            // FileMode.Append creates the file if it is missing and writes at its
                            // end; FileShare.None keeps other handles out during the write.
                            using (var stream = new FileStream(configFileName, FileMode.Append, FileAccess.Write, FileShare.None))
                            {
                                using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.Default))
                                {
                                    // BinaryWriter.Write(byte[]) writes the raw bytes; the
                                    // encoding only matters for string writes.
                                    writer.Write(localFileBytes);
                                }//using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.Default))
                            }//using (var stream = new FileStream(configFileName, FileMode.Append, FileAccess.Write, FileShare.None))

                        }//lock (this.fileLocker)




                    }//try
                    catch (Exception ex)
                    {
                    }

                });

            }
            catch (Exception ex)
            {

            }//catch (Exception ex)
        }
    }
}
