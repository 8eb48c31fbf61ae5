/*
 * Two flat records marshaled field by field in declaration order: one holds eight ints and then a
 * fixed set of seven cam parameter entries, the other holds five integer IDs.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;

namespace IXTELIX
{
    [Serializable]
    unsafe struct AM4ADIConfig4Cam
    {
        /// <summary>
        /// Eight ints come before ainfo, so the array starts at byte offset 32.
        /// </summary>
        public int diID;
        public int filler;
        public int reserved1;
        public int reserved2;
        public int xbotID;
        public int reserved3;
        public int numAxis;
        public int reserved4;
       
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 7)]
        public AM4ACamParamsEx[] ainfo;
    }

    [Serializable]
    unsafe struct AM4ADIConfigParams
    {
        public int diID;
        public int actionID;
        public int doID;
        public int macroID;
        public int xbotID;
    }
}
