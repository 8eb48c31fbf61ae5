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
		//	Demonstration trajectory commands
		public int ActivateDemoTrajectory(int cmdLabel, int xbotNum, int[] xbotID, int[] trajID)
		{
			int iResult = 0, iNum;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 61442;
				BytesToRead = 2008;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(cmdLabel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(xbotNum);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);

				if (xbotNum < 250)
				{
					iNum = xbotNum;
				}
				else
				{
					iNum = 250;
				}

				for (int ii = 0; ii < iNum; ii++)
				{
					databuf = BitConverter.GetBytes(xbotID[ii]);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16 + ii * 4, databuf.Length);
				}

				for (int jj = 0; jj < iNum; jj++)
				{
					databuf = BitConverter.GetBytes(trajID[jj]);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 1016 + jj * 4, databuf.Length);
				}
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

		public int GetDemoInfo(out int trajNum, out PMC7DOFPos[] sPos)
		{
			int iResult = 0;
			uint intCmdCode, BytesToRead = 0;
			uint inBytes = 0;
			int[] ibuf = new int[1];

			trajNum = 0;
			sPos = new PMC7DOFPos[4];

			PMC7DOFPos buffer = new PMC7DOFPos();

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 61443;
				BytesToRead = 4;
				inBytes = (uint)(Marshal.SizeOf(buffer) * 4 + 4 + 16);
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, ibuf, 0, 4);
					iResult = ibuf[0];
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, ibuf, 0, 4);
					trajNum = ibuf[0];

					if (trajNum <= 4)
					{
						GCHandle gheadB = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);

						for (int ii = 0; ii < trajNum; ii++)
						{
							Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 24 + ii * Marshal.SizeOf(buffer));
							sPos[ii] = (PMC7DOFPos)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(PMC7DOFPos));
						}
						gheadB.Free();
					}
					else
						trajNum = 0;
				}
				else
				{
					iResult = -1;
				}
			}
			return iResult;
		}
		//	Warehouse control functions
		public int LandingControl(int wsID, int carID, int signal)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2829;
				BytesToRead = 24;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(signal);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);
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

		public int LandingControl(int wsID, int carID, int signal, int sLevel)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2829;
				BytesToRead = 24;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(signal);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);
				databuf = BitConverter.GetBytes(sLevel);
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

		public int LandingControl(int wsID, int carID, int signal, int sLevel, float fFactor)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2829;
				BytesToRead = 24;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(signal);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);
				databuf = BitConverter.GetBytes(sLevel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 24, databuf.Length);
				databuf = BitConverter.GetBytes(fFactor);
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

		public int MobilityControl(int wsID, int xbotID, int level, int sLevel)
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
				databuf = BitConverter.GetBytes(sLevel);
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

		public int FeedbackStreamConfig(int wsID, int stmNum, int[] stmID, AM4AFbStreamParams[] config)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			int iNum;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2828;
				BytesToRead = 392;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);

				if (stmNum > 8)
				{
					iNum = 8;
				}
				else
				{
					iNum = stmNum;
				}

				databuf = BitConverter.GetBytes(iNum);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);

				for (int ii = 0; ii < iNum; ii++)
				{
					databuf = BitConverter.GetBytes(stmID[ii]);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16 + ii * 4, databuf.Length);
				}

				for (int ii = 0; ii < iNum; ii++)
				{
					databuf = BitConverter.GetBytes(config[ii].xbotID);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 48 + ii * 8, databuf.Length);
					databuf = BitConverter.GetBytes(config[ii].mode);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 48 + ii * 8 + 4, databuf.Length);
				}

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

		public int StreamControl(int signal, int cmdLabel, int wsID, int xbotNum, int[] xbotID, AM4AStreamParams[] minfo)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			int iNum;
			byte[] databuf;
			int[] rbuf = new int[1];

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2830;
				BytesToRead = 7024;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(cmdLabel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(signal);

				if (xbotNum > 250)
				{
					iNum = 250;
				}
				else
				{
					iNum = xbotNum;
				}

				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);
				databuf = BitConverter.GetBytes(iNum);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 20, databuf.Length);

				for (int ii = 0; ii < iNum; ii++)
				{
					databuf = BitConverter.GetBytes(xbotID[ii]);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 24 + ii * 4, databuf.Length);
				}

				for (int ii = 0; ii < iNum; ii++)
				{
					databuf = BitConverter.GetBytes(minfo[ii].stmID);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 1024 + ii * 24, databuf.Length);
					databuf = BitConverter.GetBytes(minfo[ii].stmAxis);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 1024 + ii * 24 + 4, databuf.Length);
					databuf = BitConverter.GetBytes(minfo[ii].offsetX);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 1024 + ii * 24 + 8, databuf.Length);
					databuf = BitConverter.GetBytes(minfo[ii].offsetY);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 1024 + ii * 24 + 16, databuf.Length);
				}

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

		public int GetXBOTStatus(int wsID, int carID, int option, out AM4AXBOTStatus XBOTSta)
		{
			int iResult = 0;
			uint intCmdCode, BytesToRead = 0;
			uint inBytes = 0;
			int[] ibuf = new int[1];
			byte[] databuf;

			XBOTSta = new AM4AXBOTStatus();

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2831;
				BytesToRead = 12;
				inBytes = (uint)(Marshal.SizeOf(XBOTSta) + 16);
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(option);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					//	iResult
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, ibuf, 0, 4);
					iResult = ibuf[0];

					//	Marshal XBOT status
					GCHandle gheadB = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
					XBOTSta = (AM4AXBOTStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXBOTStatus));
					gheadB.Free();
				}
				else
				{
					iResult = -1;
				}

			}
			return iResult;
		}

		public int GetXBOTStatus(int wsID, int carID, int option, out AM4AXBOTStatusEx XBOTSta)
		{
			int iResult = 0;
			uint intCmdCode, BytesToRead = 0;
			uint inBytes = 0;
			int[] ibuf = new int[1];
			byte[] databuf;

			XBOTSta = new AM4AXBOTStatusEx();

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2831;
				BytesToRead = 12;
				inBytes = (uint)(Marshal.SizeOf(XBOTSta) + 16);
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(carID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(option);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				if (Pmcxi.SendAndReceivePMCCmd(intCmdCode, BytesToRead, inBytes, false, true))
				{
					//	iResult
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, ibuf, 0, 4);
					iResult = ibuf[0];

					//	Marshal XBOT status
					GCHandle gheadB = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
					XBOTSta = (AM4AXBOTStatusEx)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXBOTStatusEx));
					gheadB.Free();
				}
				else
				{
					iResult = -1;
				}

			}
			return iResult;
		}

		public int SixDofMotion(int cmdLabel, int wsID, int xbotID, double[] pos, out double tTime)
		{
			int iResult = 0;
			uint intCmdCode, inBytes, BytesToRead = 0;
			byte[] databuf;
			int[] rbuf = new int[1];
			double[] dbuf = new double[1];

			tTime = 0.0;

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2832;
				BytesToRead = 72;
				inBytes = (uint)20;
				Pmcxi.DataBuffer = new byte[BytesToRead + 8];

				databuf = BitConverter.GetBytes(cmdLabel);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 8, databuf.Length);
				databuf = BitConverter.GetBytes(wsID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 12, databuf.Length);
				databuf = BitConverter.GetBytes(xbotID);
				Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 16, databuf.Length);

				for (int ii = 0; ii < 7; ii++)
				{
					databuf = BitConverter.GetBytes(pos[ii]);
					Buffer.BlockCopy(databuf, 0, Pmcxi.DataBuffer, 24 + ii * 8, databuf.Length);
				}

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
			int cWord = (bOption * 256) + (mode * 64) + signal;

			lock (Pmcxi.PMCXILock)
			{
				intCmdCode = 2833;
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
