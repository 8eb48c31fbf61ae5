/*
 * Publishes carrier preview positions to a separate display process through a named memory-mapped
 * region, guarded by a named mutex that the display side must already have created. Each send
 * overwrites the region from offset zero with a count followed by fixed-size records, and a clear
 * writes a negative count instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Threading.Tasks;

namespace IXTELIX
{
    /// <summary>
    /// One preview record; its three fields are written in this order as int, double and double, 20
    /// bytes per entry.
    /// </summary>
    public class XBOTPreviewPos
    {
        public XBOTPreviewPos(int xbotID, double xPosMeters, double yPosMeters)
        {
            this.XbotID = xbotID;
            this.XPosMeters = xPosMeters;
            this.YPosMeters = yPosMeters;
        }
        public XBOTPreviewPos()
        {
            XbotID = 0;
            XPosMeters = 0;
            YPosMeters = 0;
        }
        public int XbotID { get; set; }
        public double XPosMeters { get; set; }
        public double YPosMeters { get; set; }
    }
    public static class UIMessenger
    {

        /// <summary>
        /// Being async void, the method returns to the caller at the delay, and the caller cannot
        /// await it or see its completion.
        /// </summary>
        public static async void SendPreviewPosToUI(List<XBOTPreviewPos> previewList)
        {
            // Counts outside 1 to 128 write nothing; 128 entries take 4 + 128 * 20 = 2564 bytes,
            // within the 10000-byte region.
            if (previewList.Count > 0 && previewList.Count <= 128)
            {



                using (var mmf = MemoryMappedFile.CreateOrOpen("pmiMemMapMsg", 10000))
                {
                    // now write to the memory mapped file
                    Mutex.TryOpenExisting("pmiMemMapMsgMutex", out Mutex mutex);
                    // TryOpenExisting leaves mutex null when the display side has not created it,
                    // so nothing is written and there is no delay.
                    if (mutex != null)
                    {
                        mutex.WaitOne();
                        using (var fileStream = mmf.CreateViewStream())
                        {

                            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                            binaryWriter.Write(previewList.Count);
                            foreach (XBOTPreviewPos posMsg in previewList)
                            {
                                binaryWriter.Write(posMsg.XbotID);
                                binaryWriter.Write(posMsg.XPosMeters);
                                binaryWriter.Write(posMsg.YPosMeters);

                            }
                        }
                        // The mutex is released before the delay, but the delay sits inside the
                        // mapping's using block, so the region stays open for that second.
                        mutex.ReleaseMutex();
                        mutex.Dispose();

                        await Task.Delay(1000);// Custom UI Messege application work with polling, so we need to wait to be sure that the message is received to avoid losing messages
                    }
                }

            }



        }


        /// <summary>
        /// Writes only the leading count slot; any records an earlier send wrote after it are left
        /// in place.
        /// </summary>
        public static async void ClearPreviewXBOTS()
        {
            using (var mmf = MemoryMappedFile.CreateOrOpen("pmiMemMapMsg", 10000))
            {
                // now write to the memory mapped file
                Mutex.TryOpenExisting("pmiMemMapMsgMutex", out Mutex mutex);
                if (mutex != null)
                {
                    mutex.WaitOne();
                    using (var fileStream = mmf.CreateViewStream())
                    {

                        BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                        binaryWriter.Write(-1);//Special value to start a clear command!
                    }
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                    await Task.Delay(1000);// Custom UI Messege application work with polling, so we need to wait to be sure that the message is received to avoid losing messages
                }
            }
        }




    }
}
