/*
 * Holds a table's calibration reference record in a layout native code can marshal, with its
 * arrays stored inline at fixed lengths, and exposes CalibData as a three-row grid through the
 * indexer.
 */
using System.Runtime.InteropServices;


namespace IXTELIX
{
    internal struct TM4AXbotRefCalibInfo
    {
        public int tableID;
        public uint rfidHigh;
        public uint rfidLow;
        public int NRefAxes;
        public int NCompAxes;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] CompAxes;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] RefAxes;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] CalibStart;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] CalibEnd;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] NPtsPerAx;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 4500)]
        public float[] CalibData;

        /// <summary>
        /// Maps row and column to the flat index row*1500+col, so row 2, column 10 reads element
        /// 3010; rows 0 to 2 exactly cover the 4500 elements.
        /// </summary>
        public float this[int row, int col]
        {
            get { return this.CalibData[row * (1500) + col]; }
            set { this.CalibData[row * (1500) + col] = value; }
        }
    }
}
