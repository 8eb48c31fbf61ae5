/*
 * An int type code followed by seven floats, 32 bytes when marshaled.
 */
namespace IXTELIX
{
    unsafe struct AM4AMoverProperty
    {
        public int mType;
        public float payload;
        public float hcg;
        public float dimX;
        public float XOffset;
        public float dimY;
        public float YOffset;
        public float mAcc;
    }
}
