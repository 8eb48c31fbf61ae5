namespace IXTELIX
{
    unsafe  struct AM4ARotaryMotion
    {       /* For AM4A_RM_RZ_MODE */
        public int wMode;   /* mode of rotation that should be carried out */
        public int type;    /* default or fixed value */
        public int filler;
        public float dir;            /* direction of rotation, valid in fixed dir mode only */
        public float mvel;          /* maximum angular velocity */
        public float macc;          /* maximum angular acceleration */
        public float duration;      /* specified duration of motion */
        public float targRz;        /* target Rz angle in final pos */
    };
}
