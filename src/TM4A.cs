/*
 * Wraps each controller request in a method that builds a byte request in the shared PMCXI object,
 * sends it with SendAndReceivePMCCmd and decodes the reply into out parameters or structs. Each
 * request method takes Pmcxi.PMCXILock and allocates a fresh DataBuffer sized as its payload plus
 * 8 bytes. It writes its arguments from offset 8, calls SendAndReceivePMCCmd, then reads an Int32
 * status at offset 8 of rcvBuffer and any returned data after it, mostly from offset 16. When the
 * transport call returns false, the method returns PMC_ER_ERROR_UNDEFINED and leaves its outputs
 * at the defaults set before the call. Struct payloads move through pinned buffers with
 * Marshal.StructureToPtr and Marshal.PtrToStructure. DataBuffer, rcvBuffer and DataBufPtr belong
 * to the PMCXI instance, so each build-send-read cycle runs inside that lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using IXTELIX;
using System.Linq;
using Microsoft.Win32;
namespace IXTELIX
{
    #region task == common
    /// <summary>
    /// All request methods go through the PMCXI held in Pmcxi, so several TM4A objects built on one
    /// PMCXI share its buffers and serialize on its PMCXILock.
    /// </summary>
    internal class TM4A
    {
        /// <summary>
        /// Transport that supplies the lock, the request buffer DataBuffer, the reply buffer
        /// rcvBuffer, the scratch pointer DataBufPtr and SendAndReceivePMCCmd. A constructor sets
        /// it once, and every request method dereferences it, so it must not be null.
        /// </summary>
        protected PMCXI Pmcxi;

        /// <summary>
        /// Returns the same object as Tm4aStatic. The Obsolete attribute makes the compiler warn
        /// any caller that uses it.
        /// </summary>
        [Obsolete("Do not use. This property is for backwards compatibility only")]
        public static TM4A Instance => Tm4aStatic;

        /// <summary>
        /// Shared instance bound to PMCXI.PmcxiStatic and created when TM4A's static fields
        /// initialize. It and any TM4A built with the parameterless constructor therefore use one
        /// lock and one pair of buffers.
        /// </summary>
        internal static readonly TM4A Tm4aStatic = new TM4A(PMCXI.PmcxiStatic);

        /// <summary>
        /// Decoded reply of the MasterShipControl overload that has an out parameter. The two flags
        /// come from single bytes at reply offsets 16 and 17, and PrevCmdStatus comes from the
        /// Int32 that starts at offset 18.
        /// </summary>
        public struct TM4AMasterShipStatus
        {
            public bool IsMaster { get; set; }
            public bool IsGatewayBlocked { get; set; }
            public int PrevCmdStatus { get; set; }
        }

        /// <summary>
        /// Binds this wrapper to the given transport, so its requests use that transport's lock and
        /// buffers rather than the static one.
        /// </summary>
        public TM4A(PMCXI pmcxi)
        {
            Pmcxi = pmcxi;
        }

        /// <summary>
        /// The parameterless form binds to PMCXI.PmcxiStatic, the same transport Tm4aStatic uses.
        /// </summary>
        [Obsolete("Do not use. Constructor for backwards compatibility only")]
        public TM4A()
        {
            Pmcxi = PMCXI.PmcxiStatic;
        }

        /// <summary>
        /// Delegates to the transport without taking PMCXILock here.
        /// </summary>
        internal String CurrIPAddress()
        {
            return Pmcxi.CurrIPAddress();
        }

        /// <summary>
        /// Sends mode as one Int32 at offset 8 of a 16-byte request and returns the Int32 status at
        /// reply offset 8. mode defaults to 0.
        /// </summary>
        public Int32 RebootPMC(Int32 mode = 0)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;

            // Holding PMCXILock from buffer allocation through the reply read keeps another caller
            // on the same PMCXI from swapping DataBuffer or rcvBuffer in the middle of a cycle.
            // Every request method below uses the same pattern, and returning from inside the lock
            // block still releases it.
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A02;
                IOSource = 0x00000008;
                rCode = 0x00000014;

                // IOSource 8 plus 8 gives a 16-byte buffer. Bytes 0–7 are not written here, mode
                // fills bytes 8–11, and bytes 12–15 stay zero.
                Pmcxi.DataBuffer = new byte[IOSource + 8];
                byte[] src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                // The fourth argument is false here and in most calls. Only GetMachineConstant,
                // GetUserCalibration, the mover-to-mover and grid compensation reads,
                // GetFCMachineConstant and GetTrace pass true.
                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    // A false return from the transport is reported as PMC_ER_ERROR_UNDEFINED
                    // instead of a controller status. The other methods use the same convention.
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Fills TM4ATMSStatus field by field from fixed reply offsets instead of marshalling the
        /// whole struct. The layout is Int32s at 16, 20 and 24, Singles at 28, 32, 36 and 40, and
        /// Int32s at 44, 48 and 52. The status at offset 8 is the return value.
        /// </summary>
        public Int32 GetSystemStatus(out TM4ATMSStatus tmsSta)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            Single[] source = new Single[1];
            // tmsSta is created before the lock, so the out parameter is assigned on the failure
            // path and Marshal.SizeOf has an instance to measure.
            tmsSta = new TM4ATMSStatus();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A05;
                IOSource = 4;
                // rCode is the marshalled size of TM4ATMSStatus plus the 16 reply bytes that come
                // before the data.
                rCode = (UInt32)Marshal.SizeOf(tmsSta) + 16;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    // BlockCopy into the one-element Int32 scratch array reinterprets the four raw
                    // bytes with no numeric conversion. The scratch array is reused for each
                    // integer field.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    tmsSta.ccSta = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    tmsSta.searchedMNum = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, temp, 0, 4);
                    tmsSta.errorCode = temp[0];

                    // Float fields go through the Single[] scratch so their bits are read as a
                    // float. Copying them into temp instead would give the integer that has the
                    // same bit pattern.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 28, source, 0, 4);
                    tmsSta.power = source[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 32, source, 0, 4);
                    tmsSta.maxCPUT = source[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 36, source, 0, 4);
                    tmsSta.maxPAT = source[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 40, source, 0, 4);
                    tmsSta.maxMT = source[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 44, temp, 0, 4);
                    tmsSta.PIOSta = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 48, temp, 0, 4);
                    tmsSta.ECATSta = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 52, temp, 0, 4);
                    tmsSta.xIDScanFlag = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uploads a raw machine-constant block. The layout is the fixed Int32 2 (mcsType) at
        /// offset 8, type at 12 and uc_mcs from 16. For example, a 100-byte uc_mcs gives eSize 108,
        /// a 116-byte DataBuffer and data in bytes 16–115. The reply carries only the status.
        /// </summary>
        public Int32 SetMachineConstant(Int32 type, Byte[] uc_mcs)
        {
            UInt32 eCode, eSize, rSize;
            Int32 ret;
            Int32 mcsType = 2;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            ret = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A06;
                // uc_mcs must not be null, since its length sets the request size. The extra 8
                // bytes cover the two leading Int32 fields.
                eSize = (UInt32)uc_mcs.Length + 8;
                rSize = 20;

                Pmcxi.DataBuffer = new Byte[eSize + 8];

                src_int = BitConverter.GetBytes(mcsType);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(type);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                // DataBuffer stays pinned from here until mcsPtr.Free after the reply. The copy
                // writes eSize − 8 bytes, which is exactly uc_mcs.Length.
                GCHandle mcsPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Buffer.BlockCopy(uc_mcs, 0, Pmcxi.DataBuffer, 16, (Int32)eSize - 8);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rSize, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                mcsPtr.Free();
            }

            return ret;
        }

        /// <summary>
        /// Reads a machine-constant block of the given type. rSize is arraySize, or 10034680 when
        /// arraySize is 0, plus 16. On success uc_mcs_ary receives exactly rSize − 16 bytes from
        /// reply offset 16. For example, arraySize 4096 gives rSize 4112 and a 4096-byte array. On
        /// failure the out array stays empty.
        /// </summary>
        public Int32 GetMachineConstant(Int32 type, out Byte[] uc_mcs_ary, UInt32 arraySize = 0)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rSize;
            Byte[] src_int;
            Int32[] tempInt = new Int32[1];
            uc_mcs_ary = new Byte[0]; // default retrun value

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A07;
                eSize = 8;
                // A nonzero arraySize replaces the default length. The 16 added bytes cover the
                // reply bytes that precede the data.
                rSize = (arraySize > 0 ? arraySize : 10034680) + 16;

                Pmcxi.DataBuffer = new Byte[eSize + 8];

                // type is the only argument, written at offset 8 of the 16-byte request.
                src_int = BitConverter.GetBytes(type);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rSize, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tempInt, 0, 4);
                    ret = tempInt[0];

                    // The array length comes from the requested size, not from a length reported
                    // in the reply.
                    uc_mcs_ary = new Byte[rSize -16];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, uc_mcs_ary, 0, (Int32)rSize-16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals uCalib directly into DataBuffer at offset 8. eSize is its marshalled size, so
        /// the request is the struct plus 8 leading bytes. The reply carries only the status.
        /// </summary>
        public Int32 SetUserCalibration(TM4AUserCalibInfo uCalib)
        {
            UInt32 eCode, eSize;
            Int32 ret;
            Int32[] temp = new Int32[1];

            ret = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A17;
                eSize = (UInt32)Marshal.SizeOf(uCalib);
                UInt32 rSize = 20;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                // Pinning is required before UnsafeAddrOfPinnedArrayElement. The address stays
                // valid until calibInfoPtr.Free, which runs after the send on both the success and
                // the failure branch.
                GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                // fDeleteOld is false because the target is a freshly zeroed managed buffer with
                // nothing to release.
                Marshal.StructureToPtr(uCalib, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rSize, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                calibInfoPtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte payload of zeros and marshals TM4AAllUserCalibInfo from reply offset 16.
        /// rCode is the struct's marshalled size plus 16.
        /// </summary>
        public Int32 GetUserCalibration(out TM4AAllUserCalibInfo uCalib)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            // On failure the caller receives this placeholder, with nTables 0 and 500 default
            // calibData entries.
            uCalib = new TM4AAllUserCalibInfo();
            uCalib.nTables = 0;
            uCalib.calibData = new TM4AXbotRefCalibInfo[500];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A18;
                IOSource = 8;
                rCode = (UInt32)Marshal.SizeOf(uCalib) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    // rcvBuffer is pinned only for the copy. PtrToStructure builds a new managed
                    // struct that replaces the placeholder.
                    GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    uCalib = (TM4AAllUserCalibInfo)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AAllUserCalibInfo)));

                    calibInfoPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uploads TM4AAllXbotCompData with the same marshal-at-offset-8 pattern as
        /// SetUserCalibration. eSize is the struct's marshalled size, and only the status is read
        /// back.
        /// </summary>
        public Int32 SetMoverToMoverCompensation(TM4AAllXbotCompData uCalib)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFE18;
                eSize = (UInt32)Marshal.SizeOf(uCalib);
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                // The pin keeps the address from UnsafeAddrOfPinnedArrayElement valid until after
                // the send. calibInfoPtr.Free runs on both the success and the failure path.
                GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(uCalib, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                calibInfoPtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Read counterpart of SetMoverToMoverCompensation. It sends 8 zero bytes and marshals
        /// TM4AAllXbotCompData from reply offset 16, with rCode set to the struct size plus 16. On
        /// failure uCalib is a default struct.
        /// </summary>
        public Int32 GetMoverToMoverCompensation(out TM4AAllXbotCompData uCalib)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            uCalib = new TM4AAllXbotCompData();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFE1A;
                IOSource = 8;
                rCode = (UInt32)(Marshal.SizeOf(uCalib) + 16);

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    // The struct is decoded only after a successful transport call, whatever
                    // status value the Int32 at offset 8 holds.
                    GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    uCalib = (TM4AAllXbotCompData)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AAllXbotCompData)));

                    calibInfoPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uploads a TM4AGridCompTable marshalled into DataBuffer at offset 8, using the same pin,
        /// marshal, send and free sequence as the other set-compensation methods. Only the status
        /// is returned.
        /// </summary>
        public Int32 SetGridCompensation(TM4AGridCompTable gridComp)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFE1F;
                eSize = (UInt32)Marshal.SizeOf(gridComp);
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(gridComp, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                calibInfoPtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Reads TM4AGridCompTable from reply offset 16 after sending 8 zero bytes. rCode is the
        /// struct size plus 16, and gridComp is a default table on failure.
        /// </summary>
        public Int32 GetGridCompensation(out TM4AGridCompTable gridComp)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            gridComp = new TM4AGridCompTable();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFE20;
                IOSource = 8;
                rCode = (UInt32)(Marshal.SizeOf(gridComp) + 16);

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle calibInfoPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    gridComp = (TM4AGridCompTable)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AGridCompTable)));

                    calibInfoPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same sizing and copy rules as GetMachineConstant, with a default length of
        /// 469248. The 4-byte payload carries no argument. For example, arraySize 1000 gives rSize
        /// 1016 and a 1000-byte fc_mcs_ary. On failure the out array is empty.
        /// </summary>
        public Int32 GetFCMachineConstant(out Byte[] fc_mcs_ary, UInt32 arraySize = 0)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rSize;
            Int32[] tempInt = new Int32[1];
            fc_mcs_ary = new Byte[0]; // default retrun value

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A15;
                eSize = 4;
                rSize = (arraySize > 0 ? arraySize : 469248) + 16;

                Pmcxi.DataBuffer = new Byte[eSize + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rSize, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tempInt, 0, 4);
                    ret = tempInt[0];

                    fc_mcs_ary = new Byte[rSize - 16];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, fc_mcs_ary, 0, (Int32)rSize - 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Request layout: xbotID at 8, mode at 12, type at 16, pathLoc as a Single at 20, and
        /// hPerfComp marshalled from 24. eSize is the struct size plus the 16 bytes of those four
        /// fields, so the DataBuffer of eSize + 8 ends exactly at the end of the struct.
        /// </summary>
        public Int32 WriteHighPerformanceCompensation(Int32 xbotID, Int32 mode, Int32 type, Single pathLoc, TM4AHPerfCompensation hPerfComp)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF15;
                eSize = (UInt32)Marshal.SizeOf(hPerfComp) + 16;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                Byte[] src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                src_int = BitConverter.GetBytes(type);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 16, src_int.Length);

                src_int = BitConverter.GetBytes(pathLoc);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 20, src_int.Length);

                // DataBuffer is pinned only after the scalar fields are copied. The pin covers the
                // struct marshal and the send, and it is released after the result is read.
                GCHandle hPerfCompPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
                Marshal.StructureToPtr(hPerfComp, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                hPerfCompPtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte zero payload and, after a successful transport call, marshals
        /// TM4AHPerfCompInfo from reply offset 16. rCode here is the fixed 0x14. hPerfCompInfo is a
        /// default struct on failure.
        /// </summary>
        public Int32 ReadHighPerformanceCompInfo(out TM4AHPerfCompInfo hPerfCompInfo)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rCode;
            Int32[] temp = new Int32[1];

            hPerfCompInfo = new TM4AHPerfCompInfo();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF17;
                eSize = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle hPerfCompPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    hPerfCompInfo = (TM4AHPerfCompInfo)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AHPerfCompInfo)));

                    hPerfCompPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and tabID at 12 in a 16-byte payload, so bytes 16–23 of the 24-byte
        /// buffer stay zero. Only the status is returned.
        /// </summary>
        public Int32 DeleteHighPerformanceCompensation(Int32 xbotID, Int32 tabID)
        {
            Int32 ret = 0;
            UInt32 eCode, eSize, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF16;
                eSize = 16;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                Byte[] src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(tabID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends mode at offset 8 in a 4-byte payload, which makes a 12-byte buffer, and returns
        /// the status.
        /// </summary>
        public Int32 InitializeTMS(Int32 mode)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A08;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a 4-byte payload of zeros with no argument and returns the status.
        /// </summary>
        public Int32 TerminateTMS()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A0A;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends ctrl at 8 and mode at 12 and returns only the status. The overload below sends the
        /// same request and also decodes the reply flags.
        /// </summary>
        public Int32 MasterShipControl(Int32 ctrl, Int32 mode)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A0B;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);
                src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Same request as the two-argument MasterShipControl, with ctrl defaulting to 2 and mode
        /// to 0. On success it also fills mastershipStat from reply bytes 16, 17 and 18–21. Both
        /// flags are set to false up front, so they stay false when the transport call fails.
        /// GatewayControl relies on this overload to check mastership.
        /// </summary>
        public Int32 MasterShipControl(out TM4A.TM4AMasterShipStatus mastershipStat, Int32 ctrl = 2, Int32 mode = 0)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            mastershipStat = new TM4A.TM4AMasterShipStatus();
            mastershipStat.IsMaster = false;
            mastershipStat.IsGatewayBlocked = false;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A0B;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);
                src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                    // Each flag is a single byte, and any nonzero value counts as true. Because
                    // the flags take bytes 16 and 17, PrevCmdStatus starts at the unaligned offset
                    // 18, which BitConverter reads without trouble.
                    mastershipStat.IsMaster = Pmcxi.rcvBuffer[16] == 0 ? false : true;
                    mastershipStat.IsGatewayBlocked = Pmcxi.rcvBuffer[17] == 0 ? false : true;
                    mastershipStat.PrevCmdStatus = BitConverter.ToInt32(Pmcxi.rcvBuffer, 18);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns one version word, read as a UInt32 from reply offset 16. The status goes through
        /// the same UInt32 scratch and is cast back to Int32, which keeps its bit pattern, so a
        /// negative status survives the cast.
        /// </summary>
        public Int32 GetPMCVerNumber(out UInt32 ver)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            UInt32[] temp = new UInt32[1];
            ver = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A0C;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    ver = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Two-version form. It delegates to Pmcxi.GetPMCVerNumber and takes no lock in this class.
        /// </summary>
        public int GetPMCVerNumber(out UInt32 tmsVer, out UInt32 pmVer)
        {
            return Pmcxi.GetPMCVerNumber(out tmsVer, out pmVer);
        }

        /// <summary>
        /// Reads cpuTemp as a Single at reply offset 16 and four Singles, 16 bytes, from offset 24
        /// directly into cpuUsage. cpuUsage is always a 4-element array, and it stays zeros on
        /// failure.
        /// </summary>
        public Int32 GetPMCDynInfo(out Single cpuTemp, out Single[] cpuUsage)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            UInt32[] tempUI = new UInt32[1];
            Single[] tempS = new Single[1];
            cpuTemp = 0;
            cpuUsage = new Single[4];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A13;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tempUI, 0, 4);
                    ret = (Int32)tempUI[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, tempS, 0, 4);
                    cpuTemp = tempS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, cpuUsage, 0, 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotNum at 8, then up to 250 RID values from offset 12 and the matching AID values
        /// from offset 1012, four bytes per entry. For example, entry 249 lands at 1008–1011 and
        /// 2008–2011, which are the last bytes of the 2012-byte buffer.
        /// </summary>
        public Int32 ConfigAbsoluteID(Int32 xbotNum, Int32[] RID, Int32[] AID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32 effectiveXbot = 0;
            Byte[] src_int;
            UInt32[] temp = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A0E;
                IOSource = 2004;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(xbotNum);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                // At most 250 pairs are copied even when xbotNum is larger, but the xbotNum
                // written at offset 8 is the caller's unclamped value.
                if (xbotNum > 250) effectiveXbot = 250;
                else effectiveXbot = xbotNum;

                // RID and AID must each hold at least min(xbotNum, 250) entries, or BitConverter
                // indexing throws IndexOutOfRangeException.
                for (var i = 0; i < effectiveXbot; i++)
                {
                    src_int = BitConverter.GetBytes(RID[i]);
                    Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12 + (4 * i), src_int.Length);

                    src_int = BitConverter.GetBytes(AID[i]);
                    Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 1012 + (4 * i), src_int.Length);

                }
                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the mover count from reply offset 16 and that many Int32 IDs from offset 20 into a
        /// 250-slot R2AID. The out values are assigned inside the lock before the send, so they are
        /// zero and an all-zero array on failure.
        /// </summary>
        public Int32 GetAbsoluteID(out Int32 xbotNum, out Int32[] R2AID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            Byte[] src_int;
            UInt32[] temp = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                xbotNum = 0;
                R2AID = new Int32[250];
                eCode = 0x00000A0F;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    xbotNum = (Int32)temp[0];
                    // A count above 250 would overrun R2AID. The method therefore returns the
                    // status with xbotNum still set to the reported count and R2AID left all
                    // zeros.
                    if (xbotNum > 250) return ret;

                    for (var i = 0; i < xbotNum; i++)
                    {
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 20 + (i * 4), temp, 0, 4);
                        R2AID[i] = (Int32)temp[0];

                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and ori at 12 and returns the status.
        /// </summary>
        public Int32 SetXbotOrientation(Int32 xbotID, Int32 ori)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            UInt32[] temp = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A10;
                IOSource = 8;
                rCode = 0x14;
                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(ori);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flwID at 8 and reads four Singles from reply offsets 16, 20, 24 and 28, in the
        /// order power, cpuTemp, paTemp, mtTemp. All four stay 0 on failure.
        /// </summary>
        public Int32 GetFlywayTemp(Int32 flwID, out Single power, out Single cpuTemp, out Single paTemp, out Single mtTemp)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            UInt32[] temp = new UInt32[1];
            Single[] tempS = new Single[1];
            power = 0;
            cpuTemp = 0;
            paTemp = 0;
            mtTemp = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A16;
                IOSource = 4;
                rCode = 0x20;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(flwID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, tempS, 0, 4);
                    power = tempS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, tempS, 0, 4);
                    cpuTemp = tempS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, tempS, 0, 4);
                    paTemp = tempS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 28, tempS, 0, 4);
                    mtTemp = tempS[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Defines a rectangular zone from two corner points. The packed zone word goes at 8, bytes
        /// 12–15 stay zero, xbl, ybl, xtr and ytr are doubles at 16, 24, 32 and 40, and a double at
        /// 48 fills the 56-byte buffer. The three DefineZone variants share one request code and
        /// differ only in the trailing doubles.
        /// </summary>
        public Int32 DefineZone(Int32 zID, Double xbl, Double ybl, Double xtr, Double ytr, Int32 zlimit = 0)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A20;
                IOSource = 48;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                // zID and zlimit are packed into one Int32, with zID in the low 16 bits and zlimit
                // times 65536 above them. For example, zID 5 and zlimit 1 give 65541. zID must
                // stay below 65536 for the two fields to stay apart.
                src_int = BitConverter.GetBytes(zID + zlimit * 65536);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(xbl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 16, src_int.Length);

                src_int = BitConverter.GetBytes(ybl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 24, src_int.Length);

                src_int = BitConverter.GetBytes(xtr);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 32, src_int.Length);

                src_int = BitConverter.GetBytes(ytr);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 40, src_int.Length);

                // The slot at offset 48 that DefineZoneZLimited fills with hlimit always gets 1.0
                // here.
                src_int = BitConverter.GetBytes(1.0);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 48, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same layout as DefineZone, but the caller's hlimit replaces the fixed 1.0 at offset 48,
        /// and zlimit defaults to 1. For example, zID 2 with the default zlimit sends 65538.
        /// </summary>
        public Int32 DefineZoneZLimited(Int32 zID, Double xbl, Double ybl, Double xtr, Double ytr, Double hlimit, Int32 zlimit = 1)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A20;
                IOSource = 48;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID + zlimit * 65536);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(xbl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 16, src_int.Length);

                src_int = BitConverter.GetBytes(ybl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 24, src_int.Length);

                src_int = BitConverter.GetBytes(xtr);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 32, src_int.Length);

                src_int = BitConverter.GetBytes(ytr);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 40, src_int.Length);

                src_int = BitConverter.GetBytes(hlimit);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 48, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Extends the zone request to a 56-byte payload, which makes a 64-byte buffer. hMax goes
        /// at 48 and hMin at 56 after the same packed word and corner doubles. zlimit has no
        /// default here and is packed above zID as in the other variants.
        /// </summary>
        public Int32 DefineZoneZLimited(Int32 zID, Double xbl, Double ybl, Double xtr, Double ytr, Double hMax, Double hMin, Int32 zlimit)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A20;
                IOSource = 56;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(zID + zlimit * 65536), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xbl), 0, Pmcxi.DataBuffer, 16, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(ybl), 0, Pmcxi.DataBuffer, 24, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(xtr), 0, Pmcxi.DataBuffer, 32, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(ytr), 0, Pmcxi.DataBuffer, 40, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(hMax), 0, Pmcxi.DataBuffer, 48, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(hMin), 0, Pmcxi.DataBuffer, 56, 8);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Request layout: six Int32s at 8–31 (zoneID, activate, xbotType, xbotID, orientation,
        /// flags), then x, y and z as doubles at 32, 40 and 48. flags is written before the doubles
        /// even though it comes after y in the parameter list. The 48-byte payload ends exactly at
        /// the end of z.
        /// </summary>
        public Int32 FastActivation(Int32 zoneID, Int32 activate, Int32 xbotType, Int32 xbotID, Int32 orientation, Double x, Double y, Int32 flags, Double z)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF147;
                IOSource = 48;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(activate), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xbotType), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 20, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(orientation), 0, Pmcxi.DataBuffer, 24, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(flags), 0, Pmcxi.DataBuffer, 28, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(x), 0, Pmcxi.DataBuffer, 32, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(y), 0, Pmcxi.DataBuffer, 40, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(z), 0, Pmcxi.DataBuffer, 48, 8);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zoneID at 8 and reads state, xbotID and failReason as Int32s at reply offsets 16,
        /// 20 and 24. All three are zeroed up front, so they stay 0 on failure.
        /// </summary>
        public Int32 GetFastActivationStatus(Int32 zoneID, out Int32 state, out Int32 xbotID, out Int32 failReason)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            state = 0; xbotID = 0; failReason = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF148;
                IOSource = 8;
                rCode = 0x1C;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    state = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 20);
                    failReason = BitConverter.ToInt32(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8 and level at 12 and returns only the status. ZoneFenceControl,
        /// ZoneCollisionControl and SectorControl use the same two-integer layout with other
        /// request codes.
        /// </summary>
        public Int32 ZoneControl(Int32 zID, Int32 level)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A21;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(level);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8 and level at 12, the same layout as ZoneControl, under its own request
        /// code.
        /// </summary>
        public Int32 ZoneFenceControl(Int32 zID, Int32 level)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A22;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(level);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8, the Singles vFactor and aFactor at 12 and 16, and mode at 20 in a
        /// 24-byte payload. mode defaults to 0.
        /// </summary>
        public Int32 OverrideZone(Int32 zID, Single vFactor, Single aFactor, Int32 mode = 0)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A24;
                IOSource = 24;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(vFactor);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                src_int = BitConverter.GetBytes(aFactor);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 16, src_int.Length);

                src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 20, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends 0 at 8, zID at 12, the clamped count at 20, then three 32-slot arrays: mType at
        /// 24, posX at 152 and posY at 280. Each array region is 128 bytes, so posY ends exactly at
        /// the 408-byte buffer end. RemoveXbotsFromZone sends the same code with 1 at offset 8.
        /// </summary>
        public Int32 AddXbotsToZone(Int32 zID, Int32 xNum, Int32[] mType, Single[] posX, Single[] posY)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret, i;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A26;
                IOSource = 400;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(0);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                Int32 effectiveXbot = 0;
                // At most 32 movers fit in each array region. Larger counts are clamped, and the
                // clamped value is the count sent.
                if (xNum > 32) effectiveXbot = 32;
                else effectiveXbot = xNum;

                src_int = BitConverter.GetBytes(effectiveXbot);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 20, src_int.Length);

                // Buffer.BlockCopy copies raw bytes, so mType, posX and posY must each hold at
                // least effectiveXbot entries. The Singles are sent as their float bits.
                Buffer.BlockCopy(mType, 0, Pmcxi.DataBuffer, 24, effectiveXbot * 4);
                Buffer.BlockCopy(posX, 0, Pmcxi.DataBuffer, (128 + 24), effectiveXbot * 4);
                Buffer.BlockCopy(posY, 0, Pmcxi.DataBuffer, (256 + 24), effectiveXbot * 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8 and level at 12 and returns the status, the same shape as ZoneControl.
        /// </summary>
        public Int32 ZoneCollisionControl(Int32 zID, Int32 level)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A27;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(level);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends the same request code and 400-byte payload as AddXbotsToZone, with 1 instead of 0
        /// at offset 8 and zID at 12. The rest of the payload stays zero.
        /// </summary>
        public Int32 RemoveXbotsFromZone(Int32 zID)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A26;
                IOSource = 400;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(1);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8, then the fixed values 0 at 12 and 1 at 16, in a 16-byte payload, and
        /// returns the status.
        /// </summary>
        public Int32 RemoveAccidentXbot(Int32 xbotID)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF10B;
                IOSource = 16;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);
                src_int = BitConverter.GetBytes(0);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                src_int = BitConverter.GetBytes(1);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 16, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8 and marshals TM4AZoneStatus from reply offset 16. rCode is its size plus
        /// 16. The overload below uses a different request code and the larger TM4AZoneStatusEx
        /// layout.
        /// </summary>
        public Int32 GetZoneStatus(Int32 zID, out TM4AZoneStatus zStatus)
        {
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];
            Int32 ret;
            Byte[] src_int;

            zStatus = new TM4AZoneStatus();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A23;
                IOSource = 8;
                rCode = (UInt32)Marshal.SizeOf(zStatus) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    // The pin lasts only for PtrToStructure. The copy becomes a managed struct, so
                    // nothing points into rcvBuffer after Free.
                    GCHandle zStatusPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    zStatus = (TM4AZoneStatus)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AZoneStatus)));
                    zStatusPtr.Free();

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Extended zone status. It has the same zID argument and offset-16 marshal as the
        /// TM4AZoneStatus overload, with its own request code and rCode based on TM4AZoneStatusEx.
        /// </summary>
        public Int32 GetZoneStatus(Int32 zID, out TM4AZoneStatusEx zStatus)
        {
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];
            Int32 ret;
            Byte[] src_int;

            zStatus = new TM4AZoneStatusEx();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF104;
                IOSource = 8;
                rCode = (UInt32)Marshal.SizeOf(zStatus) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    GCHandle zStatusPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    zStatus = (TM4AZoneStatusEx)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AZoneStatusEx)));
                    zStatusPtr.Free();

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zID at 8 and reads the zone corners as doubles from reply offsets 16, 24, 32 and
        /// 40, in the order xbl, ybl, xtr, ytr. All four stay 0 on failure.
        /// </summary>
        public Int32 GetZoneInfo(Int32 zID, out Double xbl, out Double ybl, out Double xtr, out Double ytr)
        {
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Double[] tempD = new Double[1];
            Int32 ret;
            Byte[] src_int;

            xbl = 0;
            ybl = 0;
            xtr = 0;
            ytr = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF103;
                IOSource = 8;
                rCode = 0x30;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(zID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, tempD, 0, 8);
                    xbl = tempD[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, tempD, 0, 8);
                    ybl = tempD[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 32, tempD, 0, 8);
                    xtr = tempD[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 40, tempD, 0, 8);
                    ytr = tempD[0];

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends sectorID at 8 and level at 12 and returns the status.
        /// </summary>
        public Int32 SectorControl(Int32 sectorID, Int32 level)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A33;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(sectorID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(level);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends sectorID at 8 in an 8-byte payload and returns the status.
        /// </summary>
        public Int32 SectorRecover(Int32 sectorID)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A34;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(sectorID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends sectorID at 8 and marshals TM4ASectorStatus from reply offset 16, with rCode set
        /// to its size plus 16. sStatus is a default struct on failure.
        /// </summary>
        public Int32 GetSectorStatus(Int32 sectorID, out TM4ASectorStatus sStatus)
        {
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];
            Int32 ret;
            Byte[] src_int;

            sStatus = new TM4ASectorStatus();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A35;
                IOSource = 8;
                rCode = (UInt32)Marshal.SizeOf(sStatus) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(sectorID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    GCHandle sectorStatusPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    sStatus = (TM4ASectorStatus)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4ASectorStatus)));
                    sectorStatusPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends bdID at 8 and returns the Int32 at reply offset 16 as status. status stays 0 on
        /// failure.
        /// </summary>
        public Int32 GetPMCBorderStatus(Int32 bdID, out Int32 status)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            status = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A2B;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(bdID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    status = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a count at reply offset 16, then two parallel Int32 arrays: border IDs from offset
        /// 24 and mover IDs from offset 1024. The 1024 offset equals 24 + 250 × 4, so the first
        /// array's region holds up to 250 entries. For example, nXbot 3 copies 12 bytes from each
        /// region.
        /// </summary>
        public Int32 GetNewXbotFromBorder(out Int32 nXbot, out Int32[] bdID, out Int32[] xbotID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            nXbot = 0;

            bdID = new Int32[1];
            xbotID = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A2C;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    nXbot = temp[0];
                    // A count outside 1–250 returns the status with nXbot as reported, and both
                    // arrays are left as their one-element placeholders.
                    if ((nXbot <= 0) || (nXbot > 250)) return ret;

                    bdID = new Int32[nXbot];
                    xbotID = new Int32[nXbot];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, bdID, 0, nXbot * 4);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 1024, xbotID, 0, nXbot * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends borderID at 8 and ctrl at 12. rCode is 0 here, and only the status at offset 8 is
        /// read.
        /// </summary>
        public Int32 BorderControl(Int32 borderID, Int32 ctrl)
        {
            Int32 ret = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0x00000A2D;
                UInt32 IOSource = 8;
                UInt32 rCode = 0;
                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(borderID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(ctrl), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and returns the label from reply offset 16. xbotLabel stays 0 on
        /// failure.
        /// </summary>
        public Int32 GetXbotLabel(Int32 xbotID, out Int32 xbotLabel)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            xbotLabel = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A2E;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    xbotLabel = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and xbotLabel at 12 and returns the status. GetXbotIDFromLabel
        /// performs the reverse lookup.
        /// </summary>
        public Int32 SetXbotLabel(Int32 xbotID, Int32 xbotLabel)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A2F;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                src_int = BitConverter.GetBytes(xbotLabel);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotLabel at 8 and reads the matching mover ID from reply offset 16. xbotID stays
        /// 0 on failure.
        /// </summary>
        public Int32 GetXbotIDFromLabel(Int32 xbotLabel, out Int32 xbotID)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            xbotID = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A30;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(xbotLabel);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    xbotID = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flwID at 8 and returns the status.
        /// </summary>
        public Int32 RecoverAccidentFlyway(Int32 flwID)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A64;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(flwID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a flyway count at reply offset 16 and that many Int32 IDs from offset 24.
        /// </summary>
        public Int32 GetAllAccidentFlyways(out Int32 nFlw, out Int32[] flwID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            nFlw = 0;
            flwID = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A65;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    nFlw = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    // Counts outside 1–200 return the status with nFlw as reported and flwID left
                    // as its one-element placeholder.
                    if ((nFlw <= 0) || (nFlw > 200)) return ret;

                    flwID = new Int32[nFlw];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, flwID, 0, nFlw * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends option at 8, default 0, and returns the status. GetFlwHdwDiagResults reads the
        /// outcome.
        /// </summary>
        public Int32 StartFlwHardwareDiag(Int32 option = 0)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3B;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                byte[] src_int = BitConverter.GetBytes(option);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends an 8-byte zero payload and returns the status. GetFlwLinkDiagResults reads the
        /// outcome.
        /// </summary>
        public Int32 StartFlwLinkDiag()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3A;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads four Int32s from reply offsets 16, 20, 24 and 28. The value at 20 becomes
        /// hasErrors, which is true only when it is greater than zero, so negative values read as
        /// false. All outputs are zeroed or set to false before the send.
        /// </summary>
        public Int32 GetFlwLinkDiagResults(out int status, out bool hasErrors, out int failedFlwID, out int failedFlwDir)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];
            status = 0;
            hasErrors = false;
            failedFlwID = 0;
            failedFlwDir = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3D;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    status = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    hasErrors = temp[0] > 0 ? true : false;

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, temp, 0, 4);
                    failedFlwID = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 28, temp, 0, 4);
                    failedFlwDir = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads status at 16 and flwCount at 20, then per-flyway Int32 entries starting at offset
        /// 28. The Int32 at 24 is read into numflws before the loop. flwDiagInfo is always 200
        /// entries long, and the slots past the copied ones stay zero.
        /// </summary>
        public Int32 GetFlwHdwDiagResults(out Int32 status, out Int32 flwCount, out Int32[] flwDiagInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            Single[] tempS = new Single[1];
            status = 0;
            flwCount = 0;
            flwDiagInfo = new Int32[200];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3C;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    status = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    flwCount = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, temp, 0, 4);
                    var numflws = temp[0];

                    // The copy count is flwCount capped at 200, so the loop cannot overrun
                    // flwDiagInfo. A zero or negative flwCount copies nothing. Entry i comes from
                    // offset 28 + 4i, so entry 2 is read from 36.
                    for (int i = 0; i < Math.Min(flwCount, 200); i++)
                    {
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 28 + (i * 4), temp, 0, 4);
                        flwDiagInfo[i] = temp[0];
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals TM4AAllMoverPosEx from reply offset 16 after a 4-byte zero request. It uses a
        /// different request code from the TM4AAllMoverPos overload below and sends no mode.
        /// </summary>
        public Int32 GetAllMoversPos(out TM4AAllMoverPosEx AllMPos)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            Double[] tempD = new Double[1];
            Single[] tempS = new Single[1];

            AllMPos = new TM4AAllMoverPosEx();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1D;
                IOSource = 4;
                rCode = 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle allMPosPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    AllMPos = (TM4AAllMoverPosEx)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AAllMoverPosEx)));

                    allMPosPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends mode at offset 8, default 0, and marshals TM4AAllMoverPos from reply offset 16.
        /// AllMPos is a default struct on failure.
        /// </summary>
        public Int32 GetAllMoversPos(out TM4AAllMoverPos AllMPos, Int32 mode = 0)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            Double[] tempD = new Double[1];
            Single[] tempS = new Single[1];

            AllMPos = new TM4AAllMoverPos();
            
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1E;
                IOSource = 8;
                rCode = 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Byte[] src_int = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle allMPosPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    AllMPos = (TM4AAllMoverPos)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AAllMoverPos)));

                    allMPosPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends mID at 8 in a 4-byte payload and reads the mover status word from reply offset 16.
        /// xsSta stays 0 on failure.
        /// </summary>
        public Int32 GetMoverStatus(Int32 mID, out Int32 xsSta)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            xsSta = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF10E;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                src_int = BitConverter.GetBytes(mID);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    xsSta = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends ctrl at 8, default 0, and returns the status.
        /// </summary>
        public Int32 SetPMC2Service(Int32 ctrl = 0)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A09;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends two zero Int32s at offsets 8 and 12 and marshals TM4ATimeStruct from reply offset
        /// 16. time is a default struct on failure.
        /// </summary>
        public Int32 GetPMCTime(out TM4ATimeStruct time)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            time = new TM4ATimeStruct();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A48;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                src_int = BitConverter.GetBytes(0);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);
                src_int = BitConverter.GetBytes(0);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 12, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle timePtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);

                    time = (TM4ATimeStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4ATimeStruct)));
                    timePtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals time into DataBuffer at offset 8, with IOSource equal to the struct's
        /// marshalled size, and returns the status. The pin is held across the send and released on
        /// both paths.
        /// </summary>
        public Int32 SetPMCTime(TM4ATimeStruct time)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A49;
                IOSource = (UInt32)Marshal.SizeOf(time);
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                GCHandle timePtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(time, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                timePtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Reads two UInt32 words with the upper word first: upperLW from offset 16 and lowLW from
        /// offset 20. This is the reverse of the out-parameter order. Both stay 0 on failure.
        /// </summary>
        public Int32 GetPMCSerialNo(out UInt32 lowLW, out UInt32 upperLW)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            UInt32[] temp = new UInt32[1];
            lowLW = 0;
            upperLW = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1B;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    upperLW = temp[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    lowLW = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same upper-then-lower reply layout as GetPMCSerialNo, with flwID sent at offset 8 to
        /// choose the flyway.
        /// </summary>
        public Int32 GetFlywaySerialNo(Int32 flwID, out UInt32 lowLW, out UInt32 upperLW)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            UInt32[] temp = new UInt32[1];
            lowLW = 0;
            upperLW = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1C;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(flwID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    upperLW = temp[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    lowLW = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Sends tile_id at 8 and returns the status.
        /// </summary>
        public Int32 RebootFlyway(Int32 tile_id)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF12F;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(tile_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies three 200-entry UInt32 tables that sit back to back, 800 bytes each: FwverNum
        /// from offset 16, DataverNum from 816 and serialNum from 1616. No count is read, so all
        /// 200 entries of each array are filled on success and all stay zero on failure.
        /// </summary>
        public Int32 GetFlwVersion(out UInt32[] FwverNum, out UInt32[] DataverNum, out UInt32[] serialNum)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            FwverNum = new UInt32[200];
            DataverNum = new UInt32[200];
            serialNum = new UInt32[200];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF120;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, FwverNum, 0, 200 * 4);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 816, DataverNum, 0, 200 * 4);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 1616, serialNum, 0, 200 * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a flyway count at reply offset 16, clamps it to 200, then marshals one
        /// TM4AFlywayConfig per flyway from offset 24 with a 48-byte stride. For example, flyway 2
        /// comes from offset 120. Slots past FlwNum keep default values.
        /// </summary>
        public Int32 GetFlwConfig(out Int32 FlwNum, out TM4AFlywayConfig[] FlwConfig)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            FlwNum = 0;

            FlwConfig = new TM4AFlywayConfig[200];


            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1F;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    FlwNum = temp[0];
                    if (FlwNum > 200)
                        FlwNum = 200;

                    // rCvBuffer stays pinned for the whole loop, so each
                    // UnsafeAddrOfPinnedArrayElement address is valid while its record is
                    // marshalled.
                    GCHandle flwConfigPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    for (int i = 0; i < FlwNum; i++)
                    {
                        Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 24 + (48 * i));
                        FlwConfig[i] = (TM4AFlywayConfig)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AFlywayConfig)));
                    }

                    flwConfigPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flwID at 8 and reads the error code as a UInt32 from reply offset 16. errCode
        /// stays 0 on failure.
        /// </summary>
        public Int32 GetFlwErrCode(Int32 flwID, out UInt32 errCode)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            UInt32[] temp = new UInt32[1];
            errCode = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A1A;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(flwID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = (Int32)temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    errCode = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies two 200-entry Int32 tables of 800 bytes each: TCStaData from offset 16 and stbSta
        /// from 816. Both arrays always have 200 entries and are zero on failure.
        /// </summary>
        public Int32 GetTCStatusData(out Int32[] TCStaData, out Int32[] stbSta)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];


            TCStaData = new Int32[200];
            stbSta = new Int32[200];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF121;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, TCStaData, 0, 200 * 4);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 816, stbSta, 0, 200 * 4);

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flwID at 8 in a 4-byte payload and reads the flyway origin as doubles at reply
        /// offsets 16 and 24. Both out values are assigned on each branch, and they are set to 0 on
        /// failure.
        /// </summary>
        public Int32 GetFlywayOrigin(Int32 flwID,out Double flwXPos,out Double flwYPos)
        {
            Int32 ret = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0x00000A5E;
                UInt32 IOSource = 0x04;
                UInt32 rCode = 0x20;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(flwID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    flwXPos = BitConverter.ToDouble(Pmcxi.rcvBuffer, 16);
                    flwYPos = BitConverter.ToDouble(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    flwXPos = 0; flwYPos = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte zero payload and returns the status. ResetStoredScanXIDs sends an
        /// identical request.
        /// </summary>
        public Int32 ResetXbotIDs()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3E;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends zoneID at 8, default 0, and returns the status. GetXIDAutoScanStatus polls the
        /// result.
        /// </summary>
        public Int32 StartXIDAutoScan(Int32 zoneID = 0)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3F;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the scan status from reply offset 16. On failure scanStatus is set to −1, which
        /// distinguishes it from any value the method leaves on success.
        /// </summary>
        public Int32 GetXIDAutoScanStatus(out Int32 scanStatus)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A4C;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    scanStatus = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    scanStatus = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and reads the new stationID at reply offset 16 and the station
        /// rectangle as doubles at 24, 32, 40 and 48. On failure all outputs are set to 0.
        /// </summary>
        public Int32 CreateXIDScanStation(Int32 xbotID, out Int32 stationID, out Double xbl, out Double ybl, out Double xtr, out Double ytr)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A40;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    stationID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    xbl = BitConverter.ToDouble(Pmcxi.rcvBuffer, 24);
                    ybl = BitConverter.ToDouble(Pmcxi.rcvBuffer, 32);
                    xtr = BitConverter.ToDouble(Pmcxi.rcvBuffer, 40);
                    ytr = BitConverter.ToDouble(Pmcxi.rcvBuffer, 48);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    xbl = 0;
                    ybl = 0;
                    xtr = 0;
                    ytr = 0;
                    stationID = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends stationID at 8 and ctrl at 12 in a 12-byte payload and returns the status.
        /// </summary>
        public Int32 ControlXIDScanStation(Int32 stationID, Int32 ctrl)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A41;
                IOSource = 12;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(ctrl), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends stationID at 8 and reads numXbots, stationState and moverType from reply offsets
        /// 16, 20 and 24. All three are set to 0 on failure.
        /// </summary>
        public Int32 GetXIDStationStatus(Int32 stationID, out Int32 numXbots, out Int32 stationState, out Int32 moverType)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A42;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    numXbots = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    stationState = BitConverter.ToInt32(Pmcxi.rcvBuffer, 20);
                    moverType = BitConverter.ToInt32(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    numXbots = 0;
                    stationState = 0;
                    moverType = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and ori at 12, and reads the target point as doubles at reply offsets
        /// 16 and 24. Both are set to 0 on failure.
        /// </summary>
        public Int32 GetXIDScanLoc(Int32 xbotID, Int32 ori, out Double xTarget, out Double yTarget)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A43;
                IOSource = 12;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(ori), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    xTarget = BitConverter.ToDouble(Pmcxi.rcvBuffer, 16);
                    yTarget = BitConverter.ToDouble(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    xTarget = 0;
                    yTarget = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends the same xbotID and ori pair as GetXIDScanLoc under a different request code and
        /// returns only the status.
        /// </summary>
        public Int32 ScanXIDManual(Int32 xbotID, Int32 ori)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A44;
                IOSource = 12;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(ori), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uploads up to 250 mover key entries and returns, for each submitted entry, whether the
        /// controller reports it as existing. The request is a TM4ASetXIDFromKeyInput marshalled at
        /// offset 8. The reply is a TM4ASetXIDFromKeyResult at offset 16, and isExisting is trimmed
        /// to the submitted count. On failure isExisting is an empty array.
        /// </summary>
        public Int32 SetXIDFromKey(TM4AXIDInfoSingle[] xidConfig, out Boolean[] isExisting)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            isExisting = new Boolean[0];
            TM4ASetXIDFromKeyResult resultXIDFromKey = new TM4ASetXIDFromKeyResult();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A45;
                // Both sizes come from the marshalled layouts of the input and result structs, and
                // the reply size adds the 16 bytes that precede the data.
                IOSource = (uint)Marshal.SizeOf(typeof(TM4ASetXIDFromKeyInput));
                rCode = (uint)Marshal.SizeOf(typeof(TM4ASetXIDFromKeyResult)) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                GCHandle xidSet = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);

                TM4ASetXIDFromKeyInput xidInput = new TM4ASetXIDFromKeyInput();

                // numXbots records the caller's count before the array is padded, so the
                // controller and the Take below both see the real number of entries.
                xidInput.numXbots = (uint)xidConfig.Length;



                // Array.Resize gives the local parameter a 250-entry copy padded with default
                // entries and leaves the caller's array untouched. If more than 250 entries are
                // passed, the copy keeps only the first 250, while numXbots still holds the
                // original length.
                Array.Resize(ref xidConfig, 250);

                // The per-mover fields are split into four parallel 250-element arrays, as the
                // input struct lays them out.
                xidInput.rtID = xidConfig.Select(x => x.xbotID).ToArray();
                xidInput.rLow = xidConfig.Select(x => x.rLow).ToArray();
                xidInput.rHigh = xidConfig.Select(x => x.rHigh).ToArray();
                xidInput.orient = xidConfig.Select(x => x.orient).ToArray();

                Marshal.StructureToPtr(xidInput, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false, bCompressRequest: true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle rcvPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    resultXIDFromKey = (TM4ASetXIDFromKeyResult)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4ASetXIDFromKeyResult)));
                    rcvPtr.Free();

                    // Only the first numXbots flags are returned, and a flag counts as true only
                    // when its value is exactly 1.
                    isExisting = resultXIDFromKey.isExistingXbot.Take((int)xidInput.numXbots).Select(x => x == 1).ToArray();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

                // The DataBuffer pin from before StructureToPtr is held through the send and
                // released after either branch.
                xidSet.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at offset 8 using the same request code as GetAllXbotScanStatus, which
        /// sends 0 there. The answer is the single byte at reply offset 24, and any nonzero value
        /// means scanned. isScanned stays false on failure.
        /// </summary>
        public Int32 CheckIfXbotScanned(Int32 xbotID, out Boolean isScanned)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] tempB = new Byte[250];
            isScanned = false;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A46;
                IOSource = 12;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, tempB, 0, 1);
                    isScanned = tempB[0] != 0 ? true : false;
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends 0 as the mover ID and marshals TM4AGetAllMoverScanStatus from reply offset 16.
        /// Both returned arrays are cut to numXbots with Take. A scan entry counts as scanned when
        /// nonzero, and the ID list is copied as is. On failure both arrays are empty.
        /// </summary>
        public Int32 GetAllXbotScanStatus(out Boolean[] isScanned, out Int32[] xbotIDs)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Byte[] tempB = new Byte[250];
            Int16[] tempS = new Int16[250];
            isScanned = new Boolean[0];
            xbotIDs = new Int32[0];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A46;
                IOSource = 12;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle rcvPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    TM4AGetAllMoverScanStatus resultScanStatus = (TM4AGetAllMoverScanStatus)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AGetAllMoverScanStatus)));
                    rcvPtr.Free();

                    isScanned = resultScanStatus.scanStatus.Take((int)resultScanStatus.numXbots).Select(x => x != 0).ToArray();
                    xbotIDs = resultScanStatus.xbotIDs.Take((int)resultScanStatus.numXbots).Select(x => x).ToArray();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a zero mover ID and marshals TM4AGetAllMoverScanXIDStruct from reply offset 16,
        /// with rCode set to that size plus 16. numMovers is returned alongside full-length copies
        /// of the three arrays. Unlike GetAllXbotScanStatus, these arrays are not trimmed to the
        /// count.
        /// </summary>
        public Int32 GetAllScannedMoverXIDs(out Int32 numMovers, out Int32[] xbotIDs, out UInt32[] rfidHigh, out UInt32[] rfidLow)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            xbotIDs = new Int32[0];
            rfidHigh = new UInt32[0];
            rfidLow = new UInt32[0];

            numMovers = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A47;
                IOSource = 12;
                rCode = (uint)Marshal.SizeOf(typeof(TM4AGetAllMoverScanXIDStruct)) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle rcvPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    TM4AGetAllMoverScanXIDStruct resultScanXID = (TM4AGetAllMoverScanXIDStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AGetAllMoverScanXIDStruct)));
                    rcvPtr.Free();

                    numMovers = (int)resultScanXID.numXbots;
                    rfidLow = resultScanXID.rfidLow.ToArray();
                    rfidHigh = resultScanXID.rfidHigh.ToArray();
                    xbotIDs = resultScanXID.xbotIDs.ToArray();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends the same request code and 8-byte zero payload as ResetXbotIDs, so the two calls
        /// produce identical requests.
        /// </summary>
        public Int32 ResetStoredScanXIDs()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A3E;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte zero payload and returns the status.
        /// </summary>
        public Int32 RestoreXIDAfterError()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A4D;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 in a 4-byte payload and reads the target point as doubles at reply
        /// offsets 16 and 24. Both are set to 0 on failure.
        /// </summary>
        public Int32 GetMagnetIDScanLoc(Int32 xbotID, out Double xTarget, out Double yTarget)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A57;
                IOSource = 4;
                rCode = 0x20;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);


                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    xTarget = BitConverter.ToDouble(Pmcxi.rcvBuffer, 16);
                    yTarget = BitConverter.ToDouble(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    xTarget = 0;
                    yTarget = 0;
                }
            }
            return ret;

        }

        /// <summary>
        /// Sends xbotID at 8, with rCode fixed at 0x10, and returns the status.
        /// GetMagnetIDScanStatus and GetMagnetIDScanResult read the outcome.
        /// </summary>
        public Int32 ScanMagnetIDManual(Int32 xbotID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A56;
                IOSource = 4;
                rCode = 0x10;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the scan status from reply offset 16. It is set to −1 on failure.
        /// </summary>
        public Int32 GetMagnetIDScanStatus(out Int32 status)
        {
            Int32 ret = 0;

            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0x00000A59;
                UInt32 IOSource = 8;
                UInt32 rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    status = -1;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends xbotID at 8 and reads four reply fields: a detection flag at 16 that is true only
        /// when it equals 1, the low and high ID words at 20 and 24, and Ori at 28. Every output is
        /// assigned on both branches.
        /// </summary>
        public Int32 GetMagnetIDScanResult(Int32 xbotID, out Boolean MagnetIDDetected, out UInt32 MagnetIDLow, out UInt32 MagnetIDHigh, out Int32 Ori)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A58;
                IOSource = 4;
                rCode = 0x20;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);


                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    Int32 tmpMagnetIDDetected = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    MagnetIDDetected = tmpMagnetIDDetected == 1 ? true : false;

                    MagnetIDLow = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 20);
                    MagnetIDHigh = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 24);
                    Ori = BitConverter.ToInt32(Pmcxi.rcvBuffer, 28);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    MagnetIDDetected = false;
                    MagnetIDLow = 0; MagnetIDHigh = 0; Ori = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID, scanMode and scanStage at 8, 12 and 16. The reply alternates flags and
        /// values: a success flag at 16, xbotID at 20, an ID-match flag at 24, orient at 28, an
        /// orientation-match flag at 32, and rLow and rHigh at 36 and 40. Each flag is true only
        /// when it equals 1.
        /// </summary>
        public Int32 VerifyXbotID(Int32 xbotID, Int32 scanMode, Int32 scanStage, out Boolean scanSuccess, out Boolean IDMatched, out Boolean oriMatched, out TM4AXIDInfoSingle scanInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A5A;
                IOSource = 12;
                rCode = 0x20;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(scanMode), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(scanStage), 0, Pmcxi.DataBuffer, 16, 4);


                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    Int32 tmpVal = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    scanSuccess = tmpVal == 1 ? true : false;
                    // scanInfo is filled field by field on success. On failure it is replaced by a
                    // default struct.
                    scanInfo.xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 20);
                    tmpVal = BitConverter.ToInt32(Pmcxi.rcvBuffer, 24);
                    IDMatched = tmpVal == 1 ? true : false;
                    scanInfo.orient = BitConverter.ToInt32(Pmcxi.rcvBuffer, 28);
                    tmpVal = BitConverter.ToInt32(Pmcxi.rcvBuffer, 32);
                    oriMatched = tmpVal == 1 ? true : false;
                    scanInfo.rLow = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 36);
                    scanInfo.rHigh = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 40);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                    scanSuccess = false;
                    IDMatched = false;
                    oriMatched = false;
                    scanInfo = new TM4AXIDInfoSingle();
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals TraceParams into DataBuffer at offset 8, with IOSource equal to its size, and
        /// reads the allocated trace_id from reply offset 16. trace_id stays 0 on failure. The
        /// returned ID feeds GetTrace, ReadTraceState, StopTrace and DeallocateTrace.
        /// </summary>
        public Int32 DefineTrace(TMXITraceParams TraceParams, out Int32 trace_id)
        {
            Int32 ret = 0, eSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            trace_id = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF110;
                IOSource = (uint)Marshal.SizeOf(TraceParams);
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                GCHandle dPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(TraceParams, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    trace_id = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
                dPtr.Free();
            }
            return ret;
        }


        /// <summary>
        /// Sends trace_id at 8 and decodes the reply only when its status is PMC_ER_SUCCESS. It
        /// reads a double sample_period at 16, four Int32 counters at 24–39 and a TMXIDiagnData
        /// struct at 40, then up to 100000 doubles from offset 80.
        /// </summary>
        public Int32 GetTrace(Int32 trace_id, out TMXITraceData TraceData)
        {
            Int32 ret = 0, eSize;
            UInt32 eCode, IOSource, rCode;

            TraceData = new TMXITraceData();
            // The 100000-slot buffer is allocated before the call, so callers get an empty
            // zero-filled buffer when the request or the status fails.
            TraceData.trace_buf = new Double[100000];
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF116;
                IOSource = 4;
                // rCode is the marshalled size of TMXITraceData plus 16.
                rCode = (uint)Marshal.SizeOf(TraceData) + 16;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, true, bCompressRequest: true))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    if (ret == (Int32)(error_code.PMC_ER_SUCCESS))
                    {
                        TraceData.sample_period = BitConverter.ToDouble(Pmcxi.rcvBuffer, 16);
                        TraceData.trace_update_rate = BitConverter.ToInt32(Pmcxi.rcvBuffer, 24);
                        TraceData.start_trigger_index = BitConverter.ToInt32(Pmcxi.rcvBuffer, 28);
                        TraceData.stop_trigger_index = BitConverter.ToInt32(Pmcxi.rcvBuffer, 32);
                        TraceData.nbr_trace_values = BitConverter.ToInt32(Pmcxi.rcvBuffer, 36);

                        GCHandle tPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                        Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 40);
                        TraceData.trace_data = (TMXIDiagnData)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TMXIDiagnData)));
                        tPtr.Free();

                        // The reported count is capped at the buffer length, so the loop below
                        // cannot overrun trace_buf.
                        if (TraceData.nbr_trace_values > 100000)
                            TraceData.nbr_trace_values = 100000;

                        // Value i is read from offset 80 + 8i. For example, value 3 comes from
                        // bytes 104–111. Slots past nbr_trace_values stay zero.
                        for (Int32 i = 0; i < TraceData.nbr_trace_values; i++)
                        {
                            TraceData.trace_buf[i] = BitConverter.ToDouble(Pmcxi.rcvBuffer, 80 + i * 8);
                        }
                    }                    
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }

            }
            return ret;
        }

        /// <summary>
        /// Sends trace_id at 8 and returns the status. DeallocateTrace releases the trace
        /// separately.
        /// </summary>
        public Int32 StopTrace(Int32 trace_id)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF112;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends trace_id at 8 and returns the status.
        /// </summary>
        public Int32 DeallocateTrace(Int32 trace_id)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF113;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a 4-byte zero payload with no trace ID and returns the status.
        /// </summary>
        public Int32 StopAndDeallocateAllTraces()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF114;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends trace_id at 8 and the constant 4 at 12. isReady is true only when the Int32 at
        /// reply offset 16 is exactly 1, and it stays false on failure.
        /// </summary>
        public Int32 ReadTraceState(Int32 trace_id, out Boolean isReady)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            isReady = false;
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF117;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(4), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (BitConverter.ToInt32(Pmcxi.rcvBuffer, 16) == 1)
                    {
                        isReady = true;
                    }
                    else
                    {
                        isReady = false;
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends mover_id at 8 and returns the status.
        /// </summary>
        public Int32 GenerateSWTrigger(Int32 mover_id)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF111;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(mover_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a flyway count at reply offset 16 and that many Int32 counters from offset 24.
        /// Counts outside 1–200 reset nFlw to 0 and leave Cnt as its one-element placeholder.
        /// </summary>
        public Int32 GetInvalidFlwLinkCounter(out Int32 nFlw, out Int32[] Cnt)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            nFlw = 0;
            Cnt = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF13D;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    nFlw = temp[0];
                    if ((nFlw > 0) && (nFlw <= 200))
                    {
                        Cnt = new Int32[nFlw];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, Cnt, 0, (Int32)(nFlw * 4));
                    }
                    else
                    {
                        nFlw = 0;
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }


        /// <summary>
        /// Same request as the two-output overload. In addition, it copies one Int16 configuration
        /// state per flyway from offset 824, which is 24 + 200 × 4, the end of the counter region.
        /// For example, nFlw 5 copies 20 counter bytes and 10 state bytes.
        /// </summary>
        public Int32 GetInvalidFlwLinkCounter(out Int32 nFlw, out Int32[] Cnt, out Int16[] cfgSta)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            nFlw = 0;
            Cnt = new Int32[1];
            cfgSta = new Int16[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF13D;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    nFlw = temp[0];
                    if ((nFlw > 0) && (nFlw <= 200))
                    {
                        Cnt = new Int32[nFlw];
                        cfgSta = new Int16[nFlw];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, Cnt, 0, (Int32)(nFlw * 4));
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 824, cfgSta, 0, (Int32)(nFlw * 2));
                    }
                    else
                    {
                        nFlw = 0;
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a flyway count at 16 and four UInt16 counters per flyway from offset 24.
        /// Buffer.BlockCopy fills the 2-D array in row-major order, so bytes 24–31 become
        /// Cnt[0,0..3] and the next eight bytes become Cnt[1,0..3]. For example, 3 flyways copy 24
        /// bytes. Counts outside 1–200 reset nFlw to 0.
        /// </summary>
        public Int32 GetPMNetErrCounter(out Int32 nFlw, out UInt16[,] Cnt)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            nFlw = 0;
            Cnt = new UInt16[1, 4];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF144;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    nFlw = temp[0];
                    if (nFlw > 0 && nFlw <= 200)
                    {
                        Cnt = new UInt16[nFlw, 4];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, Cnt, 0, (Int32)(nFlw * 4 * 2));
                    }
                    else
                    {
                        nFlw = 0;
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte zero payload and returns the status.
        /// </summary>
        public Int32 ResetInvalidFlwLinkCounter()
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF13E;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals TM4AFBUSConfig from reply offset 16, but only when the status is 0. A nonzero
        /// status is returned right away with fbSetting left as a default struct. The overload
        /// below uses the same request code with the TM4AFBUSConfigV113 layout.
        /// </summary>
        public Int32 GetFieldBusSetting(out TM4AFBUSConfig fbSetting)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            fbSetting = new TM4AFBUSConfig();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF13F;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                    if (ret != 0) return ret;
                    GCHandle fbSettingPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    fbSetting = (TM4AFBUSConfig)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AFBUSConfig)));

                    fbSettingPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same request and the same early return on a nonzero status as the TM4AFBUSConfig
        /// overload, but the reply is decoded as TM4AFBUSConfigV113.
        /// </summary>
        public Int32 GetFieldBusSetting(out TM4AFBUSConfigV113 fbSetting)
        {
            Int32 ret = 0;
            UInt32 eCode = 0xF13F;
            UInt32 IOSource = 8;
            UInt32 rCode = 0x18;
            Int32[] temp = new Int32[1];
            fbSetting = new TM4AFBUSConfigV113();

            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                    if (ret != 0) return ret;

                    GCHandle fbSettingPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    fbSetting = (TM4AFBUSConfigV113)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AFBUSConfigV113)));

                    fbSettingPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads two Int32s from reply offsets 16 and 20. The TM4APmcLicInfo overload, which uses
        /// the same request code, stores those two words as mFlw4R and mMover4R.
        /// </summary>
        public Int32 GetLicenseInfo(out Int32 maxFlw, out Int32 maxMover)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            maxFlw = 0;
            maxMover = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF00;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    maxFlw = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    maxMover = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the full license reply: four Int32s at 16–31, twelve UInt16 DNA words at 32–55,
        /// then UInt32 words for sn, fw, the four license words, the expiry and licRcd at 56
        /// through 84. The license words are cast to Int32 without changing their bits. DNA is
        /// pre-sized to 12 entries so the copy has a target.
        /// </summary>
        public Int32 GetLicenseInfo(out TM4APmcLicInfo licInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];
            UInt32[] tempU = new UInt32[1];

            licInfo = new TM4APmcLicInfo();
            licInfo.DNA = new UInt16[12];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF00;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tempU, 0, 4);
                    ret = (Int32)tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    licInfo.mFlw4R = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    licInfo.mMover4R = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, temp, 0, 4);
                    licInfo.mFlw4S = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 28, temp, 0, 4);
                    licInfo.mMover4S = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 32, licInfo.DNA, 0, 12 * 2);

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 56, tempU, 0, 4);
                    licInfo.sn = tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 60, tempU, 0, 4);
                    licInfo.fw = tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 64, tempU, 0, 4);
                    licInfo.licWord0 = (Int32)tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 68, tempU, 0, 4);
                    licInfo.licWord1 = (Int32)tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 72, tempU, 0, 4);
                    licInfo.licWord2 = (Int32)tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 76, tempU, 0, 4);
                    licInfo.licWord3 = (Int32)tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 80, tempU, 0, 4);
                    licInfo.licExpDate = tempU[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 84, tempU, 0, 4);
                    licInfo.licRcd = tempU[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies exactly 16 bytes from IPAddr to offset 8, which is four Int32 elements, so IPAddr
        /// must hold at least four elements. Returns the status.
        /// </summary>
        public Int32 SetPMCIPAddr(Int32[] IPAddr)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF01;
                IOSource = 16;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(IPAddr, 0, Pmcxi.DataBuffer, 8, 16);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends three 16-byte blocks of four Int32s each: IPAddr at 8, NetMask at 24 and Gateway
        /// at 40. The 48-byte payload fills the buffer exactly, and each array must hold at least
        /// four elements.
        /// </summary>
        public Int32 ConfigPMCIP(Int32[] IPAddr, Int32[] NetMask, Int32[] Gateway)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0A;
                IOSource = 48;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(IPAddr, 0, Pmcxi.DataBuffer, 8, 16);
                Buffer.BlockCopy(NetMask, 0, Pmcxi.DataBuffer, 24, 16);
                Buffer.BlockCopy(Gateway, 0, Pmcxi.DataBuffer, 40, 16);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the three four-Int32 blocks from reply offsets 16, 32 and 48, the reverse of
        /// ConfigPMCIP's layout. The arrays are pre-sized to 4, so they stay zeros on failure.
        /// </summary>
        public Int32 ReadPMCIPInfo(out Int32[] IPAddr, out Int32[] NetMask, out Int32[] Gateway)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Int32[] temp = new Int32[1];

            IPAddr = new Int32[4];
            NetMask = new Int32[4];
            Gateway = new Int32[4];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0B;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, IPAddr, 0, 16);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 32, NetMask, 0, 16);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 48, Gateway, 0, 16);

                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }


        /// <summary>
        /// Sends dSize at offset 8, leaves bytes 12–15 zero and copies the license bytes from
        /// offset 16. IOSource is 8 + dSize, so the buffer ends right after the file. licFile must
        /// hold at least dSize bytes.
        /// </summary>
        public Int32 UpdateLicenseFile(Int32 dSize, Byte[] licFile)
        {
            Int32 ret;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF04;
                IOSource = (UInt32)(8 + dSize);
                rCode = 0x18;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(dSize), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(licFile, 0, Pmcxi.DataBuffer, 16, dSize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends isBlock as 1 or 0 at offset 8 and returns the status. When requirePMTMastership is
        /// true, the MasterShipControl overload with ctrl 2 runs first under its own lock. A
        /// nonzero status from that call is returned unchanged. A success that does not report
        /// IsMaster returns PMC_ER_ERROR_NO_AUTHORITY, and no gateway request is sent in either
        /// case.
        /// </summary>
        public Int32 GatewayControl(bool isBlock, bool requirePMTMastership = false)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            if (requirePMTMastership == true)
            {
                // try to seize master if current mode is slave
                TM4AMasterShipStatus msStat;
                Int32 outRet = MasterShipControl(out msStat, 2);

                if (outRet == 0)
                {
                    // if not master, return immediately
                    if (!msStat.IsMaster)
                    {
                        return (int)(error_code.PMC_ER_ERROR_NO_AUTHORITY);
                    }
                }
                else
                {
                    // return failure immediately
                    return outRet;
                }                
            }

            // The mastership check and this request take PMCXILock separately, one after the
            // other.
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF05;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToInt32(isBlock)), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false, bCompressRequest: true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Fetches error-log text, or warning text when GetWarningInfo is true, under two different
        /// request codes. The reply holds an entry count at offset 12, then one length byte per
        /// entry, then the strings back to back. Each nonempty entry gets CRLF appended, and
        /// zero-length entries stay null.
        /// </summary>
        public Int32 GetErrLogInfo(out String[] ErrLogInfo, bool GetWarningInfo = false)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            ErrLogInfo = new String[100];
            lock (Pmcxi.PMCXILock)
            {
                if (GetWarningInfo == false)
                {
                    eCode = 0xFF02;
                }
                else
                {
                    eCode = 0xFF06;
                }
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false, bCompressRequest: true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    // The count sits at offset 12, not 16. It is set to 0 when it is negative or
                    // larger than the number of bytes after offset 16.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 12, temp, 0, 4);
                    if (temp[0] < 0 || temp[0] > Pmcxi.rcvBuffer.Length - 16) temp[0] = 0;
                    ErrLogInfo = new String[temp[0]];

                    byte[] errsize = new byte[1];
                    int errStrSize = 0;
                    int totalSize = 0;
                    // The length bytes sit at 16 + i and the strings start at 16 + count, with
                    // totalSize as the running offset. For example, count 2 with lengths 5 and 3
                    // puts the first string at 18–22 and the second at 23–25.
                    for (int i = 0; i < temp[0]; i++)
                    {
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 16 + i, errsize, 0, 1);
                        errStrSize = (int)errsize[0];
                        // Parsing stops at the first string that would run past rcvBuffer, and the
                        // entries after it stay null.
                        if (16 + temp[0] + totalSize + errStrSize > Pmcxi.rcvBuffer.Length) break;

                        byte[] err = new byte[errStrSize];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 16 + temp[0] + totalSize, err, 0, errStrSize);

                        if (errStrSize != 0)
                        {
                            ErrLogInfo[i] = Encoding.ASCII.GetString(err) + "\r\n";
                        }

                        totalSize += errStrSize;                        
                    }
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends level at 8 and returns the status.
        /// </summary>
        public Int32 DeleteErrLogInfo(int level)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF03;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(level), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flywayCount at 8 and rescanFlyways at 12 and returns the status.
        /// </summary>
        public Int32 ActivateTm4aAm4aParameters(Int32 flywayCount, Int32 rescanFlyways)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF07;
                IOSource = 8;
                UInt32 rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(flywayCount), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(rescanFlyways), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;

        }

        /// <summary>
        /// Reads a length word at reply offset 16 and returns one byte fewer than it states, copied
        /// from offset 24. For example, a reported 11 yields 10 bytes. A zero length, or one that
        /// would run past rcvBuffer, returns the status with DesInfo still a one-byte placeholder.
        /// </summary>
        public Int32 ReadUCMCSDes(out Byte[] DesInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            UInt32 temSize = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            DesInfo = new Byte[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF08;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temS, 0, 4);
                    if (temS[0] == 0 || temS[0] - 1 > Pmcxi.rcvBuffer.Length - 24) return ret;
                    temSize = temS[0] - 1;
                    DesInfo = new Byte[temSize];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, DesInfo, 0, (Int32)temSize);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;

        }
        /// <summary>
        /// Same length rule and layout as ReadUCMCSDes under its own request code: the length at
        /// 16, data from 24, one byte fewer than the stated length.
        /// </summary>
        public Int32 ReadFCMCSDes(out Byte[] DesInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            UInt32 temSize = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            DesInfo = new Byte[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF09;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temS, 0, 4);
                    if (temS[0] == 0 || temS[0] - 1 > Pmcxi.rcvBuffer.Length - 24) return ret;
                    temSize = temS[0] - 1;
                    DesInfo = new Byte[temSize];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, DesInfo, 0, (Int32)temSize);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;

        }
        /// <summary>
        /// Uploads fsize bytes padded up to a multiple of 8. The padded size goes at 8, the padding
        /// count at 12 and the data at 16. For example, fsize 13 gives a padded size of 16, padding
        /// 3, IOSource 24 and a 32-byte buffer whose bytes 29–31 stay zero. GetPMCConfigXML reads
        /// the same size and padding pair back.
        /// </summary>
        public Int32 SetPMCConfigXML(Int32 fsize, Byte[] data)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0C;
                // Math.Ceiling on fsize / 8.0 rounds up to whole 8-byte blocks before the
                // multiply. An fsize already divisible by 8 gets no padding.
                size = (UInt32)Math.Ceiling(fsize / 8.0) * 8;
                IOSource = 8 + size;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 8, sizeof(Int32));

                // After this line, size holds the padding count rather than the padded length.
                size = size - (UInt32)fsize;
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 12, sizeof(Int32));
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, fsize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, sizeof(Int32));
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Same padded upload as the two-argument overload, which also marshals
        /// TM4ASetPMCConfigXMLStruct from reply offset 16 and converts each "\n" in errMsg to
        /// Environment.NewLine. errInfo is a default struct on failure.
        /// </summary>
        public Int32 SetPMCConfigXML(Int32 fsize, Byte[] data, out TM4ASetPMCConfigXMLStruct errInfo)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            errInfo = new TM4ASetPMCConfigXMLStruct();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0C;
                size = (UInt32)Math.Ceiling(fsize / 8.0) * 8;
                IOSource = 8 + size;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 8, sizeof(Int32));

                size = size - (UInt32)fsize;
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 12, sizeof(Int32));
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, fsize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, sizeof(Int32));
                    ret = temp[0];

                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    errInfo = (TM4ASetPMCConfigXMLStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4ASetPMCConfigXMLStruct)));
                    errInfo.errMsg = errInfo.errMsg.Replace("\n", System.Environment.NewLine);

                    dPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }                                
            }
            return ret;
        }
        /// <summary>
        /// Reads a total size at reply offset 16 and a padding count at 20, and returns total −
        /// padding bytes from offset 24. For example, total 16 with padding 3 gives 13 bytes. It
        /// returns early, with data still a one-byte placeholder, when padding exceeds the total or
        /// when the data would run past rcvBuffer.
        /// </summary>
        public Int32 GetPMCConfigXML(out Byte[] data)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];
            data = new Byte[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0D;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, sizeof(Int32));
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temS, 0, sizeof(UInt32));
                    size = temS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temS, 0, sizeof(UInt32));
                    if (temS[0] > size || size - temS[0] > Pmcxi.rcvBuffer.Length - 24) return ret;
                    size = size - temS[0];

                    data = new Byte[size];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, data, 0, (Int32)size);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }


        /// <summary>
        /// Uploads data with the same 8-byte padding scheme as SetPMCConfigXML and, when the status
        /// is 0, marshals TM4AWiringInfoStruct from offset 16. Its wiringInfo array is copied into
        /// the 200×4 result in row-major order, 3200 bytes. A nonzero status returns right away
        /// with the result all zeros.
        /// </summary>
        public Int32 GetWiringInformation(Byte[] data, Int32 fsize, out Int32[,] wiringInfo)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];

            wiringInfo = new Int32[200, 4];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF1A;
                size = (UInt32)Math.Ceiling(fsize / 8.0) * 8;
                IOSource = 8 + size;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 8, 4);

                size = size - (UInt32)fsize;
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, fsize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                    if (ret != 0) return ret;

                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    var wiringData = (TM4AWiringInfoStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AWiringInfoStruct)));
                    dPtr.Free();

                    Buffer.BlockCopy(wiringData.wiringInfo, 0, wiringInfo, 0, 200 * 4 * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same padded request as the matrix overload, but this one returns the whole
        /// TM4AWiringInfoStruct and converts "\n" in errMsg to Environment.NewLine. It decodes the
        /// struct whatever the status value is.
        /// </summary>
        public Int32 GetWiringInformation(Byte[] data, Int32 fsize, out TM4AWiringInfoStruct wiringInfo)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];

            wiringInfo = new TM4AWiringInfoStruct();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF1A;
                size = (UInt32)Math.Ceiling(fsize / 8.0) * 8;
                IOSource = 8 + size;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 8, 4);

                size = size - (UInt32)fsize;
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, fsize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    wiringInfo = (TM4AWiringInfoStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AWiringInfoStruct)));
                    wiringInfo.errMsg = wiringInfo.errMsg.Replace("\n", System.Environment.NewLine);
                    dPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends flwID at 8 and cw from offset 16. The struct goes through a temporary unmanaged
        /// block instead of a pinned DataBuffer. IOSource is 8 + the struct size, and rCode is 0.
        /// </summary>
        public Int32 SetCtrlWord(Int32 flwID,TM4AFlwCtrlWordStruct cw)
        {
            Int32 ret;
            UInt32 eCode = 0xFF1F;
            UInt32 IOSource = 0;
            UInt32 rCode = 0;
            Int32[] temp = new Int32[1];
            TM4AFlwCtrlWordStruct cwset;
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF1F;
                Int32 structSize = Marshal.SizeOf(cw);
                IOSource = (UInt32)(8 + structSize);
                rCode = 0;
                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(flwID), 0, Pmcxi.DataBuffer, 8, 4);
                IntPtr ptr = IntPtr.Zero;
                // The finally block frees the unmanaged block even if marshalling throws. If
                // AllocHGlobal itself throws, ptr is still IntPtr.Zero and FreeHGlobal does
                // nothing.
                try
                {
                    ptr = Marshal.AllocHGlobal(structSize);
                    Marshal.StructureToPtr(cw, ptr, true);
                    Marshal.Copy(ptr, Pmcxi.DataBuffer, 16, structSize);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends flwID at 8 with rCode 0 and marshals TM4AFlwCtrlWordStruct from reply offset 16
        /// only when the status is 0. A nonzero status is returned with cw as a default struct.
        /// </summary>
        public Int32 GetCtrlWord(Int32 flwID,out TM4AFlwCtrlWordStruct cw)
        {
            Int32 ret;
            UInt32 eSize;
            UInt32 eCode = 0xFF1E;
            UInt32 IOSource = 0;
            UInt32 rCode = 0;
            Int32[] temp = new Int32[1];
            cw = new TM4AFlwCtrlWordStruct();
            lock (Pmcxi.PMCXILock)
            {
                eSize = 4;
                IOSource = eSize;
                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(flwID), 0, Pmcxi.DataBuffer, 8, 4);
                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (ret != 0) return ret;
                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    cw = (TM4AFlwCtrlWordStruct)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AFlwCtrlWordStruct)));
                    dPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends method as an Int32 at offset 8 of an 8-byte payload. The reply is status plus
        /// error text: the text runs from offset 16 to the first zero byte within 3000 bytes, is
        /// decoded as UTF-8 and has its "\n" converted to Environment.NewLine.
        /// </summary>
        public Int32 SetHDMICommPath(CLUSTERSEARCHMETHOD method, out String errMsgBuf)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            errMsgBuf = String.Empty;
            const int MAX_ERRSTR_LENGTH = 3000;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF1C;
                IOSource = sizeof(Int32) * 2;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes((Int32)method), 0, Pmcxi.DataBuffer, 8, sizeof(Int32));

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, sizeof(Int32));
                    ret = temp[0];

                    // Array.IndexOf returns −1 when no zero byte appears in the 3000 bytes
                    // searched, which makes nbrData negative. The decode then takes the full 3000
                    // bytes.
                    Int32 nbrData = Array.IndexOf(Pmcxi.rcvBuffer, (Byte)0, (Int32)(8 + 8), MAX_ERRSTR_LENGTH)
                        - (8 + 8);
                    errMsgBuf = Encoding.UTF8.GetString(Pmcxi.rcvBuffer, 8 + 8, nbrData < 0 ? MAX_ERRSTR_LENGTH : nbrData);
                    errMsgBuf = errMsgBuf.Replace("\n", System.Environment.NewLine);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads a status, a record count at offset 16, error text from offset 24 (up to the first
        /// zero byte within 3000 bytes) and TM4AHDMIConnParams records from offset 3024, one per
        /// count. For example, record 0 is at 3024 and record 1 at 3024 + the struct size.
        /// </summary>
        public Int32 GetHDMICommPath(out TM4AHDMIConnParams[] config, out String errMsgBuf)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            errMsgBuf = String.Empty;
            config = new TM4AHDMIConnParams[200];
            const int MAX_ERRSTR_LENGTH = 3000;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF1D;
                IOSource = sizeof(Int32) * 2;
                rCode = 0x14;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, sizeof(Int32));
                    ret = temp[0];

                    Int32 nbrData = Array.IndexOf(Pmcxi.rcvBuffer, (Byte)0, (Int32)(8 + 16), MAX_ERRSTR_LENGTH)
                        - (8 + 16);
                    errMsgBuf = Encoding.UTF8.GetString(Pmcxi.rcvBuffer, 8 + 16, nbrData < 0 ? MAX_ERRSTR_LENGTH : nbrData);
                    errMsgBuf = errMsgBuf.Replace("\n", System.Environment.NewLine);

                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Int32 tmp = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);                    
                    // An out-of-range count, negative or above 200, is replaced by 200 rather than
                    // 0, so 200 records are always read in that case.
                    if( tmp < 0 || tmp > 200)
                    {
                        tmp = 200;
                    }
                    config = new TM4AHDMIConnParams[tmp];
                    Int32 size = Marshal.SizeOf(typeof(TM4AHDMIConnParams));

                    for(Int32 i = 0; i < tmp;i++)
                    {
                        Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, (Int32)(1024 + 2000 + i * size));
                        config[i] = (TM4AHDMIConnParams)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AHDMIConnParams)));
                    }
                    dPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Stores G-code under gcodeID using the padded layout: 0 at 8, gcodeID at 12, padded size
        /// at 16, padding count at 20 and data from 24. For example, fsize 10 gives a padded size
        /// of 16, padding 6, IOSource 32 and a 40-byte buffer. DeleteGCode uses the same request
        /// code with 1 at offset 8.
        /// </summary>
        public Int32 SaveGCode(Int32 gcodeID, Int32 fsize, Byte[] data)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            Int32 sizeGroupID = 0;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF12;
                size = (UInt32)Math.Ceiling(fsize / 8.0) * 8;
                IOSource = 16 + size;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(sizeGroupID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(gcodeID), 0, Pmcxi.DataBuffer, 12, 4);

                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 16, 4);

                size = size - (UInt32)fsize;
                Buffer.BlockCopy(BitConverter.GetBytes(size), 0, Pmcxi.DataBuffer, 20, 4);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 24, fsize);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends 1 at offset 8 and gcodeID at 12 with the same request code SaveGCode uses, which
        /// sends 0 at offset 8. No data follows.
        /// </summary>
        public Int32 DeleteGCode(Int32 gcodeID)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            Int32 sizeGroupID = 1;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF12;
                IOSource = 8;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(sizeGroupID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(gcodeID), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends gcodeID at 8 and reads the G-code back with the same total-minus-padding rule as
        /// GetPMCConfigXML: total at 16, padding at 20, data from 24. For example, total 16 with
        /// padding 6 returns the 10 stored bytes.
        /// </summary>
        public Int32 ReadGCode(Int32 gcodeID, out Byte[] data)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            UInt32 size = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];
            data = new Byte[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF13;
                IOSource = 8;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(gcodeID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temS, 0, 4);
                    size = temS[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temS, 0, 4);
                    if (temS[0] > size || size - temS[0] > Pmcxi.rcvBuffer.Length - 24) return ret;
                    size = size - temS[0];

                    data = new Byte[size];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, data, 0, (Int32)size);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads a count at reply offset 16 and that many Int32 IDs from offset 24. A count too
        /// large for rcvBuffer is reset to 0, and any count of 0 or below returns with gcodeID
        /// still a one-element placeholder.
        /// </summary>
        public Int32 GetGCodeInfo(out Int32 nGCode, out Int32[] gcodeID)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret = 0;
            Int32[] temp = new Int32[1];
            UInt32[] temS = new UInt32[1];

            nGCode = 0;
            gcodeID = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF14;
                IOSource = 8;
                rCode = 20;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temS, 0, 4);
                    nGCode = (Int32)temS[0];
                    if (nGCode > (Pmcxi.rcvBuffer.Length - 24) / 4) nGCode = 0;
                    if (nGCode <= 0) return ret;

                    gcodeID = new Int32[nGCode];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, gcodeID, 0, nGCode * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a TM4AEditTrajInfo holding the trajectory text, the axis mask, the interval and
        /// the mode, marshalled into DataBuffer at offset 8. rCode is 16, and only the status is
        /// returned.
        /// </summary>
        public Int32 SetTrajectory(Int32 trajID, Single interval, Boolean[] axisDef, string traj, Int32 mode = 0)
        {
            Int32 ret = 0;
            UInt32 eCode, IOSource, eSize, rCode;
            Int32[] temp = new Int32[1];
            UInt32 axisDefinition = 0;
            // Builds a bitmask with bit i set for each true entry. For example, {true, false,
            // true} gives 1 + 4 = 5.
            for (int i = 0; i < axisDef.Length; i++)
            {
                if(axisDef[i] == true)
                {
                    axisDefinition += (UInt32)((UInt32)1 << i);
                }
            }

            Byte[] tmpbuffer;

            // tSize is the character count of traj, and eSize is sent as 0.
            TM4AEditTrajInfo info = new TM4AEditTrajInfo
            {
                trajId = trajID,
                tSize = (UInt32)traj.Length,
                eSize = 0,
                interval = interval,
                mode = mode,
                aDef = axisDefinition
            };
            // data is a fixed 500000-char array. traj must not be longer, because CopyTo throws
            // when the destination lacks room. Unused trailing chars stay '\0'.
            info.data = new char[500000];
            traj.CopyTo(0, info.data, 0, traj.Count());
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF0E;

                IOSource = (uint)Marshal.SizeOf(info);
                eSize = IOSource;
                Pmcxi.DataBuffer = new Byte[eSize + 8];
                tmpbuffer = new Byte[eSize];
                Int32 size = Marshal.SizeOf(info);
                // The struct is marshalled into unmanaged memory, copied to tmpbuffer and then
                // into DataBuffer at offset 8. The unmanaged block is freed right after the copy.
                IntPtr ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(info, ptr, true);
                Marshal.Copy(ptr, tmpbuffer, 0, size);
                Marshal.FreeHGlobal(ptr);
                Buffer.BlockCopy(tmpbuffer, 0, Pmcxi.DataBuffer, 8, tmpbuffer.Length);

                rCode = 16;

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Marshals TM4ACmdLogInfo from reply offset 16 only when the status is PMC_ER_SUCCESS. Any
        /// other status is returned with cmdLog as a default struct.
        /// </summary>
        public Int32 ReadCommandLog(out TM4ACmdLogInfo cmdLog)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            cmdLog = new TM4ACmdLogInfo();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF140;
                IOSource = 8;
                rCode = 0x18;

                Pmcxi.DataBuffer = new Byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    if (ret != (Int32)error_code.PMC_ER_SUCCESS) return ret;

                    GCHandle cmdLogPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    cmdLog = (TM4ACmdLogInfo)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4ACmdLogInfo)));

                    cmdLogPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends 1 when TCPFbOn is true and 0 otherwise, at offset 8, and returns the status.
        /// </summary>
        public Int32 TcpFieldbusCommControl(Boolean TCPFbOn)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32 ctrl = 0;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF141;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                if (TCPFbOn) ctrl = 1;
                src_int = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends the enable flag at 8 and the rolling flag at 12, each as 1 or 0. isRolling
        /// defaults to false.
        /// </summary>
        public Int32 FBSnapshotControl(Boolean isEnable, Boolean isRolling = false)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32 ctrl = 0;
            Byte[] src_int;
            Int32[] temp = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF142;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                if (isEnable) ctrl = 1;                
                src_int = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(src_int, 0, Pmcxi.DataBuffer, 8, src_int.Length);
                Int32 isRollingInt = isRolling ? 1 : 0;
                Buffer.BlockCopy(BitConverter.GetBytes(isRollingInt), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends an 8-byte zero payload and marshals TM4AFbRollingSnapshot from reply offset 16
        /// after any successful transport call, whatever the status. snapshot is a default struct
        /// on failure.
        /// </summary>
        public Int32 GetFBRollingSnapshot(out TM4AFbRollingSnapshot snapshot)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            snapshot = new TM4AFbRollingSnapshot();

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF20;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    GCHandle dPtr = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    snapshot = (TM4AFbRollingSnapshot)(Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TM4AFbRollingSnapshot)));
                    dPtr.Free();
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the enable flag at reply offset 16, where any nonzero value is true, and fileID at
        /// 20. fileID starts at 1 and is overwritten only on success, so a failed call reports 1.
        /// </summary>
        public Int32 GetFBSnapshotStatus(out Boolean isEnable,out Int32 fileID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32[] temp = new Int32[1];
            isEnable = false;
            fileID = 1;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF19;
                IOSource = 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, temp, 0, 4);
                    if (temp[0] == 0)
                        isEnable = false;
                    else
                        isEnable = true;

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, temp, 0, 4);
                    fileID= temp[0];
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }
        /// <summary>
        /// Sends exactly 400 bytes from Plc2Pmc at offset 8 and copies exactly 400 bytes back from
        /// reply offset 16 into Pmc2Plc. Plc2Pmc must hold at least 400 bytes. Pmc2Plc stays zeros
        /// on failure.
        /// </summary>
        public Int32 SendReceiveFbBytes(Byte[] Plc2Pmc,out Byte[] Pmc2Plc)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource = 0, rCode;
            Byte[] src_int;
            Int32[] temp = new Int32[1];
            Pmc2Plc = new Byte[400];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xFF18;
                IOSource = 400;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(Plc2Pmc, 0, Pmcxi.DataBuffer, 8, 400);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, temp, 0, 4);
                    ret = temp[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, Pmc2Plc, 0, 400);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends tile_id at 8 and returns the status. GetXIDReadingStatus and GetXIDResult read the
        /// outcome for the same tile.
        /// </summary>
        public Int32 ActivateXIDReading(Int32 tile_id)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF135;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(tile_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends tile_id at 8 and reads the reading status from reply offset 16. A status of −1 is
        /// returned at once with status still 0.
        /// </summary>
        public Int32 GetXIDReadingStatus(Int32 tile_id, out Int32 status)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            status = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF136;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(tile_id), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if(ret == -1)
                    {
                        return ret;
                    }
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends tile_id at 8 and the fixed tile index FLYWAY_TILE_2 at 12. It reads xIDSta, xIDLow
        /// and xIDHigh from reply offsets 16, 20 and 24. A status of −1 returns early with all
        /// three still 0.
        /// </summary>
        public Int32 GetXIDResult(Int32 tile_id, out Int32 xIDSta, out UInt32 xIDLow, out UInt32 xIDHigh)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            Int32 tileIndex = (Int32)TILE_INDEX.FLYWAY_TILE_2;
            xIDSta = 0; xIDLow = 0; xIDHigh = 0;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF137;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(tile_id), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(tileIndex), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (ret == -1)
                    {
                        return ret;
                    }
                    xIDSta = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    xIDLow = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 20);
                    xIDHigh = BitConverter.ToUInt32(Pmcxi.rcvBuffer, 24);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and returns the status.
        /// </summary>
        public Int32 ResetFatalErrCnt(int xbotID)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF106;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a mover count capped at 200 at offset 8 and that many IDs from offset 16, 4 bytes
        /// each. The capacity 8 + 800 plus the 8-byte prefix makes the buffer end at byte 816. The
        /// reply holds one Int16 per mover from offset 16. xbotID must hold at least the capped
        /// count.
        /// </summary>
        public Int32 ReadFatalErrCnt(int nXbot, int[] xbotID, out short[] errCnt)
        {
            Int32 ret = 0, eSize, rSize;

            int tmpNXbot, i;
            UInt32 eCode, IOSource, rCode;

            errCnt = new short[1];

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF107;
                IOSource = 8 + 200 * 4;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (nXbot > 200)
                {
                    tmpNXbot = 200;
                }
                else
                {
                    tmpNXbot = nXbot;
                }
                Buffer.BlockCopy(BitConverter.GetBytes(tmpNXbot), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(xbotID, 0, Pmcxi.DataBuffer, 16, 4 * tmpNXbot);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    // A status of −1 returns at once, leaving errCnt as its one-element
                    // placeholder.
                    if (ret == -1)
                    {
                        return ret;
                    }

                    errCnt = new short[tmpNXbot];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, errCnt, 0, tmpNXbot * 2);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8 and enable as 1 or 0 at 12 and returns the status.
        /// </summary>
        public Int32 CouplingCompensationControl(Int32 xbotID, Boolean enable)
        {
            UInt32 eCode, IOSource, rCode;
            Int32 ret;

            lock (Pmcxi.PMCXILock)
            {
                eCode = 0xF149;
                IOSource = 8;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(enable ? 1 : 0), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends xbotID at 8, the normal reference-target priority at 12, and zeros at 16 and 20.
        /// isCompensated is true only when the reply Int32 at 16 equals 1, and tableIdx comes from
        /// offset 20.
        /// </summary>
        public Int32 CheckMoverCompensation(Int32 xbotID, out Boolean isCompensated, out Int32 tableIdx)
        {
            Int32 ret = 0, eSize, rSize;
            UInt32 eCode, IOSource, rCode;
            isCompensated = false;
            tableIdx = 0;
            lock (Pmcxi.PMCXILock)
            {
                eCode = 0x00000A52;
                IOSource = 16;
                rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes((int)REF_TARGET_PRIORITY.REF_TARGET_PRIORITY_NORMAL), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, Pmcxi.DataBuffer, 20, 4);

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    isCompensated = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16) == 1 ? true : false;
                    tableIdx = BitConverter.ToInt32(Pmcxi.rcvBuffer, 20);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends an 8-byte zero payload and returns the status.
        /// </summary>
        public Int32 DeleteAllSnapshots()
        {
            Int32 ret = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0xFF1B;
                UInt32 IOSource = 8;
                UInt32 rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        #region DSA
        /// <summary>
        /// Sends tileID at 8 and marshals DSAInfo from offset 12. eSize adds 8 to the struct size,
        /// so the DataBuffer of eSize + 8 has room through offset 12 + the struct size. The pin is
        /// released after the send, and a false transport result becomes PMC_ER_ERROR_UNDEFINED.
        /// </summary>
        public Int32 StartDSA(int tileID, TM4ADSAInfo DSAInfo)
        {
            Int32 ret = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0xF138;
                uint eSize = (UInt32)Marshal.SizeOf(DSAInfo) + 8;
                UInt32 rCode = 0x14;

                Pmcxi.DataBuffer = new byte[eSize + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(tileID), 0, Pmcxi.DataBuffer, 8, 4);
                GCHandle DSAInfoPtr = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 12); // 4bytes align
                Marshal.StructureToPtr(DSAInfo, Pmcxi.DataBufPtr, false);

                ret = Pmcxi.SendAndReceivePMCCmd(eCode, eSize, rCode, false) ? BitConverter.ToInt32(Pmcxi.rcvBuffer, 8) : (int)error_code.PMC_ER_ERROR_UNDEFINED;

                DSAInfoPtr.Free();
            }
            return ret;
        }

        /// <summary>
        /// Reads the DSA status word from reply offset 16. A status of −1 is returned at once with
        /// status still 0.
        /// </summary>
        public Int32 GetDSAStatus(out Int32 status)
        {
            Int32 ret = 0, eSize, rSize;
            status = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0xF13A, IOSource = 8, rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (ret == -1) return ret;

                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies two 20000-entry Single tables of 80000 bytes each: Xw from reply offset 16 and Yw
        /// from offset 80016. A status of −1 returns early, and the arrays stay zero-filled in that
        /// case and on failure.
        /// </summary>
        public Int32 GetDSAResult(out Single[] Xw, out Single[] Yw)
        {
            Int32 ret = 0, eSize, rSize;
            Xw = new Single[20000];
            Yw = new Single[20000];

            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0xF13B, IOSource = 8, rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (ret == -1) return ret;

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, Xw, 0, 20000 * 4);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 80000 + 16, Yw, 0, 20000 * 4);
                }
                else
                {
                    ret = (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends tileID at 8 and returns the status, or PMC_ER_ERROR_UNDEFINED when the transport
        /// call fails.
        /// </summary>
        public Int32 StopDSA(int tileID)
        {
            Int32 ret = 0;
            lock (Pmcxi.PMCXILock)
            {
                UInt32 eCode = 0xF139, IOSource = 8, rCode = 0x14;

                Pmcxi.DataBuffer = new byte[IOSource + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(tileID), 0, Pmcxi.DataBuffer, 8, 4);

                ret = Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, rCode, false) ?
                    BitConverter.ToInt32(Pmcxi.rcvBuffer, 8) : (int)error_code.PMC_ER_ERROR_UNDEFINED;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Reads a count at reply offset 16 and that many Int32 error codes from offset 20. For
        /// example, a count of 3 copies bytes 20–31. A count that is negative or too large for
        /// rcvBuffer becomes 0, and the method still returns the status from offset 8. rCode is 0,
        /// and errCodes is empty on failure.
        /// </summary>
        public Int32 GetPMCErrorCode(out int[] errCodes)
        {
            errCodes = new int[0];
            lock (Pmcxi.PMCXILock)
            {                
                UInt32 eCode = 0x00000A0D;
                UInt32 IOSource = 8;
                Pmcxi.DataBuffer = new byte[IOSource + 8];

                if (Pmcxi.SendAndReceivePMCCmd(eCode, IOSource, 0, false))
                {
                    Int32 size = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    if (size < 0 || size > (Pmcxi.rcvBuffer.Length - 20) / sizeof(int)) size = 0;
                    errCodes = new int[size];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, errCodes, 0, size * sizeof(int));

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    return (int)error_code.PMC_ER_ERROR_UNDEFINED;
                }
            }
        }

        #region private Functions

        /// <summary>
        /// Reinterprets the first two UInt32 elements as a double, in array order, with no numeric
        /// conversion. src_int must hold at least two elements. This is the inverse of
        /// ConvertDoubleToUInt32.
        /// </summary>
        private Double ConvertUIntToDouble(UInt32[] src_int)
        {
            Byte[] bInt32 = new Byte[sizeof(Double)];
            Buffer.BlockCopy(src_int, 0, bInt32, 0, bInt32.Length);
            return BitConverter.ToDouble(bInt32, 0);            
        }
        /// <summary>
        /// Splits a double's eight bytes into two UInt32s in machine byte order. For example, on a
        /// little-endian machine 1.0 gives element 0 = 0 and element 1 = 0x3FF00000.
        /// ConvertUIntToDouble reverses it.
        /// </summary>
        private UInt32[] ConvertDoubleToUInt32(Double src_double)
        {
            UInt32[] dest_int = new UInt32[2];

            Byte[] dest_byte_double = new Byte[sizeof(Double)];
            dest_byte_double = BitConverter.GetBytes(src_double);
            Buffer.BlockCopy(dest_byte_double, 0, dest_int, 0, dest_byte_double.Length);

            return dest_int;
        }

        #endregion

    }
    #endregion
}
