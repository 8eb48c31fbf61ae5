/*
 * Stereotype record: one int level, fifteen named floats, and then a sixteen-float reserved array
 * marshaled inline.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AMoverStereotype
    {
        public int pLevel;
        public float mass;
        public float cgx;
        public float cgy;
        public float cgz;
        public float px;
        public float nx;
        public float py;
        public float ny;
        public float emgAcc; // 2012.06 Add emgAcc field
        public float reserved2;
        public float reserved3;
        public float reserved4;
        public float reserved5;
        public float reserved6;
        public float reserved7;

        /// <summary>
        /// Together with the fields above, this array brings the record to 128 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] reserved;
    }
}
