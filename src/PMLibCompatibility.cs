/*
 * Holds shared controller compatibility state: the versions recorded after connecting and the
 * compression switch.
 */
namespace IXTELIX
{
    internal static class PMLibCompatibility
    {
        static PMLibCompatibility()
        {
            IsServerCompressionSupported = false;
        }
        public static void LostConnectionResetValues()
        {
            IsServerCompressionSupported = false;
            PMCVersion = 0;
            ServerVersion = 0;
        }
        
        public static int PMCVersion { get; set; }

        public static int ServerVersion { get; set; }

        public static bool IsServerCompressionSupported { get; set; }

        /// <summary>
        /// True from controller version 11313 up; a lost connection resets the version to 0, which
        /// makes it false.
        /// </summary>
        public static bool IsStereotypeIDInXbotStatus => PMCVersion >= 11313 ? true : false;
    }
}
