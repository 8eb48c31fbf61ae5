using System;

namespace IXTELIX
{
    /// <summary>
    ///This class is obsolete. Use the PMCCommands class instead.
    /// </summary>
    [Obsolete("This class is no longer supported. Use the PMCCommands class instead.")]
    public class SystemCommands : PMCCommands
    {
        /// <summary>
        /// This class contains methods for setting up and controlling the PMC.
        /// </summary>
        public SystemCommands() : base(PMCXI.PmcxiStatic, TM4A.Tm4aStatic, AM4A.Am4aStatic) { }
    }
}
