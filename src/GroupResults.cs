using System;

using System.Runtime.InteropServices;

namespace IXTELIX
{
    /// <summary>
    /// This class is used to return the PMCRTN as well as the group information.
    /// </summary>
    [ComVisible(true)]
    public class GroupCtrlReturn
    {
        public PMCRTN PmcRtn;
        public GroupInformation groupInfo;

        public GroupCtrlReturn()
        {
            groupInfo = new GroupInformation();
        }
    }//public class GroupCtrlReturn

    
    /// <summary>
    /// This class holds the information of a single group
    /// </summary>
    [ComVisible(true)]
    public class GroupInformation
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 groupID;


        [MarshalAs(UnmanagedType.I4)]
        public Int32 groupStatus;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 groupMembersCount;

        public Int32[] groupMembersIDs; //--> maximum count is groupMembersCount
    }
}
