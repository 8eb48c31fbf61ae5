/*
 * A single property ID and float value pair, 8 bytes when marshaled.
 */
using System;

namespace IXTELIX
{
    unsafe struct AM4AMoverSettings
    {
        public Int32 propertyID;
        public float value;
    }
}
