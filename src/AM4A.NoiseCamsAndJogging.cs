/*
 * Packs motion commands into the shared controller data buffer and sends each one with a single
 * send-and-receive exchange: noise injection (with and without per-axis delay), cam
 * synchronisation between a slave and master axes, and jogging. Every method takes Pmcxi.PMCXILock
 * and then replaces Pmcxi.DataBuffer with a fresh zeroed array sized payload plus 8 bytes. It
 * writes fields from offset 8 onward and calls SendAndReceivePMCCmd with its own command code. It
 * then reads a 4-byte status at offset 8 of Pmcxi.rcvBuffer, or returns -1 when the exchange
 * reports failure. Because the buffers are shared, building, sending and reading the reply must
 * all stay inside the one lock.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    partial class AM4A
    {

        /// <summary>
        /// Sends the noise-injection command for one xbot with up to seven per-axis noise entries
        /// and returns the controller's status, or -1 if the exchange fails.
        /// </summary>
        public int InjectNoise2Xbot(int carID, int signal, int axisNum, AM4ANoiseParams[] NoiseParams, int mode = 0) 
        {
            int rtnInt = 0;
            // Command code that selects the plain noise layout; the delayed variant below uses a
            // different code and a wider per-axis record.
            const uint cmdCode = 0x0B29;
            uint sndBufferSize, rcvBufferSize;
            const int maxAxisNum = 7;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];
            int axisCounter = 0;

            // The lock covers allocation, packing, sending and reading rcvBuffer, so a concurrent
            // call cannot swap DataBuffer or overwrite the reply in between.
            lock (Pmcxi.PMCXILock) 
            {
                // Payload of 184 bytes: 16 header bytes (offsets 8–23) plus 7 records of 24 bytes.
                // Because the payload size is fixed, the message length is the same whatever
                // axisNum is.
                sndBufferSize = 8 * 23;
                rcvBufferSize = 20;
                // The first 8 bytes are not written here, so payload offsets start at 8; a new
                // array also means unused axis records go out as zeros.
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                // BitConverter uses the machine's byte order, so the wire layout follows the
                // host's endianness.
                Buffer = BitConverter.GetBytes(carID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(signal);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(mode);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                // The raw axisNum is sent, not the clamped count, so a value above 7 reaches the
                // controller even though only 7 records are packed.
                Buffer = BitConverter.GetBytes(axisNum);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // Clamping keeps records inside the buffer: the last allowed record, i = 6, starts
                // at 24 + 144 = 168 and ends at 192, exactly sndBufferSize + 8. A zero or negative
                // axisNum packs no records.
                if (axisNum > maxAxisNum) axisCounter = maxAxisNum;
                else axisCounter = axisNum;

                // NoiseParams must hold at least axisCounter entries; a shorter or null array
                // throws inside the lock, and the lock is released as the exception leaves.
                for (int i = 0; i < axisCounter; i++)
                {
                    // Offsets inside each 24-byte record assume every field serialises to 4 bytes
                    // (six fields × 4 = 24); a wider field type would spill into the next field.
                    Buffer = BitConverter.GetBytes(NoiseParams[i].axisID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24 + (i * 24), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].type);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 28 + (i * 24), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].amp);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32 + (i * 24), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].freq);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 36 + (i * 24), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].phase);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * 24), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].duration);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 44 + (i * 24), Buffer.Length);

                }

                // The status int is copied from reply offset 8. A transport failure maps to -1,
                // which callers cannot tell apart from a controller-returned -1.
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }

         /// <summary>
         /// Same as InjectNoise2Xbot but with a delay per axis, sent under its own command code
         /// with 32-byte records.
         /// </summary>
         public int InjectDelayNoise2Xbot(int carID, int signal, int axisNum, AM4ANoiseParams[] NoiseParams, int mode = 0) 
         {
            int rtnInt = 0;
            const uint cmdCode = 0x0B43;
            uint sndBufferSize, rcvBufferSize;
            const int maxAxisNum = 7;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];
            int axisCounter = 0;

            lock (Pmcxi.PMCXILock) 
            {
                // Payload of 240 bytes: 16 header bytes plus 7 records of 32. Record i = 6 starts
                // at 24 + 192 = 216, its delay sits at 240–243, and this fits in the 248-byte
                // array.
                sndBufferSize = 8 * 22 + 4 * 16;
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(carID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(signal);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(mode);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(axisNum);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // As in the plain variant, only the clamped count of records is packed, while the
                // unclamped axisNum is what was written at offset 20.
                if (axisNum > maxAxisNum) axisCounter = maxAxisNum;
                else axisCounter = axisNum;

                // Each record packs seven 4-byte fields (28 bytes) into a 32-byte stride, so the
                // last 4 bytes of every record stay zero.
                for (int i = 0; i < axisCounter; i++)
                {
                    Buffer = BitConverter.GetBytes(NoiseParams[i].axisID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24 + (i * 32), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].type);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 28 + (i * 32), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].amp);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32 + (i * 32), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].freq);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 36 + (i * 32), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].phase);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * 32), Buffer.Length);

                    Buffer = BitConverter.GetBytes(NoiseParams[i].duration);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 44 + (i * 32), Buffer.Length);

                    // The delay follows duration at record offset +24; this is the only field that
                    // differs from the plain noise layout.
                    Buffer = BitConverter.GetBytes(NoiseParams[i].delay);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 48 + (i * 32), Buffer.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }


         /*
         CamControl - Controls the as-time synchro motion between slaveX and masterX

         cmdLabel -- 
         bit0: 0 - start new, 1 - start appending
         wsID - workspace id
         slaveXID - slave Xbot id
         signal - Bit0, Waiting for sync-90 signal
         axisNum - n-axis synchornization
         ainfo - reference the structure CAMPARAMS

         @returns 0 - correct
                  <0 - error number

         */
        public int CamControl(int cmdLabel, int wsID, int slaveXID, int signal, int axisNum, AM4ACamParams[] ainfo) 
        {
            int rtnInt = 0;
            // Command code for cam control with the short 16-byte per-axis record; the
            // AM4ACamParamsEx overload uses another code and 48-byte records.
            const uint cmdCode = 0x0B12;
            uint sndBufferSize, rcvBufferSize;
            const int MAX_AXIS_NUM = 7;
            int axisCounter = 0;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                // Payload of 136 bytes: header at 8–27, then a 4-byte gap at 28–31, then 7 records
                // of 16 bytes from offset 32. Record 6 spans 128–143, ending at the 144-byte array
                // end.
                sndBufferSize = 8 * 13 + 4 * 8;
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(cmdLabel);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(wsID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(slaveXID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(signal);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // Unlike the noise methods, the clamped axisCounter is what goes to offset 24, so
                // the count sent always matches the number of records packed.
                if (axisNum > MAX_AXIS_NUM) axisCounter = MAX_AXIS_NUM;
                else axisCounter = axisNum;

                Buffer = BitConverter.GetBytes(axisCounter);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24, Buffer.Length);

                // Records start at 32, not 28, so offset 28 stays zero; ainfo must have at least
                // axisCounter entries or the indexing throws inside the lock.
                for (int i = 0; i < axisCounter; i++)
                {
                    // Each record holds four 4-byte fields: slave axis, trajectory, master xbot
                    // and master axis, so a slave axis can follow an axis on a different xbot.
                    Buffer = BitConverter.GetBytes(ainfo[i].slaveAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32 + (i * 16), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].trajID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 36 + (i * 16), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterXID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * 16), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 44 + (i * 16), Buffer.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }

        /// <summary>
        /// Overload for the extended cam parameters, adding offsets, scaling, cam mode, start mode
        /// and direction per axis, under its own command code.
        /// </summary>
        public int CamControl(int cmdLabel, int wsID, int slaveXID, int signal, int axisNum, AM4ACamParamsEx[] ainfo)
        {
            int rtnInt = 0;
            const uint cmdCode = 0x0B27;
            uint sndBufferSize, rcvBufferSize;
            const int MAX_AXIS_NUM = 7;
            int axisCounter = 0;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];

            // Record stride of 48 bytes. Eleven 4-byte fields use 44 bytes (record offsets +0 to
            // +43), and the final 4 bytes of each record stay zero.
            int cam_para_len = (int)(8 + 4 * 10);

            lock (Pmcxi.PMCXILock)
            {
                // Payload = 24 + 48 × 7 = 360 bytes, so the array is 368. Record 6 begins at 32 +
                // 288 = 320, and its mDir lands at 360–363.
                sndBufferSize = (uint)(8 * 3 + cam_para_len * 7);
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(cmdLabel);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(wsID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(slaveXID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(signal);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // The count is clamped to 7 so record writes cannot pass the array end, and the
                // clamped value is what the controller receives at offset 24.
                if (axisNum > MAX_AXIS_NUM) axisCounter = MAX_AXIS_NUM;
                else axisCounter = axisNum;

                Buffer = BitConverter.GetBytes(axisCounter);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24, Buffer.Length);

                for (int i = 0; i < axisCounter; i++)
                {
                    Buffer = BitConverter.GetBytes(ainfo[i].slaveAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].trajID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 36 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterXID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 44 + (i * cam_para_len), Buffer.Length);

                    // Offsets and scalings are written at fixed 4-byte steps, so their types must
                    // serialise to 4 bytes for mDir to land at +40 as laid out.
                    Buffer = BitConverter.GetBytes(ainfo[i].masterOffset);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 48 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].slaveOffset);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 52 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterScaling);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 56 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].slaveScaling);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 60 + (i * cam_para_len), Buffer.Length);

                    // The last three fields, camMode, startMode and mDir, have no counterpart in
                    // the short overload or in CamControlBuffer.
                    Buffer = BitConverter.GetBytes(ainfo[i].camMode);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 64 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].startMode);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 68 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].mDir);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 72 + (i * cam_para_len), Buffer.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }

        /// <summary>
        /// Sends buffered cam parameters under its own command code; the fourth header slot carries
        /// mode where the other cam calls carry signal.
        /// </summary>
        public int CamControlBuffer(int cmdLabel, int wsID, int slaveXID, int mode, int axisNum, AM4ACamParamsBuf[] ainfo)
        {
            int rtnInt = 0;
            const uint cmdCode = 0x0B42;
            uint sndBufferSize, rcvBufferSize;
            const int MAX_AXIS_NUM = 7;
            int axisCounter = 0;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];

            // Uses the same 48-byte stride and 360-byte payload as the extended cam overload, so
            // both messages have the same length and record positions.
            int cam_para_len = (int)(8 + 4 * 10);

            lock (Pmcxi.PMCXILock)
            {
                sndBufferSize = (uint)(8 * 3 + cam_para_len * 7);
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(cmdLabel);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(wsID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(slaveXID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(mode);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // With the clamp, at most seven records are written; for example axisNum = 9 gives
                // axisCounter = 7, and 7 is also the count sent at offset 24.
                if (axisNum > MAX_AXIS_NUM) axisCounter = MAX_AXIS_NUM;
                else axisCounter = axisNum;

                Buffer = BitConverter.GetBytes(axisCounter);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24, Buffer.Length);

                // Only eight fields (32 bytes) are filled per record. Record offsets +32 to +47
                // stay zero, where the extended overload places camMode, startMode and mDir.
                for (int i = 0; i < axisCounter; i++)
                {
                    Buffer = BitConverter.GetBytes(ainfo[i].slaveAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].trajID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 36 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterXID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterAID);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 44 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterOffset);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 48 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].slaveOffset);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 52 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].masterScaling);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 56 + (i * cam_para_len), Buffer.Length);

                    Buffer = BitConverter.GetBytes(ainfo[i].slaveScaling);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 60 + (i * cam_para_len), Buffer.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }

        /*
        JoggingControl - Setup the synchronous jogging mode for all xbots in single workspace

        wsID - workspace id
        carID - xbot id
        mode - 0: set the trigger threshold of switch
               1: output the controlling signal
        ctrl - stop(set 0)/start(set 1) jog control
        jog_angle - jogging angle
        jog_speed - jogging speed
        dir[7] - moving directions [-1,0,1]
        jog_acc - jogging acceleration, use system default value if it assign as 0

        return value - error code
                     = 0 correct

        */
        public int JoggingControl(int wsID, int carID, int mode, int ctrl, double jog_angle,
                                double jog_speed, int[] dir, float jog_acc = 0)
        {
            int rtnInt = 0;
            // Jogging uses command code 0x0B1A, shared with JoggingShortAxis, which differs only
            // in the payload length and fields it fills.
            const uint cmdCode = 0x0B1A;
            uint sndBufferSize, rcvBufferSize;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                // Payload of 68 bytes: four ints (8–23), two doubles (24–39), seven direction ints
                // (40–67) and jog_acc. jog_acc is written at 68–71, inside the 76-byte array.
                sndBufferSize = 8 * 4 + 4 * 9;
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(wsID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(carID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(mode);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(ctrl);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                Buffer = BitConverter.GetBytes(jog_angle);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 24, Buffer.Length);

                Buffer = BitConverter.GetBytes(jog_speed);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32, Buffer.Length);

                // Exactly seven entries are read, so dir must have at least 7 elements or an
                // IndexOutOfRangeException is thrown inside the lock.
                for (int i = 0; i < 7; i++)
                {
                    Buffer = BitConverter.GetBytes(dir[i]);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * 4), Buffer.Length);
                }
                
                // jog_acc is a float, so BitConverter yields 4 bytes; a zero here is documented
                // above as meaning the system default acceleration.
                Buffer = BitConverter.GetBytes(jog_acc);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 68, Buffer.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }

        /// <summary>
        /// Jogs one axis of one xbot by building a direction vector from the sign of speed and
        /// sending the same 0x0B1A command with message mode 1.
        /// </summary>
        public int JoggingShortAxis(int wsID, int xbotID, int axisID, int ctrl, double speed)
        {
            int rtnInt = 0;
            const uint cmdCode = 0x0B1A;
            uint sndBufferSize, rcvBufferSize;
            byte[] Buffer;
            int[] iTmpBuffer = new int[1];

            // Mode 1 matches "output the controlling signal" in the JoggingControl notes, so this
            // call always drives motion rather than setting a trigger threshold.
            int msgMode = 1;

            double jogSpeed = 0;
            int[] jogDir = new int[7];

            // The magnitude is sent as the speed and the sign goes into the direction slot; for
            // example speed = -2.5 sends 2.5 with direction -1.
            jogSpeed = Math.Abs(speed);

            // Only axisID 3 to 6 set a direction, stored at index axisID - 1 (indices 2–5). For
            // axisID 4 and speed -2.5, jogDir[3] = -1. Any other axisID sends an all-zero vector.
            if (axisID >= 3 && axisID <= 6)
            {
                // A speed of exactly 0 falls into the else branch and gives direction -1,
                // alongside a sent speed of 0.
                if (speed > 0)
                    jogDir[axisID - 1] = 1;
                else
                    jogDir[axisID - 1] = -1;
            }

            lock (Pmcxi.PMCXILock)
            {
                // Payload of 60 bytes ends after the seven direction ints (40–67 in the 68-byte
                // array), so no acceleration field is sent, unlike JoggingControl's 68-byte
                // payload.
                sndBufferSize = 8 * 4 + 4 * 7;
                rcvBufferSize = 20;
                Pmcxi.DataBuffer = new Byte[sndBufferSize + 8];

                Buffer = BitConverter.GetBytes(wsID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 8, Buffer.Length);

                Buffer = BitConverter.GetBytes(xbotID);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 12, Buffer.Length);

                Buffer = BitConverter.GetBytes(msgMode);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 16, Buffer.Length);

                Buffer = BitConverter.GetBytes(ctrl);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 20, Buffer.Length);

                // Speed goes to offset 32, and nothing is written to offsets 24–31, where
                // JoggingControl puts jog_angle, so that slot is sent as zero.
                Buffer = BitConverter.GetBytes(jogSpeed);
                System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 32, Buffer.Length);

                for (int i = 0; i < 7; i++)
                {
                    Buffer = BitConverter.GetBytes(jogDir[i]);
                    System.Buffer.BlockCopy(Buffer, 0, Pmcxi.DataBuffer, 40 + (i * 4), Buffer.Length);
                }

                // Status handling matches the other methods: the reply int at offset 8 on success,
                // or -1 when SendAndReceivePMCCmd returns false.
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sndBufferSize, rcvBufferSize, false, true))
                {
                    System.Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iTmpBuffer, 0, 4);
                    rtnInt = iTmpBuffer[0];
                }
                else
                {
                    rtnInt = -1;
                }
            }

            return rtnInt;
        }
    }
}
