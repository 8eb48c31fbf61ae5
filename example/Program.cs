// Drives one XBot through the library: connect, mastership, activation, levitation, one linear
// motion, status read-out, disconnect. Usage: dotnet run --project example -- [address | --search]
using System;
using IXTELIX;

string address = args.Length > 0 ? args[0] : "127.0.0.1";
var pmc = new PMCCommands();

bool connected = address == "--search" ? pmc.AutoSearchAndConnectToPMC() : pmc.ConnectToSpecificPMC(address);
Console.WriteLine($"connect ({address}): {connected}");
if (!connected) return 1;

Console.WriteLine($"GainMastership: {pmc.GainMastership()}");
Console.WriteLine($"ActivateXBOTS: {pmc.ActivateXBOTS()}");
Console.WriteLine($"LevitationCommand(1, LEVITATE): {pmc.LevitationCommand(1, LEVITATEOPTIONS.LEVITATE)}");
MotionRtn motion = pmc.LinearMotionSI(0, 1, POSITIONMODE.ABSOLUTE, LINEARPATHTYPE.DIRECT, 0.12, 0.06, 0, 0.5, 2);
Console.WriteLine($"LinearMotionSI(1 -> 0.12, 0.06): {motion.PmcRtn}, travel time {motion.TravelTimeSecs} s");
XBotStatus status = pmc.GetXbotStatus(1);
Console.WriteLine($"GetXbotStatus(1): {status.PmcRtn}, state {status.XBOTState}, position {string.Join(", ", status.FeedbackPositionSI)}");
Console.WriteLine($"GetPMCStatus: {pmc.GetPMCStatus()}");
pmc.DisconnectFromPMC();
Console.WriteLine("disconnected");
return 0;
