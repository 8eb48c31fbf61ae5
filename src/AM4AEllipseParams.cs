/*
 * Flat motion parameter record for native calls: four ints, eight doubles, then two ints. The
 * filler ints keep the doubles on 8-byte boundaries, for a total of 88 bytes.
 */
using System;

namespace IXTELIX
{
    unsafe struct AM4AEllipseParams
    {
        public Int32 mMode;
        public Int32 aDef;
        public Int32 dir;
        public Int32 filler1;
        public double endV;
        public double mvel;
        public double macc;
        public double theta; //rad
        public double ExorCx;
        public double EyorCy;
        public double AxorA;
        public double ByorE;
        public Int32 eType;
        public Int32 filler2;
    }
}
