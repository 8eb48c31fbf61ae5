using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pmi.Mcs.Simu.Infrastructure;

namespace IXTELIX
{
    public static class UIMessenger
    {
        public static async void SendPreviewPosToUI(List<XBOTPreviewPos> previewList)
        {
            if ((previewList.Count > 0) && (previewList.Count <= 128))
            {
                //Update preview mode in the multi-viewer
                //Memory mapped file for IPC -> Up to 128 XBOTs can be tracked with position update every 1s.       
                using (MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen("pmiMemMapMsg", 10000)) // Max of 128 XBOTs
                {
                    Mutex mutex;
                    Mutex.TryOpenExisting("pmiMemMapMsgMutex", out mutex);

                    if (mutex != null)
                    {
                        mutex.WaitOne();    // Waits for when it is its turn to access the memory mapped file
                        using (MemoryMappedViewStream stream = mmf.CreateViewStream())
                        {
                            BinaryWriter writer = new BinaryWriter(stream);
                            writer.Write(previewList.Count);
                            foreach (XBOTPreviewPos pos in previewList)
                            {
                                writer.Write(pos.XbotID);
                                writer.Write(pos.XPosMeters);
                                writer.Write(pos.YPosMeters);
                            }
                        }
                        mutex.ReleaseMutex();   // Releases this process lock on memory mapped file
                        mutex.Dispose();
                        await Task.Delay(1000);
                    }
                }
            }
        }

        public static async void ClearPreviewXBOTS()
        {
            //Update preview mode in the multi-viewer
            //Memory mapped file for IPC -> Up to 128 XBOTs can be tracked with position update every 1s. 
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen("pmiMemMapMsg", 10000)) // Max of 128 XBOTs
            {
                Mutex mutex;
                Mutex.TryOpenExisting("pmiMemMapMsgMutex", out mutex);
                if (mutex != null)
                {
                    mutex.WaitOne();    // Waits for when it is its turn to access the memory mapped file
                    using (MemoryMappedViewStream stream = mmf.CreateViewStream())
                    {
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write((int)-1);
                    }
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                    await Task.Delay(1000);
                }
            }
        }
    }
}
