/*
 * Six consecutive doubles in Fx, Fy, Fz, Ta, Tb, Tc order, 48 bytes in all.
 */
namespace IXTELIX
{
    unsafe struct AM4AForceModeParams
    {
        public double Fx;
        public double Fy;
        public double Fz;
        public double Ta;
        public double Tb;
        public double Tc;
    }
}
