using System.Linq;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AQueueBufferCtrl{
        public PMCXYPos bl;
        public PMCXYPos tr;
        public int qentry;
        public int qexit;
        public float maxSizeX;
        public float maxSizeY;
        public float mvel;
        public float macc;
    };


    unsafe struct AM4AQueueInfo
    {
        public PMCXYPos bl;             /* Q bottom left hand corner */
        public PMCXYPos tr;             /* Q top right hand corner */
        public int nXbots;
        public int outSta;
        public int inSta;
        public int filler;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] xbotID;   /* Contains the ID of all X-bot in the Q. Valid for indexes below nXbots */
    }

    

    unsafe struct AM4AQueueStatus
    {
        public int outSta;  /* How many X-bots have left the area to the outside */
        public int xbotID;  /* Last X-bot ID that left the area to the outside */
        public int inSta;   /* How many X-bots have arrived to the area from the outside */
        public int qState;  /* Bits describing the current state of the queue */
        public float EntryX;    /* Current queue entry X coordinate */
        public float EntryY;    /* Current queue entry Y coordinate */

    }
}
