/*
 * Packs binary command frames for the motion controller and unpacks their replies, one public
 * method per command. Every method holds Pmcxi.PMCXILock for its whole exchange because they all
 * reuse the shared Pmcxi.DataBuffer, Pmcxi.DataBufPtr and Pmcxi.rcvBuffer. Each method allocates a
 * new DataBuffer of cmdSize + 8 bytes and writes its parameters from offset 8 onward, leaving the
 * first 8 bytes untouched. It then calls SendAndReceivePMCCmd with a command ID and an expected
 * reply size. On success it returns the int at reply offset 8, and some methods also copy data
 * from reply offset 16; on failure they return -1.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
	internal partial class AM4A
	{
		/// <summary>
		/// Sends the digital output trigger table. Each AM4ADOConfigParams entry takes one slot of
		/// Marshal.SizeOf bytes starting at offset 16. Entry i's doID is at 16 + i*size, xbotID at
		/// +8, eventID at +12 and tCount at +16, and any event-specific data starts at +24.
		/// </summary>
		public int ConfigDigitalOutput(int doNum, AM4ADOConfigParams[] doCParams)
		{
			int result = 0;
			uint cmdID = 2843;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] doCount = new int[1];

			int m = 0, i;
			int size = 0;
			int type;
			AM4ADOConfigParams conf = new AM4ADOConfigParams();	

			lock (Pmcxi.PMCXILock)
			{
				// The marshaled struct size sets the slot stride, and cmdSize always reserves five
				// slots plus the 8-byte count field, whatever doNum is.
				size = Marshal.SizeOf(conf);
				cmdSize = 8 + (uint)(5 * size);
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				// The caller's doNum is written as given, but the loop below packs at most the
				// first five entries; doNum 7 sends 7 with five packed slots.
				bytes = BitConverter.GetBytes(doNum);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				if (doNum <= 5)
					m = doNum;
				else
					m = 5;

				for (i = 0; i < m; i++)
				{
					bytes = BitConverter.GetBytes(doCParams[i].doID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 16 + i * size, bytes.Length);

					bytes = BitConverter.GetBytes(doCParams[i].doC.xbotID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 24 + i * size, bytes.Length);

					// The event ID is written into the slot and also decides below which members
					// of the data union, if any, are packed.
					type = doCParams[i].doC.eventID;

					bytes = BitConverter.GetBytes(type);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 28 + i * size, bytes.Length);

					bytes = BitConverter.GetBytes(doCParams[i].doC.tCount);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 32 + i * size, bytes.Length);

					// Event types not listed in this switch, and the types whose cases only break,
					// add nothing past offset 40 of the slot, so those bytes stay zero from the
					// fresh buffer.
					switch (type)
					{

						case 1:
							break;

						case 2:
							break;
						
						case 9:
							break;

						case 10:
							break;
						
						case 11:
							break;
						
						case 12:
							break;
							
						case 128:
							break;
						
						case 132:
							break;

						case 133:
							break;
							
						// Types 3, 4 and 129 carry only a command label, at slot offset 24.
						case 3:
						case 4:
						case 129:
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.cmd.label); 
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 40 + i * size, bytes.Length);
							break;
							
						
						// Types 5, 6 and 130 carry four displacement fields at 8-byte steps from
						// slot offset 24: mode, threshold, a, b.
						case 5:
						case 6:
						case 130:	
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.disp.mode);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 40 + i * size, bytes.Length);
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.disp.threshold);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 48 + i * size, bytes.Length);
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.disp.a);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 56 + i * size, bytes.Length);	
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.disp.b);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 64 + i * size, bytes.Length);							
							break;	

						// Types 7, 8 and 131 carry an axis ID at slot offset 24 and a threshold 8
						// bytes after it.
						case 7:
						case 8:
						case 131:
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.force.axisID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 40 + i * size, bytes.Length);
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.force.threshold);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 48 + i * size, bytes.Length);
							break;	

						// Types 13, 14 and 134 pack the zone ID and threshold only 4 bytes apart,
						// unlike the force and displacement layouts.
						case 13:
						case 14:
						case 134:
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.zone.zID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 40 + i * size, bytes.Length);
							bytes = BitConverter.GetBytes(doCParams[i].doC.data.zone.threshold);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 44 + i * size, bytes.Length);
							break;		
					}

				}
				// The reply's int at offset 8 becomes the return value, and -1 means the exchange
				// itself failed.
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
		
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, doCount, 0, 4);
					result = doCount[0];
				}
				else
					result = -1;
			}
			return result;
		}
		
		
		/// <summary>
		/// Sends the digital input action table, with one AM4ADIConfigParams slot per input from
		/// offset 16: diID at the slot start, actionID at +4, and action-specific data from +8.
		/// </summary>
		public int ConfigDigitalInput(int diNum, AM4ADIConfigParams[] diCParams)
		{
			int result = 0;
			uint cmdID = 2844;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] diCount = new int[1];

			int m = 0, i;
			int size = 0;
			AM4ADIConfigParams conf = new AM4ADIConfigParams();	
			int type;

			lock (Pmcxi.PMCXILock)
			{
				size = Marshal.SizeOf(conf);
				cmdSize = 8 + (uint)(Math.Max(5, Math.Min(diNum, 22)) * size);
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(diNum);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				// At most 22 entries are packed, while the raw diNum is what goes into the count
				// field at offset 8.
				if (diNum <= 22)
					m = diNum;
				else
					m = 22;

				for (i = 0; i < m; i++)
				{
					bytes = BitConverter.GetBytes(diCParams[i].diID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 16 + i * size, bytes.Length);

					bytes = BitConverter.GetBytes(diCParams[i].actionID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 20 + i * size, bytes.Length);

					type = diCParams[i].actionID;

					// Action 0 sends no data, 1 sends doID, 2 sends macroID then xbotID 4 bytes
					// later, and 3 sends macroID alone; other action IDs send only diID and
					// actionID.
					switch(type)
					{
						
						case 0:
							break;
						case 1:
							bytes = BitConverter.GetBytes(diCParams[i].doID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 24 + i * size, bytes.Length);
							break;
						case 2:
							bytes = BitConverter.GetBytes(diCParams[i].macroID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 24 + i * size, bytes.Length);
							bytes = BitConverter.GetBytes(diCParams[i].xbotID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 28 + i * size, bytes.Length);
						break;	
						case 3:
							bytes = BitConverter.GetBytes(diCParams[i].macroID);
                    		Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 24 + i * size, bytes.Length);
							break;

					}

				}
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
		
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, diCount, 0, 4);
					result = diCount[0];
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Configures up to 128 digital inputs to start cam motion. It walks a running offset
		/// through the buffer, one AM4ADIConfig4Cam-sized slot per input, and nests up to seven
		/// 48-byte axis blocks inside each slot.
		/// </summary>
		public int ConfigDI2StartCam(int diNum, AM4ADIConfig4Cam[] diCParams)
		{
			int result = 0;
			uint cmdID = 2881;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] actualDI = new int[1];
			int numSlaves = 0;
			int m = 0, i, j;
			// aSize is the stride of one per-axis block inside a slot, and cSize is that block's
			// start relative to offset + 32.
			int size = 0, aSize = 48, cSize = 0;
			int startCamAction = 4;
			int offset = 16; // first DI entry follows the header and diNum
			
			AM4ADIConfig4Cam conf = new AM4ADIConfig4Cam();	
			size = Marshal.SizeOf(conf);
			
			lock (Pmcxi.PMCXILock)
			{
				// cmdSize always reserves 128 slots, so the frame length does not depend on diNum.
				cmdSize = 8 + (uint)(128 * size);
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(diNum);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				if (diNum <= 128)
					m = diNum;
				else
					m = 128;

				for (i = 0; i < m; i++)
				{
					bytes = BitConverter.GetBytes(diCParams[i].diID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset, bytes.Length);

					// The action code is the fixed value 4 for every entry; callers cannot choose
					// it.
					bytes = BitConverter.GetBytes(startCamAction);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 4, bytes.Length);

					bytes = BitConverter.GetBytes(diCParams[i].xbotID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 16, bytes.Length);

					// The slave count is capped at 7, and the capped value is both written at
					// offset + 24 and used as the loop bound.
					if (diCParams[i].numAxis < 7)
						numSlaves = diCParams[i].numAxis;
					else
						numSlaves = 7;
					
					bytes = BitConverter.GetBytes(numSlaves);
					Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 24, bytes.Length);
					
					for(j = 0; j < numSlaves; j++)
					{
						// For axis j = 2, cSize is 96, so slaveAID lands at offset + 128 and mDir
						// at offset + 168.
						cSize = j * aSize;
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveAID);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 32 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].trajID);
						Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 36 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].masterXID);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 40 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].masterAID);
						Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 44 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].masterOffset);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 48 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveOffset);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 52 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].masterScaling);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 56 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveScaling);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 60 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].camMode);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 64 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].startMode);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 68 + cSize, bytes.Length);
						
						bytes = BitConverter.GetBytes(diCParams[i].ainfo[j].mDir);
	                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, offset + 72 + cSize, bytes.Length);
						
					}
					
					// The slot start advances by the marshaled struct size, so the byte layout
					// above has to match AM4ADIConfig4Cam's marshaled size.
					offset += size;

				}
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
		
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, actualDI, 0, 4);
					result = actualDI[0];
				}
				else
					result = -1;
			}
			return result;
		}
		
		
		/// <summary>
		/// Reads external digital inputs on channel 1, which is always sent. The return value comes
		/// from reply offset 8, and the input bits come from offset 16.
		/// </summary>
		public int ReadExtDigitalInput(out uint signal)
		{
			int result = 0;
			uint cmdID = 2876;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] chNum = new int[1];
			int ch = 1;
			signal = 0;
			
			
			lock (Pmcxi.PMCXILock)
			{
				cmdSize = 8;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(ch);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, chNum, 0, 4);
					result = chNum[0];
					
					// The int at offset 16 is reinterpreted as uint, so a negative reply value
					// becomes a large bit pattern and no bits are lost; if the exchange fails,
					// signal stays 0.
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, chNum, 0, 4);
					signal = (uint)chNum[0];
				
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Writes the output bit pattern for channel 1, the only channel sent. The channel goes at
		/// offset 8 and the signal at offset 12.
		/// </summary>
		public int WriteExtDigitalOutput(uint signal)
		{
			int result = 0;
			uint cmdID = 2877;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] chNum = new int[1];
			int ch = 1;
			
			lock (Pmcxi.PMCXILock)
			{
				cmdSize = 8;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(ch);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, chNum, 0, 4);
					result = chNum[0];
					
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Sets one property per mover for up to 14 movers. The frame holds a fixed array of 14
		/// mover IDs followed by a fixed array of 14 setting slots.
		/// </summary>
		public int SetMoverProperty(int xNum, int[] xbotID, AM4AMoverSettings[] settings)
		{
			int result = 0;
			uint cmdID = 2845;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];

			int m = 0, i;
			int size = 0;
			AM4AMoverSettings setting = new AM4AMoverSettings();	

			lock (Pmcxi.PMCXILock)
			{
				size = Marshal.SizeOf(setting);
				// This totals 4 + 14*(size + 4). The 4-byte count at offset 8 plus the 56 bytes of
				// IDs from offset 12 end at 68, which is where the settings array starts.
				cmdSize = 4 + (uint)(14 * (size + 4));
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				if (xNum <= 14)
					m = xNum;
				else
					m = 14;

				for (i = 0; i < m; i++)
				{
					// Each mover ID takes 4 bytes, so ID i sits at 12 + 4*i, and unused ID
					// positions stay zero.
					bytes = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12 + i * 4, bytes.Length);
				}

				for (i = 0; i < m; i++)
				{
					// Setting i is at 68 + i*size, with propertyID at the slot start and value 4
					// bytes after it; the two arrays are matched by index.
					bytes = BitConverter.GetBytes(settings[i].propertyID);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 68 + i * size , bytes.Length);

					bytes = BitConverter.GetBytes(settings[i].value);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 72 + i * size , bytes.Length);
				}
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Asks for one mover's properties. The reply is the result int at offset 8 followed by an
		/// AM4AMoverProperty structure marshaled from offset 16.
		/// </summary>
		public int GetMoverProperty(int xbotID, out AM4AMoverProperty xProperty)
		{
			int result = 0;
			uint cmdID = 2846;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];
			xProperty = new AM4AMoverProperty();
					

			lock (Pmcxi.PMCXILock)
			{
				cmdSize = 4;
				// The expected reply length is the structure size plus 16, so that the structure
				// read at offset 16 ends at the end of the reply.
				rcvSize = (uint)Marshal.SizeOf(xProperty) + 16;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
					
					// rcvBuffer is pinned so the address of byte 16 stays fixed while
					// PtrToStructure copies from it, and the handle is freed straight after.
					GCHandle GCPtr1 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer,16);
					xProperty = (AM4AMoverProperty)Marshal.PtrToStructure(Pmcxi.DataBufPtr, 
																			typeof(AM4AMoverProperty));
					GCPtr1.Free();							
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Defines stereotype stID for mover type mType. The two IDs go at offsets 8 and 12, and
		/// the stereotype structure is marshaled in from offset 16.
		/// </summary>
		public int DefineStereotype(int mType, int stID, AM4AMoverStereotype stereotype)
		{
			int result = 0;
			uint cmdID = 2852;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];
			int structSize = 0;

			
			lock (Pmcxi.PMCXILock)
			{
				structSize = Marshal.SizeOf(stereotype);
				
				cmdSize = 8 + (uint) structSize;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);
				
				// DataBuffer is pinned so StructureToPtr can write the marshaled stereotype
				// directly into the array at byte 16.
				GCHandle GCPtr2 = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer,16);
				Marshal.StructureToPtr(stereotype, Pmcxi.DataBufPtr, false);
				
				
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
				}
				else
					result = -1;
					
				// The pin is released only after the send, on both the success and failure paths.
				GCPtr2.Free();
			}
			return result;
		}
		
		
		/// <summary>
		/// Reads back a stereotype using the same mType and stID layout as DefineStereotype, and
		/// unmarshals the structure from reply offset 16 on success.
		/// </summary>
		public int ReadStereotype(int mType, int stID, 
										out AM4AMoverStereotype stereotype)
		{
			int result = 0;
			uint cmdID = 2853;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];
			stereotype = new AM4AMoverStereotype();
			
			lock (Pmcxi.PMCXILock)
			{

				cmdSize = 8;
				rcvSize = (uint)Marshal.SizeOf(stereotype) + 16;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);
				

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
					
					GCHandle GCPtr1 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer,16);
					stereotype = (AM4AMoverStereotype)Marshal.PtrToStructure(Pmcxi.DataBufPtr, 
																			typeof(AM4AMoverStereotype));
					GCPtr1.Free();							
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Assigns stereotype stID to a mover. When isBuffer is true, the ID sent is stID + 256
		/// instead of stID.
		/// </summary>
		public int AssignStereotype2Xbot(int xbotID, int stID, bool isBuffer=false)
		{
			int result = 0;
			uint cmdID = 2854;
			uint cmdSize = 0;
			uint rcvSize = 0;
			int stereoID = stID;
			byte[] bytes;
			int[] moverNum = new int[1];

			lock (Pmcxi.PMCXILock)
			{

				cmdSize = 8;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);
				
				if(isBuffer)
				{
					// For example, stID 3 with isBuffer set is sent as 259.
					stereoID = stID + 256;
				}
				
				bytes = BitConverter.GetBytes(stereoID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
					
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Adds one boundary to a stereotype using the same frame shape as DefineStereotype: mType
		/// at 8, stID at 12, and the marshaled boundary structure from offset 16.
		/// </summary>
		public int AddStereotypeBoundary(int mType, int stID, AM4AStereotypeBoundaryData boundaryData)
		{
			int result = 0;
			lock (Pmcxi.PMCXILock)
			{
				uint cmdID = 2888;
				uint cmdSize = 0;
				uint rcvSize = 0;
				byte[] bytes;
				int structSize = 0;


				structSize = Marshal.SizeOf(boundaryData);

				cmdSize = 8 + (uint)structSize;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(mType);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(stID);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);

				GCHandle GCPtr2 = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
				Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
				Marshal.StructureToPtr(boundaryData, Pmcxi.DataBufPtr, false);


				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
					int[] errNum = new int[1];

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, errNum, 0, 4);
					result = errNum[0];
				}
				else
					result = -1;

				GCPtr2.Free();
			}
			return result;
		}


	/// <summary>
	/// Sends only the type and stereotype IDs; no boundary index is sent, so the command covers all
	/// boundaries of that stereotype.
	/// </summary>
	public int DeleteStereotypeBoundaries(int mType, int stID)
		{
			int result = 0;
			lock (Pmcxi.PMCXILock)
			{
				uint cmdID = 2889;
				uint cmdSize = 0;
				uint rcvSize = 0;
				byte[] bytes;


				cmdSize = 8;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(mType);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(stID);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);

				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
					int[] errNum = new int[1];

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, errNum, 0, 4);
					result = errNum[0];

				}
				else
					result = -1;
			}
			return result;
		}

	/// <summary>
	/// Reads a stereotype's boundaries into AM4AReadStereotypeBoundaries. The reply is sized and
	/// unmarshaled from offset 16 in the same way as ReadStereotype.
	/// </summary>
	public int ReadStereotypeBoundaries(int mType, int stID,
								out AM4AReadStereotypeBoundaries stereotypeBoundaries)
		{
			int result = 0;
			uint cmdID = 2890;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] errID = new int[1];
			stereotypeBoundaries = new AM4AReadStereotypeBoundaries();

			lock (Pmcxi.PMCXILock)
			{

				cmdSize = 8;
				rcvSize = (uint)Marshal.SizeOf(stereotypeBoundaries) + 16;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(mType);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(stID);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);


				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, errID, 0, 4);
					result = errID[0];

					GCHandle GCPtr1 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
					stereotypeBoundaries = (AM4AReadStereotypeBoundaries)Marshal.PtrToStructure(Pmcxi.DataBufPtr,
																			typeof(AM4AReadStereotypeBoundaries));
					GCPtr1.Free();
				}
				else
					result = -1;
			}
			return result;
		}
			
		/// <summary>
		/// Sends a group motion command for one star mover and up to 32 planet movers in a fixed
		/// 144-byte frame.
		/// </summary>
		public int PlanetMotionCtrl(int starXID, int xNum, int[] planetXID, int ctrl)
		{
			int result = 0;
			uint cmdID = 2847;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];

			int m = 0, i;

			lock (Pmcxi.PMCXILock)
			{
				cmdSize = 144;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(starXID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				// Unlike the other list commands here, the capped count is the value written to
				// offset 12, so the count sent always matches the IDs packed.
				if (xNum <= 32)
					m = xNum;
				else
					m = 32;
				
				bytes = BitConverter.GetBytes(m);
				Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);
				
				// Planet IDs fill offsets 16 to 143; for example, 32 planets end exactly where
				// ctrl begins.
				for (i = 0; i < m; i++)
				{
					bytes = BitConverter.GetBytes(planetXID[i]);
                    Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 16 + 4 * i, bytes.Length);
				}			
				
				// ctrl always sits at offset 144, the last 4 bytes of the 152-byte buffer,
				// whatever the planet count is.
				bytes = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 144, bytes.Length);
				
				
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{

					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
				}
				else
					result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Reads a mover's payload. The mode goes at offset 12 next to the mover ID, and the reply
		/// carries the result at offset 8 and the payload at offset 16.
		/// </summary>
		public int GetMoverPayload(int xbotID, out float payload, int mode = 0)
		{
			int result = 0;
			uint cmdID = 2848;
			uint cmdSize = 0;
			uint rcvSize = 0;
			byte[] bytes;
			int[] moverNum = new int[1];
			float[] pldNum = new float[1];
			payload = 0;

			lock (Pmcxi.PMCXILock)
			{
				cmdSize = 8;
				rcvSize = 20;

				Pmcxi.DataBuffer = new byte[cmdSize + 8];

				bytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 8, bytes.Length);

				bytes = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(bytes, 0, Pmcxi.DataBuffer, 12, bytes.Length);
				
				if (Pmcxi.SendAndReceivePMCCmd(cmdID, cmdSize, rcvSize, false, true) == true)
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, moverNum, 0, 4);
					result = moverNum[0];
					
					// The 4 bytes at offset 16 are read as a float, and payload stays 0 if the
					// exchange fails.
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, pldNum, 0, 4);
					payload = pldNum[0];
				
				}
				else
					result = -1;
			}
			return result;
		}
	}
}
