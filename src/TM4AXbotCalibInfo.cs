/*
 * Field order is the native layout: nTable, xbotID, then ten inline tables.
 */
using System.Runtime.InteropServices;

namespace IXTELIX;

internal struct TM4AXbotCalibInfo
{
	public int nTable;

	public int xbotID;

	/// <summary>
	/// Copied inline as ten elements, not passed as a pointer.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
	public TM4ACalibTable[] data;
}
