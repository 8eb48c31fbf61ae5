using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace IXTELIX
{
	partial class AM4A
	{
		//------------------------
		//AM4A
		//------------------------
		/*	Simulate a track error from XBot to cause the XBot goes into accident state
			call with XbotID = 0 will cause the prescribe position error for all on-board XBots. 
			XbotID is the Xbot on which the track error is injected.
			Mode = 01*
			7	Position 10s:   Track Error, Direction Reverse txt
			6	Position 10s:   Track Error, Direction Reverse txt
			5	Position  1s:   Track Error, Direction Reverse txt
			4	Position  1s:   Track Error, Direction Reverse txt
			3	Position  1s:   Track Error, Direction   Fast txt
			2	Slowdown error. Touch point off.(Left)
			1	Slowdown error. Touch point off.(Right)
			0	Speed too high when it enters the station.
			
			Mode = 
				01  The prescribe position has 1m errors towards the reverse direction
				02 The prescribe position has 10m errors towards the reverse direction
				03 The prescribe position has 10m errors towards the moving direction
				10  Slowdown error. Touch point off.(Left)
				20  Slowdown error. Touch point off.(Right)
				40  Speed too high when it enters the station.
    
			nCycles: Simulate track error for n cycles. -1 = till the Xbot encounters a station
			return: 0 = sucessful.
		*/
		public int InjectTrackErr2Xbot(int xbotID, int mode, int nCycles= 5) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 61473;
	            pCnt = 16;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            byte[] copy;
	            copy = BitConverter.GetBytes((int)xbotID);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 8, copy.Length);
				
	            copy = BitConverter.GetBytes((int)1);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 12, copy.Length);
				
	            copy = BitConverter.GetBytes((int)mode);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 16, copy.Length);

	            copy = BitConverter.GetBytes((int)nCycles);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 20, copy.Length);
				
	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            Int32[] temp = { 0 };
		            Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
		            ret = temp[0];
	            }
	            else
		            ret = -1;
			}
			return ret;
		}
		
		/*Force to recover the control of RTS over the Xbot when Xbot might be out of control
    or the messages between RTS and the Xbot has problem. Used by Rescue APP. 
    This command will force the Xbot clear and change all parameters and take over
    the control of Xbots. The control State Chauge request would be denied during 
    the new Captain application is downloading. 
    */
		/* 
		1.If Xbot didn't move, and its post is ready, the Xbot will re-take the Post ( the read ahead post wont be cleared.)
		2.If Xbot didn't move, but its post isn't ready, Xbot will remain in WAIT state), but position is cleared, later control must first HOME the Xbot, then TAKE the post. The communication processor should resend post.
		3.If mode is 3, Xbot's position isn't sustained either. The Xbot will become uninitiated XBot and later control must first HOME the Xbot, then TAKE the post.
		4 and any other value,using mode = 0.
		xbotID: ID of The Based Xbot.
		mode: 0: Remains the Control over the Xbot.
		1	Position sustained, package transmission delayed. IOS will not re-send post
		2	position cleared. Package transmission delayed.  IOS will re-send post to the Xbot after recovery
		3	Xbot will be renew as uninitiated Xbot
		
		isResumeSA: if it equals TRUE, then Xbot will restore SA after recover the accident state
		*/
		public int RecoverAccidentXbot(int xbotID, int mode = 0, bool isResumeSA = false) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 2862;
	            pCnt = 8;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            byte[] copy;
	            copy = BitConverter.GetBytes((int)xbotID);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 8, copy.Length);
				
				int resumetem;
				if(isResumeSA) resumetem = mode + 0x10;
				else resumetem = mode;
	            copy = BitConverter.GetBytes((int)resumetem);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 12, copy.Length);
				
	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            Int32[] temp = { 0 };
		            Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
		            ret = temp[0];
	            }
	            else
		            ret = -1;
			}
			return ret;
		}
		
		/*Return the all accident XBot ids
		*/
		public int GetAllAccidentXbots(out int nXbot, out int[] xbotID) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			nXbot = 0;
			xbotID = new int[1]{0};
            lock (Pmcxi.PMCXILock)
            {
	            Op = 2863;
	            pCnt = 8;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            Int32[] temp = { 0 };
		            Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
		            ret = temp[0];
		            nXbot = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
		            if(nXbot>0 && nXbot<=50)
		            {
						xbotID = new int[nXbot];
						Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, xbotID, 0, nXbot * 4);
					}
				}
	            else
		            ret = -1;	
			}
			return ret;
		}
		
		/*
		Set Jerk limits of Xbot, effective for next queued moves
		parameter:
            Xbot ID
            Axis ID (Axis0, Axis1, Axis2, Axis3)
            Jerk Limit
		*/
		public int SetXbotJerkLimit(int xbotID, int axisID, float jerk) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 2871;
	            pCnt = 16;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            byte[] copy;
	            copy = BitConverter.GetBytes((int)xbotID);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 8, copy.Length);

	            copy = BitConverter.GetBytes((int)axisID);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 12, copy.Length);
				
	            copy = BitConverter.GetBytes((float)jerk);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 16, copy.Length);
				
	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            Int32[] temp = { 0 };
		            Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
		            ret = temp[0];
	            }
	            else
		            ret = -1;
			}
			return ret;
		}
		
		
		/*VirtualXbotCtrl
		ctrl = 1,		//Attach a virtual Xbot to specific XbotID
		ctrl = 0,		//Detach a virtual Xbot with specific XbotID
		XbotID			//Given Xbot ID
		pos[]			//desired position for virtual Xbot ID to set
		*/
		public int VirtualXbotCtrl(int ctrl, int xbotID, float[] pos) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 2873;
	            pCnt = 32;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            byte[] copy;
	            copy = BitConverter.GetBytes((int)ctrl);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 8, copy.Length);

	            copy = BitConverter.GetBytes((int)xbotID);
	            Buffer.BlockCopy(copy, 0, Pmcxi.DataBuffer, 12, copy.Length);
				
				{
					Buffer.BlockCopy(pos, 0, Pmcxi.DataBuffer, 16, 24);
				}
				
	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            Int32[] temp = { 0 };
		            Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
		            ret = temp[0];
	            }
	            else
		            ret = -1;
			}
			return ret;
		}
		
		
		//------------------------
		//AM4A Queue Buffer
		//------------------------
		
		public int QueueBufferControl(int ctrl, int queueID, AM4AQueueBufferCtrl qParams) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3072;
	            pCnt = (UInt32)(Marshal.SizeOf(qParams) + 16);
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(queueID)), 0, Pmcxi.DataBuffer, 16, sizeof(int));
	            var gch = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
	            Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
	            Marshal.StructureToPtr(qParams, Pmcxi.DataBufPtr, false);

	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
	            	ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1;
	            gch.Free();        
			}  
			return ret;
		}
		
		/* 
		this is to move an idle Xbot to the queue. 
		return 0 = if successful.
		return -4 =  no more station/queue associated with stations available, something wrong internally, potentially a silicon error
			       -5 =  closest station/queue is occupied, try again later
			       -6 = Xbot is too far away. Can not find a queue near by that can use FIFO
			       -7 = PMC passed invalid XbotID
			       -8 = Xbot is not in IDLE state
			       -9 = Xbot is on remote nodes
			      -10 = Xbot is on local node, but Xbot is not in wait state.
			      -11 = Xbot is on local node, wait state, but its active queue is not just itself. 
			      -12 = the command with starting Xbot this queue is processed too late. The Xbot is not supposed 
			      to be added to this queue
		*/
		public int SendXbotToQueue(int xbotID, int queueID) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3073;
	            pCnt = 8;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(xbotID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(queueID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1; 
			}
			return ret;	
		}


		/* Let the Xbot to leave at its queue position. The Xbot must first waited at the queue position till its captain send another post and its active queue is itself.
		This function will clear the queue mode and queue exit position first, then do the post.
		
		A non-zero return would imply that this command failed, and the Xbot may not follow the most up-to-date post in the queue.
		*/
		public int ReleaseQueueExit(int queueID) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3074;
	            pCnt = 8;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(queueID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));

	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1; 
			}
			return ret;				
		}
		
		
		/* Read the status of given queue.
		if return value =0, then successful.
		*/
		/* return queueStatus
		int useStationID;
		int XbotOnQueue;
		uint state; //bit0(QSTAT_FILLING)-->: Xbot is adding to this queue
		//bit1(QSTAT_COMPLETE) -->: This queue contain enough bot and is ready to depart after receiving depart command. Bots cannot be added to this queue in this state
		//bit2(QSTAT_RNR) -->: Running and ready to depart. Xbot cannot be added to this queue in this state
		//bit3(QSTAT_MOVING) -->: Xbots are traveling in the queue area.
		//bit4(QSTAT_ARRIVED) -->: Ready Running and ready to depart, Xbot cannot be added to this queue in this state
		//bit5(QSTAT_FM_FILLING) -->: Queue full dump result from this command. Only master PMC contain full queue info.
		//bit6(QSTAT_FM_READY) -->: Queue full dump result from this command. 

		*/
		public int GetQueueStatus(int queueID, out AM4AQueueStatus qSta)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			qSta = new AM4AQueueStatus();
            lock (Pmcxi.PMCXILock)
            {
				Op = 3075;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				
				Buffer.BlockCopy(BitConverter.GetBytes((int)(queueID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					GCHandle gch2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
	            	Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
	            	qSta = (AM4AQueueStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AQueueStatus));
					gch2.Free(); 
				}
				else
					ret = -1;         	
			}
			return ret;
		}
		
		/* Read the general info of given queue.
		If there's something wrong with queueID, result nonzero will be returned and fill up the structure qInfo with zeroes.
		zero result means successful.
		*/
		public int GetQueueInfo(int queueID, out AM4AQueueInfo qInfo)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			qInfo = new AM4AQueueInfo();
            lock (Pmcxi.PMCXILock)
            {
				Op = 3076;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				
				Buffer.BlockCopy(BitConverter.GetBytes((int)(queueID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					GCHandle gch2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
	            	Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
	            	qInfo = (AM4AQueueInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AQueueInfo));
					gch2.Free(); 
				}
				else
					ret = -1;         	
			}
			return ret;
		}
		
		
		//------------------------
		//AM4A Auto Loading Zone
		//------------------------

		/* Create an autoloading zone according to zoneParams
		ctrl: always 0
		zParams: only three items are configurable in the structure: entranceQID/exitQID/inboundStationID. other items are reserved for future
		*/
		public int CreateAutoLoadingZone(int zoneID, AM4AAutoLoadingZoneParams zParams)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			int ctrl = 0;
            lock (Pmcxi.PMCXILock) {

				Op = 3078;
				pCnt = (UInt32)(Marshal.SizeOf(zParams) + 8);
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
				
				{
					//create the structure dynamically to store query value
					var gch = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
					Marshal.StructureToPtr(zParams, Pmcxi.DataBufPtr, false);

					if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
					{
						ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					}
					else
						ret = -1;
					gch.Free();
				}          	
			}
			return ret;
		}
		
		/* Delete the given autoloading zone
		return value 0 means sucessful.
		*/
		public int DeleteAutoLoadingZone(int zoneID)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			int ctrl = 1; //DELETE
            lock (Pmcxi.PMCXILock) {

				Op = 3078;
				pCnt = 8; //fewer parameters for this command
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1;        	
			}
			return ret;
		}
		
		
		
		/* Activate the given autoloading zone
		return value 0 means sucessful.
		xbotID: default = 0
		xOrit: Xbot orientation. 0 = no specific orientation, others are reserved
		*/
		public int ActivateAutoLoadingZone(int zoneID, int xbotID = 0, int xOrit = 0)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			int ctrl = 2; //ACTIVATE
            lock (Pmcxi.PMCXILock) {

				Op = 3078;

				AM4AAutoLoadingZoneParams zParams = new AM4AAutoLoadingZoneParams();
				pCnt = (UInt32)(Marshal.SizeOf(zParams) + 8);
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
				
				{
					zParams.userXID = (Int16)xbotID;
					zParams.xOrit = (Int16)xOrit;

					//create the structure dynamically to store query value
					var gch = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
					Marshal.StructureToPtr(zParams, Pmcxi.DataBufPtr, false);

					if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
					{
						ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					}
					else
						ret = -1;
					gch.Free();
				} 
			}         	
			return ret;
		}
		
		/* Deactivate the given autoloading zone
		return value 0 means sucessful.
		*/
		public int DeactivateAutoLoadingZone(int zoneID)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			int ctrl = 3; //DEACTIVATE
            lock (Pmcxi.PMCXILock) {

				Op = 3078;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
		
				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1;
			}         	
			return ret;
		}
		
		
		
		/* Read an Xbot into an activated autoloading zone.
		If it is a local Xbot that adopt the autoloading request, the Xbot will be added to the inboundQ, and then wait to be selected into the outboundQ by BUSC. while waiting in the queue, it is in a special state that can he handled by the function under this section.
		If it is an remote Xbot that asks to access the queue, the Xbot state needs to be updated to remote wait state.
		Return 0 means that the PMC didn't detect any error when it  received and processed this command. 
		Return -1 means that the load zone hasn't been activated, The Xbot will Not be added to the inboundQ.
		Return -2 means that no more station available
		Return -3 the active station is occupied. - no station available. may want to try again later.
		Return -4 the Xbot is not in IDLE state ( might be waiting in another higher priority queue)
		Return -5 the Xbot has been added. No more bots could enter this zone.
		Return -6 An Xbot with higher priority has been added befor it. 
		*/
		public int SendXbotToAutoLZone(int xbotID, int zoneID)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock) {

				Op = 3079;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(xbotID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1;        	
			}
			return ret;
		}
		
		/*Let the Xbot to leave the Exit position at its autoloading Zone. The Xbot should have been sent to the autoloading zone. This zone should have been activated. 
		This function is mainly to clear away the ready flag, and store the  new XOffset into the queue. then next time the BUSC send the command to let the XBot to enter the queue again, the  post before this one will be sent. so the actual command applied will be the new one.
		
		xbotID: default = 0 if not to apply new XbotID
		*/
		public int ReleaseAutoLZoneExit(int zoneID, int xbotID = 0, int xOrit = 0)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock) {

				Op = 3080;
				pCnt = 16;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(0)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(xbotID)), 0, Pmcxi.DataBuffer, 16, sizeof(Int16));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(xOrit)), 0, Pmcxi.DataBuffer, 18, sizeof(Int16));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1; 
			}       	
			return ret;				
		}
		
		/* Read the status of given Autoloading queue.*/
		public int GetAutoLZoneStatus(int zoneID, out AM4AAutoLoadingZoneStatus zSta)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			zSta = new AM4AAutoLoadingZoneStatus();
            lock (Pmcxi.PMCXILock)
            {
				Op = 3081;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				
				Buffer.BlockCopy(BitConverter.GetBytes((int)(zoneID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					GCHandle gch2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
	            	Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
	            	zSta = (AM4AAutoLoadingZoneStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AAutoLoadingZoneStatus));
					gch2.Free(); 
				}
				else
					ret = -1;         	
			}
			return ret;
		}
		
		//------------------------
		//AM4A Up Slop Road Section
		//------------------------
		/* RoadTrafficControl
		ctrl = 0,		//Create a RoadSpace with given parameters.
		ctrl = 1,		//Change a existing RoadSpace with given parameters.
		ctrl = 2,		//Delete a existing RoadSpace

		rParams: the road which need to be setted
		*/
		public int RoadTrafficControl(int ctrl, int roadID, AM4ARoadTrafficDef rParams) {
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3084;
	            pCnt = (UInt32)(Marshal.SizeOf(rParams) + 8);
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(roadID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

	            //create the structure dynamically to store query value
	            var gch = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
	            Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
				Marshal.StructureToPtr(rParams, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1;
				gch.Free();         
			}
			return ret;
		}
		
		/* Config the space at the given RoadSpace, 
		to config level of space which occupied in RoadSpace
		spaceType: space type/level
			STATUS_BEFORE_SP   : 1 if the space is after the station, 0 if before the space.
			STATUS_SPALCE_LEVEL: 0=HOLD   1=PLAN  2=GO
		*/
		public int ConfigRoadSpace(int roadID, int spaceIndex, int spaceType) {
		
		int ret = 0;
		uint Op;
		uint pCnt=0;
		uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3085;
	            pCnt = 16;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(roadID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(spaceIndex)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(spaceType)), 0, Pmcxi.DataBuffer, 16, sizeof(int));


	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1;      
			}			
		return ret;
		}

		//------------------------
		//AM4A UpSlop Section 2
		//------------------------
		/* This function only supports sending one Xbot to a RoadSpace at one time.
		mvel: moving velocity used for Xbot to enter exit space
		macc: moving accelerate used for Xbot to enter exit space
		*/
		public int SendXbotToRoad(int xbotID, int entranceRID, int entranceSID, int exitRID, int exitSID, float mvel, float macc) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3086;
	            pCnt = 32;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(xbotID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(entranceRID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(entranceSID)), 0, Pmcxi.DataBuffer, 16, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(exitRID)), 0, Pmcxi.DataBuffer, 20, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(exitSID)), 0, Pmcxi.DataBuffer, 24, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((float)(mvel)), 0, Pmcxi.DataBuffer, 28, sizeof(float));
	            Buffer.BlockCopy(BitConverter.GetBytes((float)(macc)), 0, Pmcxi.DataBuffer, 32, sizeof(float));


	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1;    
			}			
			return ret;
		}



		//------------------------------
		//Census of Automated Guided Road Spaces 
		//------------------------------
		/* parameter:
            Road ID
            exitSID
            response:
            Operation result
		*/
		public int ReleaseRoadExit(int roadID, int exitSID) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
            lock (Pmcxi.PMCXILock) {
	            Op = 3087;
	            pCnt = 8;
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(roadID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(exitSID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

	            if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
	            {
		            ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
	            }
	            else
		            ret = -1; 
			}			
			return ret;			
		}

		/* Read the status of RoadSpace with given roadID and spaceIndex.
		if return value = 0, then successful.
		rSpaceSta: The status of RoadSpace*/
		public int GetRoadSpaceStatus(int roadID, int spaceIndex, out AM4ARoadSpaceStatus rSpaceSta)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			rSpaceSta = new AM4ARoadSpaceStatus();
            lock (Pmcxi.PMCXILock) {
				Op = 3088;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				
				Buffer.BlockCopy(BitConverter.GetBytes((int)(roadID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
				Buffer.BlockCopy(BitConverter.GetBytes((int)(spaceIndex)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					GCHandle gch2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
	            	Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
	            	rSpaceSta = (AM4ARoadSpaceStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ARoadSpaceStatus));
					gch2.Free(); 
				}
				else
					ret = -1;         	
			}
			return ret;
		}

		/* Read the all status of RoadSpace of given roadID.
		if return value = 0, then successful.
		*/
		public int GetRoadTrafficStatus(int roadID, out AM4ARoadTrafficStatus rStatus)
		{
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			rStatus = new AM4ARoadTrafficStatus();
            lock (Pmcxi.PMCXILock)
            {
				Op = 3089;
				pCnt = 8;
				rCnt = 20;
			
				// defined buffer size for whole command structure, which is parameters + header length (8 bytes)
				Pmcxi.DataBuffer = new byte[pCnt + 8];
				// copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
				// To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
				// each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
				// C# Frameworker convert methods on the BitConverter() should do the job.
				
				Buffer.BlockCopy(BitConverter.GetBytes((int)(roadID)), 0, Pmcxi.DataBuffer, 8, sizeof(int));

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
					GCHandle gch2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
	            	Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
	            	rStatus = (AM4ARoadTrafficStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ARoadTrafficStatus));
					gch2.Free(); 
				}
				else
					ret = -1;         	
			}
			return ret;
		}




//------------------------
//AM4A Star Wheel
//------------------------
	
	public int CreateStarWheel(int wheelID, AM4AStarWheelParams swParams) {
			
			int ret = 0;
			uint Op;
			uint pCnt=0;
			uint rCnt=0;
			int ctrl = 0;
            lock (Pmcxi.PMCXILock)
            {
	            Op = 3091;
	            pCnt = (UInt32)(Marshal.SizeOf(swParams) + 8);
	            rCnt = 20;
			
	            // defined buffer size for whole command structure, which is parameters + header length (8 bytes)
	            Pmcxi.DataBuffer = new byte[pCnt + 8];
	            // copy the request parameter value (and insert the data value) to the packet buffer start from byte 8th
	            // To copy a value into an array buffer, each value should be parsed and put into 1 data unit by 1 data unit.
	            // each data unit only contain 1 bytes ( byte[] ), there for the value >255 should do the parsing job.
	            // C# Frameworker convert methods on the BitConverter() should do the job.
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(ctrl)), 0, Pmcxi.DataBuffer, 8, sizeof(int));
	            Buffer.BlockCopy(BitConverter.GetBytes((int)(wheelID)), 0, Pmcxi.DataBuffer, 12, sizeof(int));

	            //create the structure dynamically to store query value
	            var gch = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
	            Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
				Marshal.StructureToPtr(swParams, Pmcxi.DataBufPtr, false);

				if (Pmcxi.SendAndReceivePMCCmd(Op, pCnt, rCnt, isWait: false, isCheckLinkStatus: true))
				{
					ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
				}
				else
					ret = -1;
				gch.Free();         
			}
			return ret;
		}
	}

}
