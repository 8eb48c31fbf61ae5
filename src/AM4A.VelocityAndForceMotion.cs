/*
 * Sends five controller commands over the shared Pmcxi channel: a mobility level change, two
 * six-degree-of-freedom velocity motions and two force-mode motions. Each method holds
 * Pmcxi.PMCXILock while it builds a new Pmcxi.DataBuffer, writes its int arguments in host byte
 * order at offsets 8, 12 and 16 (bytes 0 to 7 stay zero), marshals any parameter struct from
 * offset 24 and calls Pmcxi.SendAndReceivePMCCmd. The int at offset 8 of Pmcxi.rcvBuffer is
 * returned, or -1 when the send fails; the lock spans the whole exchange because DataBuffer,
 * DataBufPtr and rcvBuffer are shared fields.
 */
#region Using directives

using System;
using System.Text;
using System.Runtime.InteropServices;

#endregion

namespace IXTELIX
{
	/// <summary>
	/// AM4A.cs A class which defines advanced motion API functions for AM4
	/// </summary>
	/// 
	internal partial class AM4A
	{
		/// <summary>
		/// Uses a fixed 32-byte buffer (BytesToRead 24 plus 8); no struct is marshalled, so nothing
		/// is pinned.
		/// </summary>
		public int MobilityControl(int wsID, int xbotID, int level)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2850;
				BytesToRead = 24;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(xbotID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(level);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);
				// Bytes 20 to 23 stay zero, then the constant 2 and a float 0.0 fill offsets 24 to
				// 31, the last eight bytes of the buffer.
				databuf = BitConverter.GetBytes(2);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 24, databuf.Length);
				databuf = BitConverter.GetBytes((float)0.0);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 28, databuf.Length);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, rbuf, 0, 4);
					iResult = rbuf[0];
				}
				else
				{
					iResult = -1;
				}
			}
			return iResult;
		}

		public int SixDofMotionVel(int cmdLabel, int wsID, int xbotID, AM4A6DOFParams minfo, out double tTime)
		{
			int iResult = 0;

			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];
			double[] dbuf = new double[1];
			GCHandle gheadB;
			tTime = 0.0;

			lock (Pmcxi.PMCXILock)
			{

				intCmdCode = 2851;
				// The struct starts at offset 24 and runs exactly to the end of the buffer: if
				// Marshal.SizeOf gives 48, BytesToRead is 64 and the buffer is 72 bytes, covering
				// 24 to 71. Bytes 20 to 23 stay zero.
				BytesToRead = (uint)(16 + Marshal.SizeOf(minfo));
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(cmdLabel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(xbotID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				// The array is pinned so the address taken from it stays valid while
				// StructureToPtr writes into it; fDeleteOld is false because the target bytes are
				// fresh zeros, not an earlier struct.
				gheadB = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
				Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, rbuf, 0, 4);
					iResult = rbuf[0];
					// The double at rcvBuffer offset 16 is copied into tTime only on success, so a
					// failed send returns -1 with tTime still 0.0.
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, dbuf, 0, 8);
					tTime = dbuf[0];
				}
				else
				{
					iResult = -1;
				}

				// Freeing the handle only after the send keeps the buffer pinned for the whole
				// exchange while Pmcxi.DataBufPtr points into it.
				gheadB.Free();
			}

			return iResult;
		}

		/// <summary>
		/// Same request and reply layout as SixDofMotionVel; only the command code, 2878, differs.
		/// </summary>
		public int SixDofMotionVelComp(int cmdLabel, int wsID, int xbotID, AM4A6DOFParams minfo, out double tTime)
		{
			int iResult = 0;

			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];
			double[] dbuf = new double[1];
			GCHandle gheadB;
			tTime = 0.0;

			lock (Pmcxi.PMCXILock)
			{

				intCmdCode = 2878;
				BytesToRead = (uint)(16 + Marshal.SizeOf(minfo));
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(cmdLabel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(xbotID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				gheadB = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
				Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, rbuf, 0, 4);
					iResult = rbuf[0];
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, dbuf, 0, 8);
					tTime = dbuf[0];
				}
				else
				{
					iResult = -1;
				}

				gheadB.Free();
			}

			return iResult;
		}


		public int ForceModeMotion(int wsID, int carID, int signal, AM4AForceModeParams FMParams, int mode = 0, int bOption = 0)
		{
			int iResult = 0;

			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];
			GCHandle gheadB;
			// Packs the control word with signal in bits 0 to 5, mode in bits 6 and 7 and bOption
			// from bit 8, which holds while signal is below 64 and mode below 4. For signal 1,
			// mode 2, bOption 1: 256 + 128 + 1 = 385.
			int cWord = (bOption * 256) + (mode * 64) + signal;

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2833;
				// Same layout as the six-degree-of-freedom calls: three ints at 8, 12 and 16, with
				// FMParams marshalled from 24. Only the int result is read back.
				BytesToRead = (uint)(16 + Marshal.SizeOf(FMParams));
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(cWord);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				gheadB = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
				Marshal.StructureToPtr(FMParams, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, rbuf, 0, 4);
					iResult = rbuf[0];
				}
				else
				{
					iResult = -1;
				}

				gheadB.Free();
			}

			return iResult;
		}

		public int ForceModeMotionEx(int wsID, int carID, int cWord, AM4AForceModeParams FMParams, int mode = 0, int bOption = 0)
		{
			int iResult = 0;

			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];
			GCHandle gheadB;
			// The low six bits are always 63, taking the place of a signal, and cWord starts at
			// bit 12, so bOption fits in bits 8 to 11 only while it is below 16. For cWord 2, mode
			// 1, bOption 0: 8192 + 64 + 63 = 8319.
			int tCWord = (cWord * 4096) + (bOption * 256) + (mode * 64) + 63;

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2880;
				BytesToRead = (uint)(16 + Marshal.SizeOf(FMParams));
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(tCWord);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				gheadB = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
				Marshal.StructureToPtr(FMParams, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, rbuf, 0, 4);
					iResult = rbuf[0];
				}
				else
				{
					iResult = -1;
				}

				gheadB.Free();
			}

			return iResult;
		}
	}
}
