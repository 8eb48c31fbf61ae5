/*
 * Wraps a raw motion-info buffer so that its numeric command type reads as an enum and its union
 * command reads as the matching motion parameter struct. It also defines the station, bay and xbot
 * identifier records. Conversion between the wrapper and the buffer is explicit in both directions
 * and copies the value, since both are structs. A bay-xbot map pairs two integers, and a station
 * record holds a list of such pairs along with a copy constructor that duplicates the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXTELIX
{
    /// <summary>
    /// Wrapper for the underlying struct AM4AMotionInfoBuffer, allowing
    /// wire-formatted data to be handled as the correct object - that is,
    /// handling of endVector as an AM4AXbotVector for rule compliance and
    /// handling of the command member as any of the valid motion types
    /// </summary>
    internal struct AM4AMotionInfo
    {
        /// <summary>
        /// Reference to the raw data
        /// </summary>
        private AM4AMotionInfoBuffer data;

        /// <summary>
        /// Standard private constructor; must not be called publicly
        /// </summary>
        /// <param name="inputData">Data represented by this wrapper</param>
        private AM4AMotionInfo(AM4AMotionInfoBuffer inputData)
        {
            data = inputData;
        }

        /// <summary>
        /// Get the enum describing the exact type of motion command
        /// being issued
        /// </summary>
        public AM4AMOTIONTYPE CmdType
        {
            get
            {
                // The integer is cast without a range check, so a value outside the enum still
                // converts and fails only later, in Command.
                return (AM4AMOTIONTYPE)data.cmdType;
            }
        }

        /// <summary>
        /// Get the command label in the raw data structure
        /// </summary>
        public int CmdLabel
        {
            get
            {
                return data.cmdLabel;
            }
            
        }

        /// <summary>
        /// Get the command parameter contained in the raw data
        /// Based on the value of CmdType, this method casts
        /// the returned object to the appropriate motion type
        /// </summary>
        /// <returns>
        /// One of the many AM4AMotion*Buffer types, 
        /// depending on the type of motion
        /// </returns>
        public object Command
        {
            get
            {
                // Each case converts the union through its implicit operator, which reads an
                // overlapping field at offset zero, and then boxes the result as object. Only the
                // case that matches CmdType gives meaningful values, because all the fields share
                // the same bytes. For example, a linear command returns an AM4ALinearMotionBuffer,
                // which the caller must unbox as that exact type.
                switch (CmdType)
                {
                    case AM4AMOTIONTYPE.AM4A_QMOTION_LINE:
                        return (AM4ALinearMotionBuffer) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_SAXIS:
                        return (AM4ASaxisMotionBuffer) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_6DOF:
                        return (AM4A6DofParamsNonArray) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_RM:
                        return (AM4ARotaryMotion) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_ARC:
                        return (AM4ACircleParams) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_TRAJ:
                        return (AM4ATrajectoryMotion) data.command;
                    case AM4AMOTIONTYPE.AM4A_QMOTION_WAIT:
                        return (AM4AMotionTrigParams) data.command;
                    default:
                        // Any type not listed lands here, including values outside the enum, so
                        // code that reads Command must handle this exception.
                        throw new InvalidCastException("Invalid command type detected");
                }
            }


        }

        /// <summary>
        /// Get the raw endVector from the underlying data structure
        /// </summary>
        public AM4AXbotVector EndVector
        {
            get
            {
                return data.endVector;
            }
        }

        public static explicit operator AM4AMotionInfo(AM4AMotionInfoBuffer data)
        {
            // Because the constructor is private, this operator is the only way to build a wrapper
            // holding data, apart from the default value.
            return new AM4AMotionInfo(data);
        }

        public static explicit operator AM4AMotionInfoBuffer(AM4AMotionInfo input)
        {
            return input.data;
        }
    };

    internal struct AM4ABayXbotMap
    {
        public int bayID;
        public int xbotID;

        public AM4ABayXbotMap(int bayID, int xbotID)
        {
            this.bayID = bayID;
            this.xbotID = xbotID;
        }
    };

    internal class AM4AStationXbotIds
    {
        public int stationID;
        public List<AM4ABayXbotMap> bayXbotMap = new List<AM4ABayXbotMap>();

        public AM4AStationXbotIds() { }

        public AM4AStationXbotIds(AM4AStationXbotIds aM4AStationXbotIds) 
        {
            this.stationID = aM4AStationXbotIds.stationID;
            // A new list is built from the source, and because the elements are structs, later
            // changes to either list or its entries never affect the other.
            this.bayXbotMap = new List<AM4ABayXbotMap>(aM4AStationXbotIds.bayXbotMap);
        }
    }
}
