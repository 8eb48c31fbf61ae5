/*
 * Motion command records. The enum numbers seven motion kinds from 0 to 6. A buffer entry pairs a
 * command type and label with a command union and an end vector, and the trigger record holds a
 * start event and a finish event.
 */
using System;

namespace IXTELIX
{
    enum AM4AMOTIONTYPE
    {
        AM4A_QMOTION_LINE,
        AM4A_QMOTION_SAXIS,
        AM4A_QMOTION_6DOF,
        AM4A_QMOTION_RM,
        AM4A_QMOTION_ARC,
        AM4A_QMOTION_TRAJ,
        AM4A_QMOTION_WAIT
    }

    unsafe struct AM4AMotionInfoBuffer
    {
        public int cmdType;
        public int cmdLabel;
        public AM4AMotionUnion command;
        public AM4AXbotVector endVector;
    }

    unsafe struct AM4AMotionOverrideStruct
    {
        public double finalSpeedMpS;
        public double maxSpeedMpS;
        public double maxAccelMpS;
    }

    [Serializable]
    unsafe struct AM4AMotionTrigParams
    {
        public int option; //Whether to trigger at the start of motion or at the finish - enum MotionTriggerOption
        public int filler;
        public AM4ATrigEventParams start;
        public AM4ATrigEventParams finish;
    }
}
