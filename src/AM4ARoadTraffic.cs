/*
 * Three road traffic records. The first gives one space's status with its position and bounds. The
 * second defines a road with its bounds, size, motion and payload limits. The third lists the IDs
 * of entrances, exits, buffers and xbots. Each list is a fixed inline array of 32 or 64 ints
 * paired with its own count field, so the marshaled size stays the same whatever the counts are.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4ARoadSpaceStatus
    {
        public int spaceType;
        public int eStatus;
        public int xbotID;
        public int filler;
        public float spaceX;
        public float spaceY;
        public PMCXYPos bl;
        public PMCXYPos tr;
    }

    unsafe struct AM4ARoadTrafficDef
    {
        public PMCXYPos bl;
        public PMCXYPos tr;
        public float maxSizeX;
        public float maxSizeY;
        public float mvel;
        public float macc;
        public int orientation;
        public int direction;
        public float payloadPosX;
        public float payloadNegX;
        public float payloadPosY;
        public float payloadNegY;
    }

    unsafe struct AM4ARoadTrafficStatus
    {
        public PMCXYPos bl;
        public PMCXYPos tr;
        public int nEntrances;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] entrances;
        public int nExits;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] exits;
        public int nBuffers;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] buffers;
        public int nXbots;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public int[] xbots;
        public int filler;
    }
}
