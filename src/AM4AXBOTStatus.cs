using System.Runtime.InteropServices;

namespace IXTELIX
{
    //The  farther-out versions of the nodestar update it with a new version of the lib-e
//More blindly, there may be a parallel version of the struct with a different name. 
//Either way, the farther-out versions will have to handle it
    unsafe struct AM4AXBOTStatus
    {
        public int cmdLabel;
        public int regSta;
        public int XBOTSta;
        public int FMSta;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)] 
        public double[] FBPos;    //more blind guessing
        public int isBlocked;
        public int motionNum; //call sizeX in the c_struct
        public int isConnected;
        public int ConGID; //more blind guessing
        public int isPlanet;
        public int starXID; //more blind guessing
        public int isPaused; //more blind guessing
        public int isLocked; //more blind guessing

        //field added 14/06/16
        public int stID; //stereotype ID
        
        public int mType;
        public int motionType;
        public int filler;   
    }

    //The  farther-out versions of the nodestar update it with a new version of the lib-e
//More blindly, there may be a parallel version of the struct with a different name. 
//Either way, the farther-out versions will have to handle it
    unsafe struct AM4AXBOTStatusEx
    {
        public int cmdLabel;
        public int regSta;
        public int XBOTSta;
        public int FMSta;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public double[] FBPos;    //more blind guessing
        public int isBlocked;
        public int motionNum; //call sizeX in the c_struct
        public int isConnected;
        public int ConGID; //more blind guessing
        public int isPlanet;
        public int starXID; //more blind guessing
        public int isPaused; //more blind guessing
        public int isLocked; //more blind guessing

        //field added 14/06/16
        public int stereotypeID;
        public int mType;
    }
}
