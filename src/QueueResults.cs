using System;


namespace IXTELIX
{
    //Result class w/ queue information
    public class QueueInfoReturn
    {
        public PMCRTN PmcRtn;
        public QueueInfo queueInfo = new QueueInfo();
    }


    public class QueueInfo
    {
        public bool EntryReadyToReceiveXBot;
        public bool XBotAvailableAtExit;
        public Int32 XBotCount;
        public Int32[] QueuedXBotsIDs;

        //Constructor Methodss
        public QueueInfo()
        {
            QueuedXBotsIDs = new int[0];           // This makes empty array      
        }
    }
}
