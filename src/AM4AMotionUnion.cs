/*
 * Overlays every motion parameter struct on the same memory starting at offset zero, so one value
 * can carry whichever kind of motion the command type selects. It supplies implicit conversions
 * that read the matching field.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    /// <summary>
    /// Like a normal union, this structures uses the same offset of the 
    /// same underlying implicit union to represent different parameters 
    /// for different types of motion in the AM4 protocol.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct AM4AMotionUnion
    {
        /// <summary>
        /// The union is as large as its largest member, and writing one field overwrites the
        /// leading bytes of all the others.
        /// </summary>
        [FieldOffset(0)]
        public AM4ALinearMotionBuffer linear;

        [FieldOffset(0)]
        public AM4ASaxisMotionBuffer shortAxis;

        [FieldOffset(0)]
        public AM4ARotaryMotion rotation;

        [FieldOffset(0)]
        public AM4ACircleParams arc;

        [FieldOffset(0)]
        public AM4AMotionTrigParams waitUntil;

        [FieldOffset(0)]
        public AM4A6DofParamsNonArray sixDof;

        [FieldOffset(0)]
        public AM4ATrajectoryMotion traj; 

        // Implicit conversion operators are provided to allow casting from
        // AM4AMotionUnion to the applicable type for each field in the union to allow
        // the "Command" member property of AM4AMotionInfo to automatically cast
        // this member to the appropriate type rather than requiring individual member
        // properties or global overloading on operator declared for each type.

        public static implicit operator AM4ALinearMotionBuffer(AM4AMotionUnion data)
        {
            // Each conversion returns a copy of its field no matter which field was last written,
            // so the caller must choose the operator from the command type.
            return data.linear;
        }

        public static implicit operator AM4ASaxisMotionBuffer(AM4AMotionUnion data)
        {
            return data.shortAxis;
        }

        public static implicit operator AM4ARotaryMotion(AM4AMotionUnion data)
        {
            return data.rotation;
        }

        public static implicit operator AM4ACircleParams(AM4AMotionUnion data)
        {
            return data.arc;
        }

        public static implicit operator AM4AMotionTrigParams(AM4AMotionUnion data)
        {
            return data.waitUntil;
        }

        public static implicit operator AM4A6DofParamsNonArray(AM4AMotionUnion data)
        {
            return data.sixDof;
        }

        public static implicit operator AM4ATrajectoryMotion(AM4AMotionUnion data)
        {
            // Trajectory data follows the same rule: nothing checks that traj was the field
            // actually written.
            return data.traj;
        }

    }
}
