/*
 * Mover snapshot: a 7-DOF position followed by mixed int and short fields. Each pair of shorts
 * fills one 4-byte slot, and three filler ints end the record.
 */
using System;

namespace IXTELIX
{
    unsafe struct AM4AMoverInfo
    {
        public PMC7DOFPos pos;
        public Int32 mType;
        public short slotID;
        public short xbotID;
        public Int32 isScanned;
        public Int32 orient;
        public short xstatus;
        public short pType;
        public Int32 filler1;
        public Int32 filler2;
        public Int32 filler3;
    }
}
