using System.Runtime.InteropServices;

namespace IXTELIX
{
	/// <summary>
	/// COM-visible base interface of PMCCommands; the commands themselves are declared in
	/// IXBotCommands and ISystemCommands.
	/// </summary>
	[ComVisible(true)]
	public interface IPMCCommands
	{
	}
}
