using System;

namespace IXTELIX
{
    [Serializable]
    unsafe struct AM4ATrigEventParams
    {
        public int type; //Select the uinion field (eDO/eCMD)
        public int count; //How many to send (usually 1)
        public PMXIMacroUnion data;
    }
}
