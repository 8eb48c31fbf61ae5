/*
 * Two COM-visible structs, each pairing a code field with one Boolean flag, for returning check
 * results.
 */
namespace IXTELIX {
    using System;

    using System.Runtime.InteropServices;

    [ComVisible(true)] public struct StationFullStatus {
        public PMCRTN PmcRtn;
        /// <summary>
        /// Without MarshalAs, interop marshals this Boolean field with its default layout.
        /// </summary>
        public Boolean IsFull;
    }

    [ComVisible(true)] public struct AvailabilityStatus {
        public PMCRTN PmcRtn;
        public Boolean IsAvailable;
    }
}
