using System;


namespace IXTELIX
{
    /// <summary>
    /// Helper functions for diagnostics.
    /// </summary>
    internal class DiagnosticsHelper
    {
        

        /// <summary>
        /// Converts a command ID into its command name, or into its number if the command is unknown
        /// </summary>
        internal static string ConvertCmdIDToDescription(UInt32 ucmdID)
        {
            try
            {
                Int32 cmdId = (Int32)ucmdID;

                // uCommand ID that only belongs to AM4 branch:
                if (Enum.IsDefined(typeof(AM4ACmdID), cmdId) == true)
                {
                    AM4ACmdID tempAM4ACmd = (AM4ACmdID)cmdId;
                    return tempAM4ACmd.ToString();
                }
                else if (Enum.IsDefined(typeof(TM4ACmdID), cmdId) == true)
                {
                    TM4ACmdID tempTM4ACmd = (TM4ACmdID)cmdId;
                    return tempTM4ACmd.ToString();
                }
                else
                {
                    return cmdId.ToString();
                }

            }
            catch (Exception ex)
            {
                return ucmdID.ToString();
            }
        }


        internal static String ConvertCmdIDToDescription(int cmdID)
        {
            try
            {
                return ConvertCmdIDToDescription((UInt32)cmdID);
            }
            catch
            {
                return cmdID.ToString();
            }
            
        }
    }//endof class DiagnosticsHelper
}
