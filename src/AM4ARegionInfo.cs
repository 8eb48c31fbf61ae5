/*
 * Four int descriptors followed by four float corner coordinates.
 */
namespace IXTELIX
{
    unsafe struct AM4ARegionInfo
    {
        public int type;
        public int status;
        public int zoneID;
        public int zDef;
        public float xbl;
        public float ybl;
        public float xtr;
        public float ytr;
    }
}
