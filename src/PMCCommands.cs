/*
 * Exposes the controller command set through one COM-visible object. Each public method packs its
 * arguments into the integers, floats or structures that the TM4A or AM4A layer expects, makes one
 * call, and turns the integer reply into PMCRTN or unpacks it into a return object. Both layers
 * are built over the same PMCXI instance, so every interface this class implements acts on one
 * connection. Most methods catch every exception and report PMCRTN.EXCEPTION, TriState.Unknown or
 * PMC_UNKNOWN instead, so callers must check return codes rather than rely on exceptions. Motion,
 * group and station wrappers fix the station argument, usually to 1 and in a few cases to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IXTELIX
{
	/// <summary>
	/// One object serves all three command interfaces, and every member forwards to the Pmcxi, Tm4a
	/// or Am4a field.
	/// </summary>
	[ComVisible(true)]
	public class PMCCommands : IPMCCommands, IXBotCommands, ISystemCommands
	{
		/// <summary>
		/// Connection object that the parameterless constructor hands to both layer constructors.
		/// </summary>
		internal readonly PMCXI Pmcxi;
		/// <summary>
		/// Layer used for system, zone, sector, flyway, G-code and scan calls.
		/// </summary>
		internal readonly TM4A Tm4a;
		/// <summary>
		/// Layer used for motion, station, group, stereotype, weighing, auto-loading and AMSL
		/// calls.
		/// </summary>
		internal readonly AM4A Am4a;

		/// <summary>
		/// Lets code in the same assembly share existing objects; nothing here checks that tm4a and
		/// am4a were built over the same pmcxi.
		/// </summary>
		internal PMCCommands(PMCXI pmcxi, TM4A tm4a, AM4A am4a)
		{
			this.Pmcxi = pmcxi;
			this.Tm4a = tm4a;
			this.Am4a = am4a;
		}

		/// <summary>
		/// Creates the PMCXI first because both layer constructors take it as their argument; no
		/// connection call is made here.
		/// </summary>
		public PMCCommands()
		{
			Pmcxi = new PMCXI();
			Tm4a = new TM4A(Pmcxi);
			Am4a = new AM4A(Pmcxi);
		}

		#region Connection

		/// <summary>
		/// Automatically Searches for PMC and Connects to PMC.
		/// 
		/// Use this function only once when starting to use PMC from PC.
		/// Make sure to call DisconnectPMC() when done using PMC to disconnect from PMC.
		/// </summary>
		/// <returns> True if connection successful, False if connection failed.</returns>
		public bool AutoSearchAndConnectToPMC()
		{
			// The bool overload of ConnectPMC reports success directly, while the address-and-port
			// overload below signals success with 0.
			return Pmcxi.ConnectPMC(true);
		}

		/// <summary>
		/// Connect to PMC with specific ip address.
		/// </summary>
		/// <param name="ipAddress"> PMC IP Address to connect e.g. 192.168.0.169</param>
		public bool ConnectToSpecificPMC(string ipAddress)
		{
			try
			{
				// The port is queried from the given address before connecting; a result of zero
				// or less returns false without attempting a connection.
				int port = PMCXI.GetPMCPortInfo(ipAddress, true);
				if (port > 0)
				{
					// A reply of 0 means connected; any other code becomes false and is not passed
					// on.
					if (Pmcxi.ConnectPMC(ipAddress, port) == 0)
					{
						return true;
					}
					return false;
				}
				else
				{
					return false;
				}
			}
			catch (Exception)
			{
				// Every exception, from the port lookup or from the connect, becomes false, so the
				// caller cannot tell the two failures apart.
				return false;
			}
		}


		/// <summary>
		/// Checks for TCP connection
		/// </summary>
		/// <returns>TriState mode for TCP connection, Unknown if check fail</returns>
		public TriState CheckTCPConnection()
		{
			try
			{
				// TRUE and FALSE mirror the check result; Unknown is returned only when the check
				// throws.
				if (Pmcxi.CheckPMCConnection() == true)
				{
					return TriState.TRUE;
				}
				else
				{
					return TriState.FALSE;
				}
			}
			catch
			{
				return TriState.Unknown;
			}
		}

		/// <summary>
		/// Diagnostic snapshot of every PMC API call currently in flight.
		/// Returns a snapshot list of "&lt;label&gt; [Ns]" strings, one per
		/// call currently waiting for a reply, ordered by call start time
		/// (oldest first).
		/// Pass <paramref name="olderThan"/> = TimeSpan.Zero for everything in flight,
		/// or a small threshold to list only stuck calls.
		///
		/// All calls are bounded by ReceiveTimeout, so the result is naturally bounded.
		/// Safe to call from one thread concurrently with API activity on other threads.
		/// </summary>
		public static System.Collections.Generic.IReadOnlyList<string> CallsInFlight(System.TimeSpan olderThan)
		{
			// Both this method and the PMCXI call are static, so the method needs no instance and
			// no connection of its own.
			return PMCXI.DescribeCallsInFlight(olderThan);
		}

		/// <summary>
		/// Disconnects this instance of PMC
		/// </summary>
		public void DisconnectFromPMC()
		{
			// No mastership release is sent before disconnecting.
			Pmcxi.DisconnectPMC();
		}

		#endregion

		#region System

		/// <summary>
		/// Attempts to set this connection as the master
		/// </summary>
		public PMCRTN GainMastership()
		{
			try
			{
				//clientID is no longer used, but the underlying function will still get clientID.
				int clientId = 0;

				TM4A.TM4AMasterShipStatus status;
				// The status from the set request is discarded; only the return code reaches the
				// caller, so IsMaster is the way to read the outcome.
				return (PMCRTN)Tm4a.MasterShipControl(out status, 1, clientId); //1 for set to master
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Attempts to release mastership
		/// </summary>
		public PMCRTN ReleaseMastership()
		{
			// Uses the two-argument overload, so no status structure is read back.
			try
			{
				//clientID is no longer used, but the underlying function will still get clientID.
				return (PMCRTN)Tm4a.MasterShipControl(0, 0); //0 for release mastership
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Queries whether this connection is master or not
		/// </summary>
		public TriState IsMaster()
		{
			try
			{
				TM4A.TM4AMasterShipStatus status;
				int rtn = Tm4a.MasterShipControl(out status, 2, 0);//2 for query mastership
				// A failed query yields Unknown rather than FALSE, so FALSE always means the
				// controller answered and reported this connection as not master.
				if (rtn == 0)
				{
					if (status.IsMaster == true)
					{
						return TriState.TRUE;
					}
					else
					{
						return TriState.FALSE;
					}
				}
				else
				{
					return TriState.Unknown;
				}
			}
			catch (Exception)
			{
				return TriState.Unknown;
			}
		}

		///<summary>
		///Retrieves the PMC Status
		/// </summary>
		public PMCSTATUS GetPMCStatus()
		{
			TM4ATMSStatus info = new TM4ATMSStatus();

			try
			{
				// Only ccSta is used from the full system status; a non-zero reply and an
				// exception both map to PMC_UNKNOWN, so the caller cannot tell them apart.
				if (Tm4a.GetSystemStatus(out info) == 0)
				{
					return (PMCSTATUS)info.ccSta;
				}
				else
				{
					return PMCSTATUS.PMC_UNKNOWN;
				}
			}
			catch (Exception)
			{
				return PMCSTATUS.PMC_UNKNOWN;
			}
		}

		///<summary>
		///Retrieve Physical Network Status
		///</summary>
		public TriState GetPMNetStatus()
		{
			TM4ATMSStatus info = new TM4ATMSStatus();

			try
			{
				if (Tm4a.GetSystemStatus(out info) == 0)
				{
					// ECATSta is read as three-valued: 0 gives TRUE, -1 gives FALSE, and any other
					// code gives Unknown, the same answer as a failed query.
					if (info.ECATSta == 0)
					{
						return TriState.TRUE;
					}
					else if (info.ECATSta == -1)
					{
						return TriState.FALSE;
					}
					else
					{
						return TriState.Unknown;
					}
				}
				else
				{
					return TriState.Unknown;
				}
			}
			catch (Exception)
			{
				return TriState.Unknown;
			}
		}

		/// <summary>
		/// The mode, default 0, is sent unchanged; this wrapper sets no range on it and only turns
		/// exceptions into EXCEPTION.
		/// </summary>
		public PMCRTN RebootPMC(int mode = 0)
		{
			try
			{
				return (PMCRTN)Tm4a.RebootPMC(mode);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public FlywayPhysicalStatus GetFlywayPhysicalStatus(int flywayID)
		{
			FlywayPhysicalStatus rtn = new FlywayPhysicalStatus();
			try
			{
				// The out arguments write straight into rtn's public fields; if the call throws
				// they keep their defaults and only PmcRtn is changed.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetFlywayTemp(flywayID, out rtn.powerConsumptionW, out rtn.cpuTempC, out rtn.amplifierTempC, out rtn.motorTempC);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public BorderNewXbotRtn GetNewXbotsFromBorder()
		{
			BorderNewXbotRtn rtn = new BorderNewXbotRtn();
			try
			{
				// Count and both arrays come straight from the layer; the catch puts in empty
				// arrays so callers can loop over them without a null check.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetNewXbotFromBorder(out rtn.XBotCount, out rtn.BorderIDs, out rtn.XBotIDs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.BorderIDs = new int[0];
				rtn.XBotIDs = new int[0];
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public BorderStatusRtn GetBorderStatus(int borderID)
		{
			BorderStatusRtn rtn = new BorderStatusRtn();
			try
			{
				int status;
				rtn.PmcRtn = (PMCRTN)Tm4a.GetPMCBorderStatus(borderID, out status);
				// The raw int is cast to BORDERSTATUS without a range check, so an unknown code
				// shows up as an unnamed enum value.
				rtn.BorderStatus = (BORDERSTATUS)status;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public GCodeIDRtn GetAllGCodeIDs()
		{
			GCodeIDRtn rtn = new GCodeIDRtn();
			try
			{
				// Count and ID array are written straight into rtn; on exception they keep their
				// defaults.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetGCodeInfo(out rtn.GCodeCount, out rtn.GCodeIDs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public GCodeRtn ReadGCode(int gCodeID)
		{
			GCodeRtn rtn = new GCodeRtn();
			try
			{
				byte[] gCodeBytes;
				rtn.PmcRtn = (PMCRTN)Tm4a.ReadGCode(gCodeID, out gCodeBytes);
				// Reply bytes are decoded as ASCII; GetString throws on a null array, and the
				// catch then reports EXCEPTION.
				rtn.GCodeText = Encoding.ASCII.GetString(gCodeBytes);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN SaveGCode(int gCodeID, string gCodeText)
		{
			try
			{
				// Encoding.ASCII replaces characters outside the 0–127 range with '?', so
				// non-ASCII text is changed before it is sent; the length sent is that of the
				// encoded bytes.
				byte[] gCodeBytes = Encoding.ASCII.GetBytes(gCodeText);
				return (PMCRTN)Tm4a.SaveGCode(gCodeID, gCodeBytes.Length, gCodeBytes);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DeleteGCode(int gcodeID)
		{
			try
			{
				return (PMCRTN)Tm4a.DeleteGCode(gcodeID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN FastActivation(int zoneID, int xbotID, XBOTTYPE xbotType, double xPos, double yPos, XBOTORIENTATION orientation, bool moverPlaced = false, double zPos = 0, bool atLoadingHeight = false)
		{
			// Options are packed as bit flags, 2 for a placed mover and 4 for loading height, with
			// bit 0 left clear. Example: both true gives 2 | 4 = 6; both false gives 0.
			int flags = (moverPlaced ? 2 : 0) | (atLoadingHeight ? 4 : 0);
			try
			{
				// The literal 1 in the second argument is the value CancelFastActivation replaces
				// with 0; the enums travel as their integer values.
				return (PMCRTN)Tm4a.FastActivation(zoneID, 1, (int)xbotType, xbotID, (int)orientation, xPos, yPos, flags, zPos);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN CancelFastActivation(int zoneID)
		{
			try
			{
				// Cancellation reuses the activation call with the second argument and every other
				// field set to zero.
				return (PMCRTN)Tm4a.FastActivation(zoneID, 0, 0, 0, 0, 0, 0, 0, 0);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public FastActivationStatusReturn GetFastActivationStatus(int zoneID)
		{
			FastActivationStatusReturn rtn = new FastActivationStatusReturn();
			try
			{
				int state, xbotID, failReason;
				// The three raw ints are cast to enums afterwards; if the call throws, State,
				// XbotID and FailReason keep their defaults and only PmcRtn is set.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetFastActivationStatus(zoneID, out state, out xbotID, out failReason);
				rtn.State = (FASTACTIVATIONSTATE)state;
				rtn.XbotID = xbotID;
				rtn.FailReason = (FASTACTIVATIONFAILREASON)failReason;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
			}
			// Single exit: both the success path and the exception path reach this return.
			return rtn;
		}

		public PMCRTN ZoneControl(int zoneID, ZONEOPERATION zoneOp)
		{
			try
			{
				return (PMCRTN)Tm4a.ZoneControl(zoneID, (int)zoneOp);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AddXBotsToZone(int zoneID, XBOTTYPE[] xbotTypes, double[] xPositionM, double[] yPositionM)
		{
			// All three arrays must be the same length; a mismatch returns INVALIDPARAMS and
			// nothing is sent.
			if (xbotTypes.Length != xPositionM.Length || yPositionM.Length != xPositionM.Length)
			{
				return PMCRTN.INVALIDPARAMS;
			}
			try
			{
				int[] xbotTypeValues = xbotTypes.Select(x => (int)x).ToArray();
				// Positions are narrowed from double to float for the layer, so metre values keep
				// about seven significant digits.
				float[] xPositions = xPositionM.Select(x => (float)x).ToArray();
				float[] yPositions = yPositionM.Select(x => (float)x).ToArray();
				// The count is taken from the x array, which the length check guarantees matches
				// the other two.
				return (PMCRTN)Tm4a.AddXbotsToZone(zoneID, xPositionM.Length, xbotTypeValues, xPositions, yPositions);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN RemoveXBotsFromZone(int zoneID)
		{
			try
			{
				return (PMCRTN)Tm4a.RemoveXbotsFromZone(zoneID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DefineZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM)
		{
			try
			{
				// A last argument of 0 defines an ordinary zone; DefineIntersectionZone makes the
				// same call with the caller's maximum carrier count.
				return (PMCRTN)Tm4a.DefineZone(zoneID, minXM, minYM, maxXM, maxYM, 0);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DefineIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, int maxNumberOfXBot)
		{
			try
			{
				return (PMCRTN)Tm4a.DefineZone(zoneID, minXM, minYM, maxXM, maxYM, maxNumberOfXBot);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DefineZLimitedIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, double zLimitM, int maxNumberOfXBot)
		{
			try
			{
				// Takes one z limit; the next overload sends separate maximum and minimum heights
				// to another DefineZoneZLimited overload.
				return (PMCRTN)Tm4a.DefineZoneZLimited(zoneID, minXM, minYM, maxXM, maxYM, zLimitM, maxNumberOfXBot);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DefineZLimitedIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, double zLimitMaxM, double zLimitMinM, int maxNumberOfXBot)
		{
			try
			{
				return (PMCRTN)Tm4a.DefineZoneZLimited(zoneID, minXM, minYM, maxXM, maxYM, zLimitMaxM, zLimitMinM, maxNumberOfXBot);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN OverrideZone(int zoneID, double velocityFactor, double accelFactor, ZONEOVERRIDEMODE mode = ZONEOVERRIDEMODE.RATIO)
		{
			try
			{
				// Both factors are narrowed to float; mode, default RATIO, is sent as its integer
				// value with them.
				return (PMCRTN)Tm4a.OverrideZone(zoneID, (float)velocityFactor, (float)accelFactor, (int)mode);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN ZoneFenceControl(int zoneID, FENCEOPERATION fenceOp)
		{
			try
			{
				return (PMCRTN)Tm4a.ZoneFenceControl(zoneID, (int)fenceOp);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public ZoneStatusReturn GetZoneStatus(int zoneID)
		{
			ZoneStatusReturn rtn = new ZoneStatusReturn();
			try
			{
				TM4AZoneStatus status;
				rtn.PmcRtn = (PMCRTN)Tm4a.GetZoneStatus(zoneID, out status);
				// Zone data is copied only on ALLOK; any other code returns the fixed fallback
				// values in the else branch.
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					rtn.XBotCount = status.xNum;
					rtn.ZoneState = (ZONESTATE)status.state;
					// xNum is used as given for both the array size and the loop bound over the
					// reply's ID buffer.
					rtn.XBotIDs = new int[status.xNum];
					for (int i = 0; i < status.xNum; i++)
					{
						rtn.XBotIDs[i] = status.xbotID[i];
					}

					// The border count is clamped to 0..250 before sizing the array. Example:
					// xNumP 3 copies three IDs, while -1 or 300 gives an empty border list.
					if (status.xNumP <= 250 && status.xNumP >= 0)
					{
						rtn.XBotCountOnBorder = status.xNumP;
					}
					else
					{
						rtn.XBotCountOnBorder = 0;
					}
					rtn.XBotIDsOnBorder = new int[rtn.XBotCountOnBorder];
					for (int i = 0; i < rtn.XBotCountOnBorder; i++)
					{
						rtn.XBotIDsOnBorder[i] = status.xbotIDP[i];
					}

					rtn.SpeedOverrideMode = (ZONEOVERRIDEMODE)status.mode;
					rtn.SpeedOverrideRatio = status.vFactor;
					rtn.AccelerationOverrideRatio = status.aFactor;
					rtn.IntersectionXbotLimit = status.zlimit;
					rtn.MaxZHeightLimit = status.hlimit;
					// The reply gives the zone as a centre plus half-widths, and the bounds are
					// rebuilt from them. Example: cx 0.36 and hDx 0.12 give minXM 0.24 and maxXM
					// 0.48.
					rtn.minXM = status.cx - status.hDx;
					rtn.minYM = status.cy - status.hDy;
					rtn.maxXM = status.cx + status.hDx;
					rtn.maxYM = status.cy + status.hDy;
				}
				else
				{
					// Failure values: counts of -1 and empty arrays mark missing data, while
					// ratios of 1 and zero bounds act as neutral fillers.
					rtn.XBotCount = -1;
					rtn.XBotIDs = new int[0];
					rtn.ZoneState = ZONESTATE.UNKNOWN;
					rtn.XBotCountOnBorder = -1;
					rtn.XBotIDsOnBorder = new int[0];
					rtn.SpeedOverrideMode = ZONEOVERRIDEMODE.RATIO;
					rtn.SpeedOverrideRatio = 1f;
					rtn.AccelerationOverrideRatio = 1f;
					rtn.IntersectionXbotLimit = 0;
					rtn.MaxZHeightLimit = 1f;
					rtn.minXM = 0;
					rtn.minYM = 0;
					rtn.maxXM = 0;
					rtn.maxYM = 0;
				}
				return rtn;
			}
			catch (Exception)
			{
				// The exception path sets the same values as the failure branch, except the border
				// count, border IDs and override mode, which keep their defaults.
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.XBotCount = -1;
				rtn.XBotIDs = new int[0];
				rtn.ZoneState = ZONESTATE.UNKNOWN;
				rtn.SpeedOverrideRatio = 1f;
				rtn.AccelerationOverrideRatio = 1f;
				rtn.IntersectionXbotLimit = 0;
				rtn.MaxZHeightLimit = 1f;
				rtn.minXM = 0;
				rtn.minYM = 0;
				rtn.maxXM = 0;
				rtn.maxYM = 0;
				return rtn;
			}
		}

		public PMCRTN SavePMCConfigXMLFile(string path)
		{
			try
			{
				byte[] configXml;
				// The XML bytes are fetched first; a non-ALLOK reply is returned as it is and no
				// file is written.
				PMCRTN rtn = (PMCRTN)Tm4a.GetPMCConfigXML(out configXml);
				if (rtn != PMCRTN.ALLOK)
				{
					return rtn;
				}
				new FileWriter();
				// A false result from the file writer becomes SAVE_FILE_FAILED, which keeps file
				// errors apart from controller codes.
				if (FileWriter.SaveBytesToFile(path, configXml))
				{
					return PMCRTN.ALLOK;
				}
				return PMCRTN.SAVE_FILE_FAILED;
			}
			catch
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN EnterServiceMode()
		{
			try
			{
				// Argument 0 is sent here and 1 in ExitServiceMode; nothing else separates the two
				// calls.
				return (PMCRTN)Tm4a.SetPMC2Service(0);
			}
			catch
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN ExitServiceMode()
		{
			try
			{
				return (PMCRTN)Tm4a.SetPMC2Service(1);
			}
			catch
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SectorControl(int sectorID, SECTOROPERATION sectorOperation)
		{
			try
			{
				return (PMCRTN)Tm4a.SectorControl(sectorID, (int)sectorOperation);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SectorRecover(int sectorID)
		{
			try
			{
				return (PMCRTN)Tm4a.SectorRecover(sectorID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public SectorStatusReturn GetSectorStatus(int sectorID)
		{
			SectorStatusReturn rtn = new SectorStatusReturn();
			try
			{
				TM4ASectorStatus status;
				rtn.PmcRtn = (PMCRTN)Tm4a.GetSectorStatus(sectorID, out status);
				// Decoded the same way as GetZoneStatus, with IDs copied by xNum and the border
				// count clamped to 0..250; this reply has no override or bounds fields.
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					rtn.XBotCount = status.xNum;
					rtn.SectorState = (SECTORSTATE)status.state;
					rtn.XBotIDs = new int[status.xNum];
					for (int i = 0; i < status.xNum; i++)
					{
						rtn.XBotIDs[i] = status.xbotID[i];
					}

					if (status.xNumP <= 250 && status.xNumP >= 0)
					{
						rtn.XBotCountOnBorder = status.xNumP;
					}
					else
					{
						rtn.XBotCountOnBorder = 0;
					}
					rtn.XBotIDsOnBorder = new int[rtn.XBotCountOnBorder];
					for (int i = 0; i < rtn.XBotCountOnBorder; i++)
					{
						rtn.XBotIDsOnBorder[i] = status.xbotIDP[i];
					}
				}
				else
				{
					// The failure and exception paths set identical values: counts of -1, empty
					// arrays and state UNKNOWN.
					rtn.XBotCount = -1;
					rtn.XBotIDs = new int[0];
					rtn.SectorState = SECTORSTATE.UNKNOWN;
					rtn.XBotCountOnBorder = -1;
					rtn.XBotIDsOnBorder = new int[0];
				}
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.XBotCount = -1;
				rtn.XBotIDs = new int[0];
				rtn.SectorState = SECTORSTATE.UNKNOWN;
				rtn.XBotCountOnBorder = -1;
				rtn.XBotIDsOnBorder = new int[0];
				return rtn;
			}
		}

		public ReadExternalSignalRtn ReadExternalDigitalInput()
		{
			ReadExternalSignalRtn rtn = new ReadExternalSignalRtn();
			try
			{
				uint signal;
				rtn.PmcRtn = (PMCRTN)Am4a.ReadExtDigitalInput(out signal);
				// Only a raw value of exactly 1 reads as true; 0 and every other value read as
				// false.
				rtn.Signal = signal == 1;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.Signal = false;
				return rtn;
			}
		}

		public PMCRTN WriteExternalDigitalOutput(bool signal)
		{
			try
			{
				// The bool is sent as 1 or 0.
				return (PMCRTN)Am4a.WriteExtDigitalOutput((uint)(signal ? 1 : 0));
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public GetPMCTimeRtn GetPMCTime()
		{
			GetPMCTimeRtn rtn = new GetPMCTimeRtn();
			try
			{
				TM4ATimeStruct time;
				rtn.PmcRtn = (PMCRTN)Tm4a.GetPMCTime(out time);
				// The DateTime constructor throws on out-of-range fields such as month 0; the
				// catch then reports EXCEPTION with DateTime's default value.
				rtn.PmcTime = new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.PmcTime = new DateTime();
				return rtn;
			}
		}

		public PMCRTN SetPMCTime(DateTime time)
		{
			try
			{
				// Seconds is the finest field copied, so milliseconds are dropped, and
				// DateTime.Kind is ignored, so no time-zone conversion takes place.
				TM4ATimeStruct pmcTime = new TM4ATimeStruct();
				pmcTime.year = time.Year;
				pmcTime.month = time.Month;
				pmcTime.day = time.Day;
				pmcTime.hour = time.Hour;
				pmcTime.minute = time.Minute;
				pmcTime.second = time.Second;
				return (PMCRTN)Tm4a.SetPMCTime(pmcTime);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN ResetXbotIDs()
		{
			try
			{
				return (PMCRTN)Tm4a.ResetXbotIDs();
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DeleteLogInfo(LOGTYPE logType)
		{
			try
			{
				return (PMCRTN)Tm4a.DeleteErrLogInfo((int)logType);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SetTrajectory(int trajectoryID, double timeInterval, TrajectoryAxesDefinition axesDefinition, string trajectory)
		{
			try
			{
				// Axis flags are sent by position in the order X, Y, Z, Rx, Ry, Rz, digital input;
				// this order fixes which flag the layer sees in each slot.
				bool[] axes = new bool[] { axesDefinition.XAxis, axesDefinition.YAxis, axesDefinition.ZAxis, axesDefinition.RxAxis, axesDefinition.RyAxis, axesDefinition.RzAxis, axesDefinition.DigitalInput };
				// The time interval is narrowed to float, and the trailing 0 is fixed by this
				// wrapper.
				return (PMCRTN)Tm4a.SetTrajectory(trajectoryID, (float)timeInterval, axes, trajectory, 0);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SetGridTable(double xBottomLeft, double yBottomLeft, double xStep, double yStep, int xLen, int yLen, COMPENSATIONTYPE type, double[,,] data)
		{
			try
			{
				TM4AGridCompTable table = new TM4AGridCompTable();
				table.type = (int)type;
				table.yLen = yLen;
				table.xLen = xLen;
				table.xBottomLeft = (float)xBottomLeft;
				table.yBottomLeft = (float)yBottomLeft;
				table.intX = (float)xStep;
				table.intY = (float)yStep;
				// Six compensation planes, one per axis index 0..5, each with a fixed 450 by 450
				// float buffer whatever xLen and yLen are.
				table.comp = new TM4AGridCompData[6];
				for (int axis = 0; axis < 6; axis++)
				{
					table.comp[axis].data = new float[450, 450];
				}
				// data is indexed [axis, x, y] and must cover 6 by xLen by yLen; a smaller array,
				// or xLen or yLen above 450, throws IndexOutOfRangeException and the catch reports
				// EXCEPTION. Cells beyond xLen and yLen stay 0.
				for (int x = 0; x < table.xLen; x++)
				{
					for (int y = 0; y < table.yLen; y++)
					{
						for (int axis = 0; axis < 6; axis++)
						{
							table.comp[axis].data[x, y] = (float)data[axis, x, y];
						}
					}
				}
				return (PMCRTN)Tm4a.SetGridCompensation(table);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN CouplingCompensationControl(int xbotID, bool enable)
		{
			try
			{
				return (PMCRTN)Tm4a.CouplingCompensationControl(xbotID, enable);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SaveDesignFileToPC(int designID, string filePath)
		{
			try
			{
				byte[] design;
				// Same flow as SavePMCConfigXMLFile: a controller error code passes through, and a
				// write failure becomes SAVE_FILE_FAILED.
				PMCRTN rtn = (PMCRTN)Am4a.GetDesignFromPMC(designID, out design);
				if (rtn != PMCRTN.ALLOK)
				{
					return rtn;
				}
				new FileWriter();
				if (FileWriter.SaveBytesToFile(filePath, design))
				{
					return PMCRTN.ALLOK;
				}
				return PMCRTN.SAVE_FILE_FAILED;
			}
			catch
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Sends null as the motion override, where the next overload sends a filled structure.
		/// This method has no try/catch, so exceptions from the layer reach the caller.
		/// </summary>
		public PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID = 0, bool waitForFreeBay = false, double xOffset = 0, double yOffset = 0, double rzOffset = 0, int routeID = 0)
		{
			return (PMCRTN)Am4a.SendXbotToStation(cmdLabel, xbotID, stationID, bayID, waitForFreeBay, null, xOffset, yOffset, rzOffset, routeID);
		}

		public PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, bool waitForFreeBay = false, double xOffset = 0, double yOffset = 0, double rzOffset = 0, int routeID = 0)
		{
			// The override structure carries final speed, maximum speed and maximum acceleration;
			// bay, offsets and route are forwarded unchanged.
			AM4AMotionOverrideStruct motionOverride = new AM4AMotionOverrideStruct();
			motionOverride.finalSpeedMpS = finalSpeedMetersPs;
			motionOverride.maxSpeedMpS = maxSpeedMetersPs;
			motionOverride.maxAccelMpS = maxAccelerationMetersPs2;
			return (PMCRTN)Am4a.SendXbotToStation(cmdLabel, xbotID, stationID, bayID, waitForFreeBay, motionOverride, xOffset, yOffset, rzOffset, routeID);
		}

		public BayXbotId GetIdleXbotIdInBay(int stationID, int bayID)
		{
			// The filter holds only XBOT_IDLE; GetAnyXbotIdInBay sends an empty filter array
			// instead.
			return GetXbotIdInBay(stationID, bayID, new XBOTSTATE[] { XBOTSTATE.XBOT_IDLE });
		}

		public BayXbotId GetAnyXbotIdInBay(int stationID, int bayID)
		{
			return GetXbotIdInBay(stationID, bayID, new XBOTSTATE[0]);
		}

		/// <summary>
		/// No exception handling here, so layer failures propagate. BayId repeats the requested bay
		/// rather than a value read back.
		/// </summary>
		public BayXbotId GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates)
		{
			BayXbotId rtn = new BayXbotId();
			int xbotID;
			rtn.PmcRtn = (PMCRTN)Am4a.GetXbotIdInBay(stationID, bayID, filterStates, out xbotID);
			rtn.XbotId = xbotID;
			rtn.BayId = bayID;
			return rtn;
		}

		public StationXbotIds GetIdleXbotIdsInStation(int stationID)
		{
			return GetXbotIdsInStation(stationID, new XBOTSTATE[] { XBOTSTATE.XBOT_IDLE });
		}

		public StationXbotIds GetAnyXbotIdsInStation(int stationID)
		{
			return GetXbotIdsInStation(stationID, new XBOTSTATE[0]);
		}

		public StationXbotIds GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates)
		{
			StationXbotIds rtn = new StationXbotIds();
			AM4AStationXbotIds stationIds;
			// The bay map is converted whatever PmcRtn is, and entries keep the map's order.
			rtn.PmcRtn = (PMCRTN)Am4a.GetXbotIdsInStation(stationID, filterStates, out stationIds);
			rtn.StationId = stationIds.stationID;
			rtn.BayXbotIds = new BayXbotId[stationIds.bayXbotMap.Count];
			for (int i = 0; i < stationIds.bayXbotMap.Count; i++)
			{
				rtn.BayXbotIds[i] = new BayXbotId();
				rtn.BayXbotIds[i].XbotId = stationIds.bayXbotMap[i].xbotID;
				rtn.BayXbotIds[i].BayId = stationIds.bayXbotMap[i].bayID;
			}
			return rtn;
		}

		public AllStationXbotIds GetAnyXbotIdsInAllStations()
		{
			return GetXbotIdsInAllStations(new XBOTSTATE[0]);
		}

		public AllStationXbotIds GetXbotIdsInAllStations(XBOTSTATE[] filterStates)
		{
			AllStationXbotIds rtn = new AllStationXbotIds();
			AM4AStationXbotIds[] allStationIds;
			// One call returns every station, so each per-station entry copies the overall PmcRtn.
			rtn.PmcRtn = (PMCRTN)Am4a.GetAllStationXbotIds(filterStates, out allStationIds);
			rtn.StationXbotIds = new StationXbotIds[allStationIds.Length];
			for (int i = 0; i < allStationIds.Length; i++)
			{
				rtn.StationXbotIds[i] = new StationXbotIds();
				rtn.StationXbotIds[i].PmcRtn = rtn.PmcRtn;
				rtn.StationXbotIds[i].StationId = allStationIds[i].stationID;
				rtn.StationXbotIds[i].BayXbotIds = new BayXbotId[allStationIds[i].bayXbotMap.Count];
				for (int j = 0; j < allStationIds[i].bayXbotMap.Count; j++)
				{
					rtn.StationXbotIds[i].BayXbotIds[j].XbotId = allStationIds[i].bayXbotMap[j].xbotID;
					rtn.StationXbotIds[i].BayXbotIds[j].BayId = allStationIds[i].bayXbotMap[j].bayID;
				}
			}
			return rtn;
		}

		public TargetStation GetXbotTargetStation(int xbotID)
		{
			TargetStation rtn = new TargetStation();
			int stationID, bayID;
			// Station and bay are read back together; there is no exception handling here.
			rtn.PmcRtn = (PMCRTN)Am4a.GetXbotTargetStation(xbotID, out stationID, out bayID);
			rtn.StationId = stationID;
			rtn.BayId = bayID;
			return rtn;
		}

		public PMCRTN AutodriveOntoRails(int[] xbotIDs)
		{
			// Sends zeros for speed, acceleration, region type and region ID; the overloads below
			// fill in whichever of these the caller supplies.
			return (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, 0f, 0f, 0, 0);
		}

		public PMCRTN AutodriveOntoRails(int[] xbotIDs, double maxSpeed, double maxAccel)
		{
			return (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, (float)maxSpeed, (float)maxAccel, 0, 0);
		}

		public PMCRTN AutodriveOntoRails(int[] xbotIDs, ROUTINGREGIONTYPE regionType, int regionID)
		{
			return (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, 0f, 0f, (int)regionType, regionID);
		}

		public PMCRTN AutodriveOntoRails(int[] xbotIDs, ROUTINGREGIONTYPE regionType, int regionID, double maxSpeed, double maxAccel)
		{
			return (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, (float)maxSpeed, (float)maxAccel, (int)regionType, regionID);
		}

		public PMCRTN RecoverAccidentXbotToRail(int xbotID, float mvel, float macc)
		{
			return (PMCRTN)Am4a.RecoverAccidentXbotToRail(xbotID, mvel, macc);
		}

		public StationIDsRtn GetStationIDs()
		{
			StationIDsRtn rtn = new StationIDsRtn();
			// The out argument fills the public array field directly; this method has no catch.
			rtn.PmcRtn = (PMCRTN)Am4a.GetStationIDs(out rtn.StationIDs);
			return rtn;
		}

		public StationIDsMultiPMCRtn GetStationIDsMultiPMC()
		{
			StationIDsMultiPMCRtn rtn = new StationIDsMultiPMCRtn();
			rtn.PmcRtn = (PMCRTN)Am4a.GetStationIDsMultiPMC(out rtn.StationIDs);
			return rtn;
		}

		public StationConfigRtn GetStationConfig(int stationID)
		{
			StationConfigRtn rtn = new StationConfigRtn();
			AM4AStationConfigStruct config;
			rtn.PmcRtn = (PMCRTN)Am4a.GetStationConfig(stationID, out config);
			// On failure the method returns before StationID, name and bays are set, so those
			// fields keep their defaults.
			if (rtn.PmcRtn != PMCRTN.ALLOK)
			{
				return rtn;
			}
			rtn.StationID = stationID;
			// The reply's bay count sizes both the array and the copy loop.
			rtn.BayConfig = new BayConfig[config.bayCount];
			rtn.StationName = config.stationName;
			for (int i = 0; i < config.bayCount; i++)
			{
				rtn.BayConfig[i].BayID = config.bayInfo[i].bayID;
				rtn.BayConfig[i].XPos = config.bayInfo[i].xPos;
				rtn.BayConfig[i].YPos = config.bayInfo[i].yPos;
			}
			return rtn;
		}

		public XbotOnRailRtn CheckXbotOnRail(int xbotID)
		{
			bool onRail;
			XbotOnRailRtn rtn = new XbotOnRailRtn();
			rtn.PmcRtn = (PMCRTN)Am4a.CheckXbotOnRail(xbotID, out onRail);
			rtn.OnRail = onRail;
			return rtn;
		}

		public HardwareErrorsRtn GetPMCErrorCode()
		{
			int[] errorCodes;
			// Error codes are passed through unchanged; a layer exception reaches the caller
			// because there is no catch.
			PMCRTN pmcRtn = (PMCRTN)Tm4a.GetPMCErrorCode(out errorCodes);
			HardwareErrorsRtn rtn = new HardwareErrorsRtn();
			rtn.PmcRtn = pmcRtn;
			rtn.ErrorCodes = errorCodes;
			return rtn;
		}

		public FlywayIDs GetAllFailedFlyways()
		{
			FlywayIDs rtn = new FlywayIDs();
			try
			{
				// Count and flyway IDs are written straight into rtn; on exception only PmcRtn
				// changes.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetAllAccidentFlyways(out rtn.FlywayCount, out rtn.FlywayIDsArray);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN RecoverFailedFlyway(int flywayID)
		{
			try
			{
				return (PMCRTN)Tm4a.RecoverAccidentFlyway(flywayID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public FlywaySerialNumberRtn GetFlywaySerialNumber(int flywayID)
		{
			FlywaySerialNumberRtn rtn = new FlywaySerialNumberRtn();
			try
			{
				// The serial number comes back as a low part and a high part, both stored without
				// being combined.
				rtn.PmcRtn = (PMCRTN)Tm4a.GetFlywaySerialNo(flywayID, out rtn.SerialNumberLow, out rtn.SerialNumberHigh);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN ActivateXBOTS(ACTIVATIONMODE mode = ACTIVATIONMODE.AUTO_SCAN)
		{
			try
			{
				// mode defaults to AUTO_SCAN and is sent as its integer value.
				return (PMCRTN)Tm4a.InitializeTMS((int)mode);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DeactivateXBOTS()
		{
			try
			{
				return (PMCRTN)Tm4a.TerminateTMS();
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode)
		{
			try
			{
				// Station ID is fixed at 1 in the levitation, mobility and motion wrappers that
				// follow; the caller cannot choose it.
				int stationID = 1;
				return (PMCRTN)Am4a.LandingControl(stationID, xbotID, (int)levMode);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed)
		{
			try
			{
				int stationID = 1;
				return (PMCRTN)Am4a.LandingControl(stationID, xbotID, (int)levMode, (int)levSpeed);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed, double force)
		{
			try
			{
				int stationID = 1;
				// Force is narrowed to float; the three overloads differ only in how many trailing
				// arguments reach LandingControl.
				return (PMCRTN)Am4a.LandingControl(stationID, xbotID, (int)levMode, (int)levSpeed, (float)force);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN LevitationCommandEx(int xbotID, LEVITATEOPTIONS levMode, int stereotypeID, ushort cmdLabel, LEVITATIONSPEED levSpeed, double timeoutSecs, double liftForceN = 0, double pressForceN = 0, double settleDelaySecs = 0)
		{
			try
			{
				// The extended parameter block is filled field by field, and zero forces or delay
				// are sent as given. The reply written to reply is discarded, so only the return
				// code is kept.
				AM4A.AM4ALevitationCtrlExParams levParams = new AM4A.AM4ALevitationCtrlExParams();
				levParams.mover_id = xbotID;
				levParams.signal = (int)levMode;
				levParams.stereotypeID = stereotypeID;
				levParams.cmdLabel = cmdLabel;
				levParams.speedLevel = (int)levSpeed;
				levParams.liftForce = liftForceN;
				levParams.pressForce = pressForceN;
				levParams.settleDelay = settleDelaySecs;
				levParams.timeout = timeoutSecs;
				int reply;
				return (PMCRTN)Am4a.LevitationControlEx(levParams, out reply);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public ExtendedMotionStatusRtn GetLevitationStatusEx(int xbotID)
		{
			ExtendedMotionStatusRtn rtn = new ExtendedMotionStatusRtn();
			try
			{
				AM4A.AM4ALevitationStatusExReply reply;
				// Procedure and state are cast to enums, while ProcedureError stays a raw value.
				rtn.PmcRtn = (PMCRTN)Am4a.QueryLevitationStatusEx(xbotID, out reply);
				rtn.Procedure = (EXTENDEDMOTIONPROCEDURE)reply.procedure;
				rtn.ProcedureState = (EXTENDEDMOTIONSTATE)reply.procedureState;
				rtn.ProcedureError = reply.procedureError;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN MobilityControl(int xbotID, MOBILITYOPTIONS mobilityMode, LEVITATIONSPEED speed = LEVITATIONSPEED.APPROX_400MS)
		{
			try
			{
				int stationID = 1;
				// speed defaults to APPROX_400MS and is sent as its integer value.
				return (PMCRTN)Am4a.MobilityControl(stationID, xbotID, (int)mobilityMode, (int)speed);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MotionRtn LinearMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, LINEARPATHTYPE pathType, double targetXmeters, double targetYmeters, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, double cornerRadius = 0)
		{
			AM4ALinearParams linearParams = new AM4ALinearParams();
			linearParams.posX = targetXmeters;
			linearParams.posY = targetYmeters;
			// mvel holds the maximum speed and vel the final speed; macc is the maximum
			// acceleration.
			linearParams.mvel = maxSpeedMetersPs;
			linearParams.vel = finalSpeedMetersPs;
			linearParams.macc = maxAccelerationMetersPs2;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				// Travel time is written straight into rtn by the out argument; cornerRadius
				// defaults to 0.
				rtn.PmcRtn = (PMCRTN)Am4a.Move2PositionLinear(cmdLabel, stationID, xbotID, (int)positionMode, (int)pathType, linearParams, out rtn.TravelTimeSecs, cornerRadius);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn XYRzMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, double targetXmeters, double targetYmeters, double targetRzRadians, double maxXYSpeedMetersPs, double maxXYAccelerationMetersPs2, double maxRzSpeedRadiansPs, double maxRzAccelerationRadiansPs2)
		{
			AM4AXYRzParams motionParams = new AM4AXYRzParams();
			motionParams.posX = targetXmeters;
			motionParams.posY = targetYmeters;
			motionParams.targetRz = targetRzRadians;
			motionParams.xyVel = maxXYSpeedMetersPs;
			motionParams.xyAccel = maxXYAccelerationMetersPs2;
			motionParams.rzVel = maxRzSpeedRadiansPs;
			motionParams.rzAccel = maxRzAccelerationRadiansPs2;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				// Position and rotation targets travel in one block, with separate speed and
				// acceleration limits for XY and Rz.
				rtn.PmcRtn = (PMCRTN)Am4a.Move2PositionXYRz(cmdLabel, stationID, xbotID, (int)positionMode, motionParams, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn LinearSingleAxisMotionSI(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos, double finalSpeed, double maxSpeed, double maxAcceleration, bool hasPriority = false)
		{
			AM4AAxisP2PParams axisParams = new AM4AAxisP2PParams();
			axisParams.tPos = targetPos;
			axisParams.mvel = (float)maxSpeed;
			axisParams.endV = (float)finalSpeed;
			axisParams.macc = (float)maxAcceleration;
			axisParams.axisID = (int)axis;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				// The unsigned label is cast to int, and the priority flag is sent as 1 or 0; a
				// label above int.MaxValue wraps to a negative value in the default unchecked
				// context.
				rtn.PmcRtn = (PMCRTN)Am4a.LinearSingleAxesMotion((int)cmdLabel, stationID, xbotID, (int)positionMode, axisParams, out rtn.TravelTimeSecs, hasPriority ? 1 : 0);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn LinearSingleAxisMotionCompensatedSI(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos, double finalSpeed, double maxSpeed, double maxAcceleration, bool hasPriority = false)
		{
			AM4AAxisP2PParams axisParams = new AM4AAxisP2PParams();
			axisParams.tPos = targetPos;
			axisParams.mvel = (float)maxSpeed;
			axisParams.endV = (float)finalSpeed;
			axisParams.macc = (float)maxAcceleration;
			axisParams.axisID = (int)axis;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				// Parameters are packed exactly as in LinearSingleAxisMotionSI; only the layer
				// entry point differs.
				rtn.PmcRtn = (PMCRTN)Am4a.LinearSingleAxesMotionCompensated((int)cmdLabel, stationID, xbotID, (int)positionMode, axisParams, out rtn.TravelTimeSecs, hasPriority ? 1 : 0);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn MoveUntilControlError(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos, double maxSpeed, double maxAcceleration, AXISNAMES ctrlErrAxis, double ctrlErrThreshold)
		{
			AM4AAxisP2PParams axisParams = new AM4AAxisP2PParams();
			axisParams.tPos = targetPos;
			axisParams.mvel = (float)maxSpeed;
			// Final speed is forced to 0 for this move.
			axisParams.endV = 0f;
			axisParams.macc = (float)maxAcceleration;
			axisParams.axisID = (int)axis;
			AM4ATrigEventParams trigger = new AM4ATrigEventParams();
			// One trigger event of type 9 passes the control-error axis and threshold to
			// MoveUntil; the count is fixed at 1.
			trigger.type = 9;
			trigger.count = 1;
			trigger.data.ctrlErrAxisID = (int)ctrlErrAxis;
			trigger.data.ctrlErrThreshold = (float)ctrlErrThreshold;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.MoveUntil((int)cmdLabel, stationID, xbotID, (int)positionMode, axisParams, trigger, out rtn.TravelTimeSecs, 0);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn ArcMotionMetersRadians(ushort cmdLabel, int xbotID, ARCMODE arcMode, ARCTYPE arcType, ARCDIRECTION arcDir, POSITIONMODE positionMode, double XMeters, double YMeters, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, double radiusMeters, double angleRadians)
		{
			AM4ACircleParams arcParams = new AM4ACircleParams();
			arcParams.aDef = (int)arcMode;
			arcParams.arcType = (int)arcType;
			arcParams.dir = (int)arcDir;
			arcParams.ExorCx = XMeters;
			arcParams.EyorCy = YMeters;
			arcParams.mMode = (int)positionMode;
			arcParams.macc = maxAccelerationMetersPs2;
			// Radius and angle share RorA: arc mode 0 stores radiusMeters, CENTERANGLE stores
			// angleRadians, and any other mode leaves RorA at 0 and uses neither.
			if (arcMode == 0)
			{
				arcParams.RorA = radiusMeters;
			}
			else if (arcMode == ARCMODE.CENTERANGLE)
			{
				arcParams.RorA = angleRadians;
			}
			arcParams.endV = finalSpeedMetersPs;
			arcParams.mvel = maxSpeedMetersPs;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.Move2PositionArc(cmdLabel, stationID, xbotID, arcParams, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn SyncMotionSI(int xbotCount, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, double[] finalSpeedsMetersPs, double[] maxSpeedsMetersPs, double[] maxAccelerationMetersPs2)
		{
			MotionRtn rtn = new MotionRtn();
			try
			{
				// Synchronised motion takes 1 to 4 carriers; counts outside that range return
				// INVALIDPARAMS before any array is read.
				if (xbotCount <= 0 || xbotCount > 4)
				{
					rtn.TravelTimeSecs = 0;
					rtn.PmcRtn = PMCRTN.INVALIDPARAMS;
					return rtn;
				}
				// Each listed array must hold at least xbotCount entries; entries beyond the count
				// are ignored.
				if (xbotIDs == null || xbotIDs.Length < xbotCount
					|| targetsXMeters == null || targetsXMeters.Length < xbotCount
					|| targetsYMeters == null || targetsYMeters.Length < xbotCount
					|| finalSpeedsMetersPs == null || finalSpeedsMetersPs.Length < xbotCount
					|| maxSpeedsMetersPs == null || maxSpeedsMetersPs.Length < xbotCount
					|| maxAccelerationMetersPs2 == null || maxAccelerationMetersPs2.Length < xbotCount)
				{
					rtn.TravelTimeSecs = 0;
					rtn.PmcRtn = PMCRTN.INVALIDPARAMS;
					return rtn;
				}

				// One linear block per carrier, matched to xbotIDs by index.
				AM4ALinearParams[] linearParams = new AM4ALinearParams[xbotCount];
				for (int i = 0; i < xbotCount; i++)
				{
					linearParams[i].posX = targetsXMeters[i];
					linearParams[i].posY = targetsYMeters[i];
					linearParams[i].mvel = maxSpeedsMetersPs[i];
					linearParams[i].vel = finalSpeedsMetersPs[i];
					linearParams[i].macc = maxAccelerationMetersPs2[i];
				}
				// The inner try guards only the layer call; both catches give the same EXCEPTION
				// result with zero travel time.
				try
				{
					int stationID = 1;
					rtn.PmcRtn = (PMCRTN)Am4a.SynMotion(stationID, xbotCount, xbotIDs, linearParams, out rtn.TravelTimeSecs);
					return rtn;
				}
				catch (Exception)
				{
					rtn.TravelTimeSecs = 0;
					rtn.PmcRtn = PMCRTN.EXCEPTION;
					return rtn;
				}
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AsyncMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters)
		{
			// Overhang is always false through this entry point.
			return AutoDrivingMotionSI(xbotCount, mode, xbotIDs, targetsXMeters, targetsYMeters, false);
		}

		public PMCRTN AutoDrivingMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, bool isOverhangAllowed = false)
		{
			try
			{
				// The count must be from 1 to 250.
				if (xbotCount <= 0 || xbotCount > 250)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				if (xbotIDs == null || xbotIDs.Length < xbotCount
					|| targetsXMeters == null || targetsXMeters.Length < xbotCount
					|| targetsYMeters == null || targetsYMeters.Length < xbotCount)
				{
					return PMCRTN.INVALIDPARAMS;
				}

				// Targets are paired with xbotIDs by index, and only the first xbotCount entries
				// are used.
				PMCXYPos[] targets = new PMCXYPos[xbotCount];
				for (int i = 0; i < xbotCount; i++)
				{
					targets[i].x = targetsXMeters[i];
					targets[i].y = targetsYMeters[i];
				}
				try
				{
					int stationID = 1;
					return (PMCRTN)Am4a.ASynMotion(stationID, xbotCount, (int)mode, xbotIDs, targets, isOverhangAllowed);
				}
				catch (Exception)
				{
					return PMCRTN.EXCEPTION;
				}
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AutoDrivingMotionSIWithSpeed(int xbotCount, ASYNCOPTIONS mode, double maxSpeed, double maxAccel, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, int zoneID = 0, bool isOverhangAllowed = false)
		{
			try
			{
				// Unlike AutoDrivingMotionSI, a count of 0 passes this check; with 0 the copy loop
				// does nothing.
				if (xbotCount < 0 || xbotCount > 250)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				// Each length check is skipped when its array is null, so a null array is not
				// rejected with INVALIDPARAMS here.
				if ((xbotIDs != null && xbotIDs.Length < xbotCount)
					|| (targetsXMeters != null && targetsXMeters.Length < xbotCount)
					|| (targetsYMeters != null && targetsYMeters.Length < xbotCount))
				{
					return PMCRTN.INVALIDPARAMS;
				}

				PMCXYPos[] targets = new PMCXYPos[xbotCount];
				for (int i = 0; i < xbotCount; i++)
				{
					targets[i].x = targetsXMeters[i];
					targets[i].y = targetsYMeters[i];
				}
				// zoneID defaults to 0, and speed and acceleration are narrowed to float.
				return (PMCRTN)Am4a.AutoDrive(zoneID, xbotCount, (int)mode, (float)maxSpeed, (float)maxAccel, xbotIDs, targets, isOverhangAllowed);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MotionMacroReturn EditMotionMacro(MOTIONMACROOPTIONS motionMacroOption, int motionMacroID)
		{
			MotionMacroReturn rtn = new MotionMacroReturn();
			try
			{
				int stationID = 1;
				// Macro state and stored command count are written into rtn's nested status; the
				// macro ID repeats the argument.
				rtn.PmcRtn = (PMCRTN)Am4a.MotionMacroCtrl((int)motionMacroOption, stationID, motionMacroID, out rtn.motionMacroStatus.macroState, out rtn.motionMacroStatus.storedCommandsCount);
				rtn.motionMacroStatus.macroID = motionMacroID;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN RunMotionMacro(ushort cmdLabel, int motionMacroID, int xbotID)
		{
			try
			{
				int stationID = 1;
				return (PMCRTN)Am4a.RunMacroMotion(cmdLabel, stationID, motionMacroID, xbotID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN WriteXBotPayloadSettings(int xbotID, XBotPayloadSettings payload)
		{
			try
			{
				// Property IDs 1, 2, 3 and 5 match MOVERPROPERTY's PAYLOADKG_1, CGHEIGHTM_2,
				// XDIMENSIONM_3 and YDIMENSIONM_5, and every entry names the same mover.
				AM4AMoverSettings[] settings = new AM4AMoverSettings[4];
				settings[0].propertyID = 1;
				settings[0].value = (float)payload.payloadkg;
				settings[1].propertyID = 2;
				settings[1].value = (float)payload.payloadCGHeightm;
				settings[2].propertyID = 3;
				settings[2].value = (float)payload.payloadDimensionXm;
				settings[3].propertyID = 5;
				settings[3].value = (float)payload.payloadDimensionYm;
				int propertyCount = 4;
				int[] moverIDs = new int[] { xbotID, xbotID, xbotID, xbotID };
				return (PMCRTN)Am4a.SetMoverProperty(propertyCount, moverIDs, settings);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN WriteXBotPayloadSettingsMultiple(int xbotCount, int[] xbotIDs, XBotPayloadSettings[] payloadSettings)
		{
			try
			{
				// Takes 1 to 3 carriers, each giving three property entries.
				if (xbotCount <= 0 || xbotCount > 3)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				if (xbotIDs == null || xbotIDs.Length < xbotCount || payloadSettings == null || payloadSettings.Length < xbotCount)
				{
					return PMCRTN.INVALIDPARAMS;
				}

				// Three entries per carrier in a flat layout, with carrier i using slots 3i to
				// 3i+2. Example: xbotCount 2 with IDs 7 and 9 gives propertyCount 6 and moverIDs
				// 7,7,7,9,9,9.
				int propertyCount = xbotCount * 3;
				int[] moverIDs = new int[propertyCount];
				AM4AMoverSettings[] settings = new AM4AMoverSettings[xbotCount * 4];
				for (int i = 0; i < xbotCount; i++)
				{
					settings[i * 3].propertyID = 1;
					settings[i * 3].value = (float)payloadSettings[i].payloadkg;
					settings[i * 3 + 1].propertyID = 2;
					settings[i * 3 + 1].value = (float)payloadSettings[i].payloadCGHeightm;
					settings[i * 3 + 2].propertyID = 3;
					settings[i * 3 + 2].value = (float)payloadSettings[i].payloadDimensionXm;
					for (int j = 0; j < 3; j++)
					{
						moverIDs[i * 3 + j] = xbotIDs[i];
					}
				}
				try
				{
					return (PMCRTN)Am4a.SetMoverProperty(propertyCount, moverIDs, settings);
				}
				catch (Exception)
				{
					return PMCRTN.EXCEPTION;
				}
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PayloadRtn ReadXBotPayloadSettings(int xbotID)
		{
			PayloadRtn rtn = new PayloadRtn();
			try
			{
				AM4AMoverProperty property = new AM4AMoverProperty();
				rtn.PayloadSettings = new XBotPayloadSettings();
				rtn.PmcRtn = (PMCRTN)Am4a.GetMoverProperty(xbotID, out property);
				// Settings are copied only on ALLOK; otherwise PayloadSettings stays the fresh
				// default object made above.
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					rtn.PayloadSettings.payloadCGHeightm = property.hcg;
					rtn.PayloadSettings.payloadkg = property.payload;
					rtn.PayloadSettings.payloadDimensionXm = property.dimX;
					rtn.PayloadSettings.payloadDimensionYm = property.dimY;
				}
				return rtn;
			}
			catch
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.PayloadSettings = new XBotPayloadSettings();
				return rtn;
			}
		}

		public PMCRTN SetMoverProperties(int propertyCount, MoverProperty[] moverProperties)
		{
			try
			{
				// Takes 1 to 14 property entries per call.
				if (propertyCount <= 0 || propertyCount > 14)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				if (moverProperties == null || moverProperties.Length < propertyCount)
				{
					return PMCRTN.INVALIDPARAMS;
				}

				int[] moverIDs = new int[propertyCount];
				AM4AMoverSettings[] settings = new AM4AMoverSettings[propertyCount];
				// Each entry carries its own mover ID, so one call can mix movers; values are
				// narrowed to float.
				for (int i = 0; i < propertyCount; i++)
				{
					moverIDs[i] = moverProperties[i].moverID;
					settings[i].propertyID = (int)moverProperties[i].propertyID;
					settings[i].value = (float)moverProperties[i].propertyValue;
				}
				try
				{
					return (PMCRTN)Am4a.SetMoverProperty(propertyCount, moverIDs, settings);
				}
				catch (Exception)
				{
					return PMCRTN.EXCEPTION;
				}
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MoverPropertyReturn GetMoverProperties(int moverID, int startingPropertyID = 0)
		{
			MoverPropertyReturn rtn = new MoverPropertyReturn();
			try
			{
				AM4AMoverProperty property = new AM4AMoverProperty();
				rtn.PmcRtn = (PMCRTN)Am4a.GetMoverProperty(moverID, out property);
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					int validCount = 0;
					// Walks property IDs from startingPropertyID up to 7 and packs the results
					// from slot 0. Example: start 5 fills slots 0–2 with properties 5, 6 and 7,
					// sets ValidPropertiesCount to 3, and marks slots 3–7 INVALIDPROPERTY.
					for (int id = startingPropertyID; id < 8; id++)
					{
						MOVERPROPERTY propertyID = (MOVERPROPERTY)id;
						double value;
						switch (propertyID)
						{
							case MOVERPROPERTY.MOVERTYPE_0:
								value = property.mType;
								break;
							case MOVERPROPERTY.PAYLOADKG_1:
								value = property.payload;
								break;
							case MOVERPROPERTY.CGHEIGHTM_2:
								value = property.hcg;
								break;
							case MOVERPROPERTY.XDIMENSIONM_3:
								value = property.dimX;
								break;
							// Reserved IDs report 0 instead of being skipped, so they still take a
							// slot.
							case MOVERPROPERTY.RESERVED_4:
								value = 0;
								break;
							case MOVERPROPERTY.YDIMENSIONM_5:
								value = property.dimY;
								break;
							case MOVERPROPERTY.RESERVED2_6:
								value = 0;
								break;
							case MOVERPROPERTY.MAXACCELERATION_7:
								value = property.mAcc;
								break;
							// Only a negative start reaches this case, and such IDs report -1.
							// Example: start -2 gives IDs -2 and -1 at -1, then 0..5, until the
							// cap of 8 stops the loop.
							default:
								value = -1;
								break;
						}
						rtn.MoverProperties[validCount].moverID = moverID;
						rtn.MoverProperties[validCount].propertyID = propertyID;
						rtn.MoverProperties[validCount].propertyValue = value;
						validCount++;
						// The loop stops at 8 entries, the number of slots the loop below fills.
						if (validCount >= 8)
						{
							break;
						}
					}
					for (int i = validCount; i < 8; i++)
					{
						rtn.MoverProperties[i].propertyID = MOVERPROPERTY.INVALIDPROPERTY;
					}
					rtn.ValidPropertiesCount = validCount;
				}
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double speedZmetersPs, double speedRXradsPs, double speedRYradsPs, double speedRZradsPs)
		{
			AM4AShortAxisParams shortAxisParams = new AM4AShortAxisParams();
			shortAxisParams.pz = targetZmeters;
			shortAxisParams.prx = targetRXrads;
			shortAxisParams.pry = targetRYrads;
			shortAxisParams.prz = targetRZrads;
			shortAxisParams.vz = speedZmetersPs;
			shortAxisParams.vrx = speedRXradsPs;
			shortAxisParams.vry = speedRYradsPs;
			shortAxisParams.vrz = speedRZradsPs;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				// Centre mode 0 is used here; the overload below takes an explicit mode and a
				// rotation centre.
				rtn.PmcRtn = (PMCRTN)Am4a.ShortAxisMotion(cmdLabel, stationID, xbotID, (int)positionMode, 0, shortAxisParams, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, SHORTAXESCENTERMODE centerMode, double centerX, double centerY, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double speedZmetersPs, double speedRXradsPs, double speedRYradsPs, double speedRZradsPs)
		{
			AM4AShortAxisParams shortAxisParams = new AM4AShortAxisParams();
			shortAxisParams.pz = targetZmeters;
			shortAxisParams.prx = targetRXrads;
			shortAxisParams.pry = targetRYrads;
			shortAxisParams.prz = targetRZrads;
			shortAxisParams.vz = speedZmetersPs;
			shortAxisParams.vrx = speedRXradsPs;
			shortAxisParams.vry = speedRYradsPs;
			shortAxisParams.vrz = speedRZradsPs;
			shortAxisParams.rcx = centerX;
			shortAxisParams.rcy = centerY;
			// Only x and y of the rotation centre come from the caller; z is fixed at 0.
			shortAxisParams.rcz = 0;
			MotionRtn rtn = new MotionRtn();
			try
			{
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.ShortAxisMotion(cmdLabel, stationID, xbotID, (int)positionMode, (int)centerMode, shortAxisParams, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads)
		{
			MotionRtn rtn = new MotionRtn();
			try
			{
				// Seven slots: six axes in X, Y, Z, Rx, Ry, Rz order, then a seventh set to 0.
				double[] targets = new double[7];
				targets[0] = targetXmeters;
				targets[1] = targetYmeters;
				targets[2] = targetZmeters;
				targets[3] = targetRXrads;
				targets[4] = targetRYrads;
				targets[5] = targetRZrads;
				targets[6] = 0;
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.SixDofMotion(cmdLabel, stationID, xbotID, targets, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double xyMaxSpeed, double xyMaxAccel, double zMaxSpeed, double rxMaxSpeed, double ryMaxSpeed, double rzMaxSpeed)
		{
			MotionRtn rtn = new MotionRtn();
			try
			{
				AM4A6DOFParams sixDofParams = new AM4A6DOFParams();
				// Same seven-slot pose layout as the overload above, plus XY, Z and rotation speed
				// limits.
				sixDofParams.pos = new double[7];
				sixDofParams.pos[0] = targetXmeters;
				sixDofParams.pos[1] = targetYmeters;
				sixDofParams.pos[2] = targetZmeters;
				sixDofParams.pos[3] = targetRXrads;
				sixDofParams.pos[4] = targetRYrads;
				sixDofParams.pos[5] = targetRZrads;
				sixDofParams.pos[6] = 0;
				sixDofParams.macc = xyMaxAccel;
				sixDofParams.mvel = xyMaxSpeed;
				sixDofParams.vrx = rxMaxSpeed;
				sixDofParams.vry = ryMaxSpeed;
				sixDofParams.vrz = rzMaxSpeed;
				sixDofParams.vz = zMaxSpeed;
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.SixDofMotionVel(cmdLabel, stationID, xbotID, sixDofParams, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.TravelTimeSecs = 0;
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN StopMotion(int xbotID)
		{
			try
			{
				int stationID = 1;
				return (PMCRTN)Am4a.StopCarrier(stationID, xbotID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MotionBufferReturn MotionBufferControl(int xbotID, MOTIONBUFFEROPTIONS bufferOption)
		{
			try
			{
				// The buffer snapshot is copied field by field; xbotID repeats the argument rather
				// than a value read back.
				MotionBufferReturn rtn = new MotionBufferReturn();
				AM4AMBufferStatus status = new AM4AMBufferStatus();
				int stationID = 1;
				rtn.PmcRtn = (PMCRTN)Am4a.MotionBufferCtrl(stationID, xbotID, (int)bufferOption, out status);
				rtn.motionBufferStatus.bufferedMotionCount = status.motionNum;
				rtn.motionBufferStatus.firstBufferedMotionCmdLabel = status.nextLB;
				rtn.motionBufferStatus.lastBufferedMotionCmdLabel = status.lastLB;
				rtn.motionBufferStatus.isBufferBlocked = status.isBlocked;
				rtn.motionBufferStatus.xbotID = xbotID;
				return rtn;
			}
			catch (Exception)
			{
				return new MotionBufferReturn { PmcRtn = PMCRTN.EXCEPTION };
			}
		}

		public GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, int xbotCount, int[] xbotIDs)
		{
			GroupCtrlReturn rtn = new GroupCtrlReturn();
			try
			{
				// IDs are checked only when groupOption is 0; any other option goes ahead even
				// with a null or short array. Example: option 0 with xbotCount 3 and two IDs
				// returns INVALIDPARAMS with no call.
				if ((xbotIDs != null && xbotIDs.Length >= xbotCount) || groupOption != 0)
				{
					int stationID = 1;
					// Status, member count and member IDs are written straight into rtn.groupInfo;
					// this overload fixes the bond option at 0.
					rtn.PmcRtn = (PMCRTN)Am4a.XGroupCtrl((int)groupOption, stationID, 0, groupID, xbotCount, xbotIDs, out rtn.groupInfo.groupStatus, out rtn.groupInfo.groupMembersCount, out rtn.groupInfo.groupMembersIDs);
					rtn.groupInfo.groupID = groupID;
					return rtn;
				}
				rtn.PmcRtn = PMCRTN.INVALIDPARAMS;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, GROUPBONDOPTIONS bondOption, int xbotCount, int[] xbotIDs)
		{
			GroupCtrlReturn rtn = new GroupCtrlReturn();
			try
			{
				if ((xbotIDs != null && xbotIDs.Length >= xbotCount) || groupOption != 0)
				{
					int stationID = 1;
					// Same as the previous overload, except that the caller's bond option is
					// forwarded.
					rtn.PmcRtn = (PMCRTN)Am4a.XGroupCtrl((int)groupOption, stationID, (int)bondOption, groupID, xbotCount, xbotIDs, out rtn.groupInfo.groupStatus, out rtn.groupInfo.groupMembersCount, out rtn.groupInfo.groupMembersIDs);
					rtn.groupInfo.groupID = groupID;
					return rtn;
				}
				rtn.PmcRtn = PMCRTN.INVALIDPARAMS;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN BondXbotGroup(int groupID, bool isBond, GROUPBONDOPTIONS bondoptions)
		{
			try
			{
				int stationID = 1;
				int outGroupID;
				int groupMembersCount;
				int[] groupMembersIDs;
				// Chooses BONDGROUP or UNBONDGROUP; only the group ID is sent, with no member
				// list.
				GROUPOPTIONS groupOption = isBond ? GROUPOPTIONS.BONDGROUP : GROUPOPTIONS.UNBONDGROUP;
				// The returned group ID, count and members are discarded.
				return (PMCRTN)Am4a.XGroupCtrl((int)groupOption, stationID, (int)bondoptions, groupID, 0, null, out outGroupID, out groupMembersCount, out groupMembersIDs);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public GroupCtrlReturn GetGroupStatus(int groupID)
		{
			GroupCtrlReturn rtn = new GroupCtrlReturn();
			try
			{
				int stationID = 1;
				// Option 6 queries status; no members are sent.
				int queryGroupStatus = 6;
				rtn.groupInfo.groupID = groupID;
				rtn.PmcRtn = (PMCRTN)Am4a.XGroupCtrl(queryGroupStatus, stationID, 0, groupID, 0, null, out rtn.groupInfo.groupStatus, out rtn.groupInfo.groupMembersCount, out rtn.groupInfo.groupMembersIDs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Send control command with Xbot IDs to bond them to move in a group or unbond them to move indepentently.
		/// The Xbots specified in group ID of "group" are erased from memory. If any Xbots remain that are not 
		/// specified in GroupID, they will make a new group, so the groupID will not be the same as during bondCtrl.
		/// </summary>
		/// <param name="groupID">
		/// The group ID of the group in bondCtrl
		/// </param>
		/// <param name="xbotCount">
		/// Specify the length of xbotIDs array
		/// </param>
		/// <param name="xbotIDs">
		/// xbotIDs of Xbots to bond into a group
		/// </param>
		public PMCRTN CreateXbotGroup(int groupID, int xbotCount, int[] xbotIDs)
		{
			try
			{
				int _stationID = 1; // Must be 1
				int _outGroupID;
				int _groupMembersCount;
				int[] _groupMembersIDs;
				// Option 0 creates the group, and the bond option is fixed at SIXDOF_DECOUPLED,
				// unlike GroupControl, where the caller chooses it.
				int _createGroup = 0;
				GROUPBONDOPTIONS _bondOptions = GROUPBONDOPTIONS.SIXDOF_DECOUPLED;

				int ret = Am4a.XGroupCtrl(_createGroup, _stationID, (int)_bondOptions,
									groupID, xbotCount, xbotIDs, out _outGroupID,
									out _groupMembersCount, out _groupMembersIDs);
				return ((PMCRTN)ret);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DeleteXbotGroup(int groupID)
		{
			try
			{
				int _stationID = 1; // Must be 1
				int _outGroupID;
				int _groupMemberCount = 0;
				int[] _groupMembersIDs = null;
				int _bondOption = 0;
				// Option 1 deletes the group, sending the zero count and null array set just
				// above; the outputs are discarded.
				int _deleteGroup = 1;

				int ret = Am4a.XGroupCtrl(_deleteGroup, _stationID, _bondOption,
									groupID, _groupMemberCount, _groupMembersIDs, out _outGroupID,
									out _groupMemberCount, out _groupMembersIDs);
				return ((PMCRTN)ret);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN BlockXbotGroup(int groupID, bool isBlock)
		{
			try
			{
				int _stationID = 1; // Must be 1
				int _outGroupID;
				int _groupMemberCount = 0;
				int[] _groupMembersIDs = null;
				int _bondOption = 0;

				// Blocks or releases the motion buffers of all group members in one call.
				GROUPOPTIONS _groupOption = (isBlock) ? GROUPOPTIONS.BLOCKMEMBERSBUFFER : GROUPOPTIONS.RELEASEMEMBERSBUFFER;
				int ret = Am4a.XGroupCtrl((int)_groupOption, _stationID, _bondOption,
									groupID, _groupMemberCount, _groupMembersIDs, out _outGroupID,
									out _groupMemberCount, out _groupMembersIDs);
				return ((PMCRTN)ret);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}


		/// <summary>
		/// Retrieves the specified Xbot's status and feedback position.
		/// </summary>
		/// <param name="xbotID"> Xbot ID of xbot whose status to retrieve</param>
		public XBotStatus GetXbotStatus(int xbotID)
		{
			try
			{
				XBotStatus rtn = new XBotStatus();
				// Feedback option 0 is fixed here; the overload that takes FEEDBACKOPTION sends
				// the caller's choice.
				rtn.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, 0, out AM4AXBOTStatusEx status);
				// FeedbackPositionSI is always allocated with six zeros, so callers can index it
				// even when PmcRtn is not ALLOK.
				rtn.FeedbackPositionSI = new double[6];

				XBotStatus xbotstatus = rtn;
				if (xbotstatus.PmcRtn == PMCRTN.ALLOK)
				{
					xbotstatus.cmdLabel = (ushort)status.cmdLabel;
					// Any positive force-mode status counts as being in force mode.
					if (status.FMSta > 0)
					{
						xbotstatus.inForceMode = true;
					}
					else
					{
						xbotstatus.inForceMode = false;
					}
					xbotstatus.XBOTState = (XBOTSTATE)status.XBOTSta;

					// Only the first six feedback entries are copied.
					for (int i = 0; i < 6; i++)
					{
						xbotstatus.FeedbackPositionSI[i] = status.FBPos[i];
					}

					// The blocked and connected flags are true only for a raw value of exactly 1.
					if (status.isBlocked == 1)
					{
						xbotstatus.isMotionBufferBlocked = true;
					}
					else
					{
						xbotstatus.isMotionBufferBlocked = false;
					}

					//buffered motion related
					xbotstatus.bufferedMotionCount = status.motionNum;

					//group related status
					if (status.isConnected == 1)
					{
						xbotstatus.isConnectedToGroup = true;
					}
					else
					{
						xbotstatus.isConnectedToGroup = false;
					}

					xbotstatus.connectedGroupID = status.ConGID;

					//mover properties
					xbotstatus.stereotypeID = status.stereotypeID;
					xbotstatus.moverType = (XBOTTYPE)status.mType;
				}

				rtn = xbotstatus;
				return rtn;
			}
			catch
			{
				return new XBotStatus { PmcRtn = PMCRTN.EXCEPTION, FeedbackPositionSI = new double[6] };
			}
		}

		public AllXBotInfo GetAllXbotInfo(ALLXBOTSFEEDBACKOPTION feedbackOption = ALLXBOTSFEEDBACKOPTION.POSITION)
		{
			try
			{
				// The feedback option defaults to POSITION.
				int option = (int)feedbackOption;
				AllXBotInfo rtn = new AllXBotInfo();
				rtn.AllXbotInfoList = new List<XBotInfo>();
				TM4AAllMoverPos allPositions;
				rtn.PmcRtn = (PMCRTN)Tm4a.GetAllMoversPos(out allPositions, option);
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					// One XBotInfo per reported mover; on a non-ALLOK reply the list stays empty
					// but is not null.
					for (int i = 0; i < allPositions.mover_number; i++)
					{
						XBotInfo info = new XBotInfo();
						info.XPos = allPositions.info[i].pos.x;
						info.YPos = allPositions.info[i].pos.y;
						info.ZPos = allPositions.info[i].pos.z;
						info.RxPos = allPositions.info[i].pos.rx;
						info.RyPos = allPositions.info[i].pos.ry;
						info.RzPos = allPositions.info[i].pos.rz;
						info.XBotState = (XBOTSTATE)allPositions.info[i].xstatus;
						info.XbotType = (XBOTTYPE)allPositions.info[i].mType;
						info.XbotID = allPositions.info[i].xbotID;
						rtn.AllXbotInfoList.Add(info);
					}
				}
				return rtn;
			}
			catch (Exception)
			{
				// On exception AllXbotInfoList is left unset, whereas a failed reply leaves it as
				// an empty list.
				return new AllXBotInfo { PmcRtn = PMCRTN.EXCEPTION };
			}
		}

		/// <summary>
		/// ComVisible(false) keeps this overload out of the COM interface, leaving COM clients the
		/// single-argument form.
		/// </summary>
		[ComVisible(false)]
		public XBotStatus GetXbotStatus(int xbotID, FEEDBACKOPTION feedbackType)
		{
			try
			{
				XBotStatus rtn = new XBotStatus();
				rtn.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, (int)feedbackType, out AM4AXBOTStatusEx status);
				rtn.FeedbackPositionSI = new double[6];

				XBotStatus xbotstatus = rtn;
				if (xbotstatus.PmcRtn == PMCRTN.ALLOK)
				{
					xbotstatus.cmdLabel = (ushort)status.cmdLabel;
					xbotstatus.inForceMode = status.FMSta > 0;
					xbotstatus.XBOTState = (XBOTSTATE)status.XBOTSta;

					for (int i = 0; i < 6; i++)
					{
						xbotstatus.FeedbackPositionSI[i] = status.FBPos[i];
					}

					xbotstatus.isMotionBufferBlocked = status.isBlocked == 1;
					xbotstatus.bufferedMotionCount = status.motionNum;
					xbotstatus.isConnectedToGroup = status.isConnected == 1;
					xbotstatus.connectedGroupID = status.ConGID;
					xbotstatus.stereotypeID = status.stereotypeID;
					xbotstatus.moverType = (XBOTTYPE)status.mType;
				}

				rtn = xbotstatus;
				return rtn;
			}
			catch
			{
				return new XBotStatus { PmcRtn = PMCRTN.EXCEPTION, FeedbackPositionSI = new double[6] };
			}
		}

		/// <summary>
		/// Retrieves IDs of all XBots detected by PMC
		/// </summary>
		public XBotIDs GetXBotIDS()
		{
			XBotIDs retVal;
			retVal = new XBotIDs();
			try
			{
				retVal.PmcRtn = (PMCRTN)Tm4a.GetAbsoluteID(out retVal.XBotCount, out retVal.XBotIDsArray);
				if (retVal.PmcRtn != PMCRTN.ALLOK)
				{
					// Failure is marked by a count of -1 and a null array, not an empty one.
					retVal.XBotCount = -1;
					retVal.XBotIDsArray = null;
				}
				//we need this resize call. output array size is 250 regardless of xobt count
				else if (retVal.XBotCount >= 0)
				{
					Array.Resize(ref retVal.XBotIDsArray, retVal.XBotCount);
				}
				return retVal;
			}
			catch (Exception e1)
			{
				// The exception is written to the console before the same failure values are set.
				Console.WriteLine(e1);
				Console.WriteLine(@"Failed to Get Xbot IDs");
				retVal.PmcRtn = PMCRTN.EXCEPTION;
				retVal.XBotCount = -1;
				retVal.XBotIDsArray = null;
				return retVal;
			}
		}

		public PMCRTN TrajectoryActivation(ushort cmdLabel, int xbotCount, int[] xbotIDs, int[] trajectoryIDs)
		{
			try
			{
				// Takes 1 to 32 carriers, each paired by index with one trajectory ID.
				if (xbotCount <= 0 || xbotCount > 32)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				if (xbotIDs == null || xbotIDs.Length < xbotCount || trajectoryIDs == null || trajectoryIDs.Length < xbotCount)
				{
					return PMCRTN.INVALIDPARAMS;
				}
				try
				{
					// Fixed 32-slot arrays are sent; slots beyond xbotCount stay 0.
					int[] ids = new int[32];
					int[] trajectories = new int[32];
					for (int i = 0; i < xbotCount; i++)
					{
						ids[i] = xbotIDs[i];
						trajectories[i] = trajectoryIDs[i];
					}
					int stationID = 1;
					return (PMCRTN)Am4a.ActivateTrajectory(cmdLabel, stationID, xbotCount, ids, trajectories);
				}
				catch (Exception)
				{
					return PMCRTN.EXCEPTION;
				}
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Internal overload that can set both a start trigger and a finish trigger; which data
		/// fields are filled depends on each trigger's source.
		/// </summary>
		[ComVisible(false)]
		internal PMCRTN WaitUntil(ushort cmdLabel, int xbotID, WAITUNTILSTARTOPTION startOption, TRIGGERSOURCE startingTriggerSource, TRIGGERSOURCE finishingTriggerSource, WaitUntilTriggerParams startingParameters, WaitUntilTriggerParams finishingParameters, int finishTriggerCount)
		{
			try
			{
				AM4AMotionTrigParams trigParams = new AM4AMotionTrigParams();
				trigParams.option = (int)startOption;
				// The finish count comes from the caller; a source not listed in the switch leaves
				// the data block at its defaults.
				trigParams.finish.type = (int)finishingTriggerSource;
				trigParams.finish.count = finishTriggerCount;
				switch (finishingTriggerSource)
				{
					case TRIGGERSOURCE.TIME_DELAY:
						trigParams.finish.data.delay_time = finishingParameters.delaySecs;
						break;
					case TRIGGERSOURCE.EXTERNAL_DI:
					case TRIGGERSOURCE.FIELDBUS_DI:
						trigParams.finish.data.chID = finishingParameters.externalOrFBInputChannelID;
						trigParams.finish.data.exType = (int)finishingParameters.edgeType;
						break;
					case TRIGGERSOURCE.CMD_LABEL:
						trigParams.finish.data.cmdxID = finishingParameters.triggerXbotID;
						trigParams.finish.data.cmdType = (int)finishingParameters.CmdLabelTriggerType;
						trigParams.finish.data.lType = (int)finishingParameters.triggerCmdType;
						trigParams.finish.data.cmdLB = finishingParameters.triggerCmdLabel;
						break;
					case TRIGGERSOURCE.DISPLACEMENT:
						trigParams.finish.data.dispxID = finishingParameters.triggerXbotID;
						trigParams.finish.data.dispMode = (int)finishingParameters.displacementTriggerMode;
						trigParams.finish.data.dispType = (int)finishingParameters.displacementTriggerType;
						trigParams.finish.data.threshold = finishingParameters.displacementThresholdMeters;
						// Line coefficients are copied only in AX_BY mode.
						if (finishingParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY)
						{
							trigParams.finish.data.a = finishingParameters.lineParamAx;
							trigParams.finish.data.b = finishingParameters.lineParamBy;
						}
						break;
				}

				// A non-zero start option must be SPECIFYSTARTCONDITION; any other non-zero option
				// returns EXCEPTION without a call. The start trigger count is always 1.
				if (startOption != 0)
				{
					if (startOption != WAITUNTILSTARTOPTION.SPECIFYSTARTCONDITION)
					{
						return PMCRTN.EXCEPTION;
					}
					trigParams.start.type = (int)startingTriggerSource;
					trigParams.start.count = 1;
					switch (startingTriggerSource)
					{
						case TRIGGERSOURCE.TIME_DELAY:
							trigParams.start.data.delay_time = startingParameters.delaySecs;
							break;
						case TRIGGERSOURCE.EXTERNAL_DI:
						case TRIGGERSOURCE.FIELDBUS_DI:
							trigParams.start.data.chID = startingParameters.externalOrFBInputChannelID;
							trigParams.start.data.exType = (int)startingParameters.edgeType;
							break;
						case TRIGGERSOURCE.CMD_LABEL:
							trigParams.start.data.cmdxID = startingParameters.triggerXbotID;
							trigParams.start.data.cmdType = (int)startingParameters.CmdLabelTriggerType;
							trigParams.start.data.lType = (int)startingParameters.triggerCmdType;
							trigParams.start.data.cmdLB = startingParameters.triggerCmdLabel;
							break;
						case TRIGGERSOURCE.DISPLACEMENT:
							trigParams.start.data.dispxID = startingParameters.triggerXbotID;
							trigParams.start.data.dispMode = (int)startingParameters.displacementTriggerMode;
							trigParams.start.data.dispType = (int)startingParameters.displacementTriggerType;
							trigParams.start.data.threshold = startingParameters.displacementThresholdMeters;
							if (startingParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY)
							{
								trigParams.start.data.a = startingParameters.lineParamAx;
								trigParams.start.data.b = startingParameters.lineParamBy;
							}
							break;
					}
				}
				// Station is fixed at 1.
				return (PMCRTN)Am4a.WaitUntil(cmdLabel, 1, xbotID, trigParams);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Finish-only overload; the start block is left at its defaults.
		/// </summary>
		[ComVisible(false)]
		internal PMCRTN WaitUntil(ushort cmdLabel, int xbotID, TRIGGERSOURCE triggerSource, WaitUntilTriggerParams triggerParameters, WAITUNTILSTARTOPTION startOption = WAITUNTILSTARTOPTION.STARTATEXECUTION, int triggerCount = 1)
		{
			try
			{
				AM4AMotionTrigParams trigParams = new AM4AMotionTrigParams();
				trigParams.option = (int)startOption;
				trigParams.finish.type = (int)triggerSource;
				trigParams.finish.count = triggerCount;
				switch (triggerSource)
				{
					case TRIGGERSOURCE.TIME_DELAY:
						trigParams.finish.data.delay_time = triggerParameters.delaySecs;
						break;
					case TRIGGERSOURCE.EXTERNAL_DI:
					case TRIGGERSOURCE.FIELDBUS_DI:
						trigParams.finish.data.chID = triggerParameters.externalOrFBInputChannelID;
						trigParams.finish.data.exType = (int)triggerParameters.edgeType;
						break;
					case TRIGGERSOURCE.CMD_LABEL:
						trigParams.finish.data.cmdxID = triggerParameters.triggerXbotID;
						trigParams.finish.data.cmdType = (int)triggerParameters.CmdLabelTriggerType;
						trigParams.finish.data.lType = (int)triggerParameters.triggerCmdType;
						trigParams.finish.data.cmdLB = triggerParameters.triggerCmdLabel;
						break;
					case TRIGGERSOURCE.DISPLACEMENT:
						trigParams.finish.data.dispxID = triggerParameters.triggerXbotID;
						trigParams.finish.data.dispMode = (int)triggerParameters.displacementTriggerMode;
						trigParams.finish.data.dispType = (int)triggerParameters.displacementTriggerType;
						trigParams.finish.data.threshold = triggerParameters.displacementThresholdMeters;
						if (triggerParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY)
						{
							trigParams.finish.data.a = triggerParameters.lineParamAx;
							trigParams.finish.data.b = triggerParameters.lineParamBy;
						}
						break;
				}
				return (PMCRTN)Am4a.WaitUntil(cmdLabel, 1, xbotID, trigParams);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN WaitUntil(ushort cmdLabel, int xbotID, TRIGGERSOURCE triggerSource, WaitUntilTriggerParams triggerParameters)
		{
			// Public entry point: starts at execution with a trigger count of 1.
			return WaitUntil(cmdLabel, xbotID, triggerSource, triggerParameters, WAITUNTILSTARTOPTION.STARTATEXECUTION, 1);
		}

		public PMCRTN EditPlanetXbots(int sunXbotID, int planetXbotCount, int[] planetXbotIDs, PLANETOPTIONS action)
		{
			try
			{
				// Needs 1 to 32 planet carriers and an array at least that long; anything else
				// returns INVALIDPARAMS.
				if (planetXbotCount > 0 && planetXbotCount <= 32 && planetXbotIDs != null && planetXbotIDs.Length >= planetXbotCount)
				{
					return (PMCRTN)Am4a.PlanetMotionCtrl(sunXbotID, planetXbotCount, planetXbotIDs, (int)action);
				}
				return PMCRTN.INVALIDPARAMS;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		[Obsolete("Weighing without a specified time is a deprecated feature, please specify weighing time.")]
		public PayloadWeighingReturn PayloadWeighingKg(int xbotID)
		{
			try
			{
				float weight;
				// A fixed 0 is sent as the last argument of this overload.
				PMCRTN pmcRtn = (PMCRTN)Am4a.GetMoverPayload(xbotID, out weight, 0);
				return new PayloadWeighingReturn { PmcRtn = pmcRtn, WeightKG = weight };
			}
			catch (Exception)
			{
				// A weight of -1 marks an exception; a failed reply instead returns the weight the
				// layer assigned.
				return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1f };
			}
		}

		public PayloadWeighingReturn PayloadWeighingKg(int xbotID, double durationSecs)
		{
			try
			{
				float weight;
				// Duration is narrowed to float for the extended weighing call.
				PMCRTN pmcRtn = (PMCRTN)Am4a.GetMoverPayloadEx(xbotID, (float)durationSecs, out weight);
				return new PayloadWeighingReturn { PmcRtn = pmcRtn, WeightKG = weight };
			}
			catch (Exception)
			{
				return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1f };
			}
		}

		public PMCRTN TareMover(int xbotID)
		{
			try
			{
				return (PMCRTN)Am4a.TareMover(xbotID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN StartXbotWeighing(int xbotID, float wTime)
		{
			try
			{
				// The weighing time is forwarded as given; the weight is read later by
				// GetXbotWeighing.
				return (PMCRTN)Am4a.StartXbotWeighing(xbotID, wTime);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PayloadWeighingReturn GetXbotWeighing(int xbotID)
		{
			try
			{
				float weight;
				PMCRTN pmcRtn = (PMCRTN)Am4a.GetXbotWeighing(xbotID, out weight);
				return new PayloadWeighingReturn { PmcRtn = pmcRtn, WeightKG = weight };
			}
			catch (Exception)
			{
				return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1f };
			}
		}

		public PMCRTN MotionInterruptCommand(int xbotID, MOTIONINTERRUPTOPTIONS motionInterruptOption)
		{
			try
			{
				return (PMCRTN)Am4a.MotionInterruptCtrl(xbotID, (int)motionInterruptOption);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN CamControlCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClass[] camAxisData)
		{
			try
			{
				PMCRTN rtn;
				// Action value 0 sends no axis data; any other action needs a positive count and a
				// non-null array of at least that length.
				if (camCmdAction == 0)
				{
					rtn = (PMCRTN)Am4a.CamControl((int)cmdLabel, 1, slaveXbotID, (int)camCmdAction, 0, new AM4ACamParams[0]);
				}
				else if (camAxisData != null && camAxisData.Length >= axisCount && axisCount > 0)
				{
					try
					{
						// Seven default-filled parameter slots are always sent, and axisCount is
						// clamped to 7, so extra entries are ignored. Example: axisCount 9 becomes
						// 7.
						AM4ACamParams[] camParams = new AM4ACamParams[7];
						for (int i = 0; i < 7; i++)
						{
							camParams[i] = new AM4ACamParams();
						}
						if (axisCount > 7)
						{
							axisCount = 7;
						}
						for (int i = 0; i < axisCount; i++)
						{
							camParams[i].trajID = camAxisData[i].CamID;
							camParams[i].masterXID = camAxisData[i].MasterXID;
							camParams[i].masterAID = (int)camAxisData[i].MasterAxisID;
							camParams[i].slaveAID = (int)camAxisData[i].SlaveAxisID;
						}
						rtn = (PMCRTN)Am4a.CamControl((int)cmdLabel, 1, slaveXbotID, (int)camCmdAction, axisCount, camParams);
					}
					catch (Exception)
					{
						rtn = PMCRTN.EXCEPTION;
					}
				}
				else
				{
					rtn = PMCRTN.INVALIDPARAMS;
				}
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN CamControlAdvancedCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClassExtended[] camAxisData)
		{
			try
			{
				PMCRTN rtn;
				if (camCmdAction == 0)
				{
					rtn = (PMCRTN)Am4a.CamControl((int)cmdLabel, 1, slaveXbotID, (int)camCmdAction, 0, new AM4ACamParams[0]);
				}
				else if (camAxisData != null && camAxisData.Length >= axisCount && axisCount > 0)
				{
					try
					{
						// Same seven-slot layout as CamControlCommand, using the extended
						// parameter type.
						AM4ACamParamsEx[] camParams = new AM4ACamParamsEx[7];
						for (int i = 0; i < 7; i++)
						{
							camParams[i] = new AM4ACamParamsEx();
						}
						if (axisCount > 7)
						{
							axisCount = 7;
						}
						for (int i = 0; i < axisCount; i++)
						{
							camParams[i].trajID = camAxisData[i].CamID;
							camParams[i].masterXID = camAxisData[i].MasterXID;
							camParams[i].masterAID = (int)camAxisData[i].MasterAxisID;
							camParams[i].slaveAID = (int)camAxisData[i].SlaveAxisID;
							camParams[i].camMode = (int)camAxisData[i].CamMode;
							camParams[i].masterScaling = camAxisData[i].MasterAxisScaling;
							camParams[i].slaveScaling = camAxisData[i].SlaveAxisScaling;
							camParams[i].masterOffset = camAxisData[i].MasterAxisOffsetM;
							camParams[i].slaveOffset = camAxisData[i].SlaveAxisOffsetM;
							// startMode packs two flags: +1 when the master offset is RELATIVE and
							// +2 when the slave offset mode has value 0. Example: both give 3;
							// neither gives 0.
							int startMode = 0;
							if (camAxisData[i].MasterAxisOffsetMode == POSITIONMODE.RELATIVE)
							{
								startMode++;
							}
							if (camAxisData[i].SlaveAxisOffsetMode == 0)
							{
								startMode += 2;
							}
							camParams[i].startMode = startMode;
							camParams[i].mDir = (int)camAxisData[i].MasterAxisRatchetDirection;
						}
						rtn = (PMCRTN)Am4a.CamControl((int)cmdLabel, 1, slaveXbotID, (int)camCmdAction, axisCount, camParams);
					}
					catch (Exception)
					{
						rtn = PMCRTN.EXCEPTION;
					}
				}
				else
				{
					rtn = PMCRTN.INVALIDPARAMS;
				}
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SetXBotForceMode(int xbotID, FORCEMODEOPTION forceOption, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false)
		{
			try
			{
				AM4AForceModeParams forceParams = new AM4AForceModeParams();
				// Torques Tx, Ty and Tz go to Ta, Tb and Tc; the first argument is fixed at 0.
				forceParams.Fx = forceInput.Fx;
				forceParams.Fy = forceInput.Fy;
				forceParams.Fz = forceInput.Fz;
				forceParams.Ta = forceInput.Tx;
				forceParams.Tb = forceInput.Ty;
				forceParams.Tc = forceInput.Tz;
				return (PMCRTN)Am4a.ForceModeMotion(0, xbotID, (int)forceOption, forceParams, (int)ForceModeType, bufferCommand ? 1 : 0);
			}
			catch (Exception e)
			{
				// The exception message goes to the console before EXCEPTION is returned.
				Console.WriteLine(e.Message);
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SetXBotForceMode(int xbotID, ForceModeAxes forceModeAxes, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false)
		{
			try
			{
				AM4AForceModeParams forceParams = new AM4AForceModeParams();
				forceParams.Fx = forceInput.Fx;
				forceParams.Fy = forceInput.Fy;
				forceParams.Fz = forceInput.Fz;
				forceParams.Ta = forceInput.Tx;
				forceParams.Tb = forceInput.Ty;
				forceParams.Tc = forceInput.Tz;
				// Axes are packed as a bit mask: X 1, Y 2, Z 4, Rx 8, Ry 16, Rz 32. Example: X and
				// Z give 5; all six give 63.
				int axesMask = forceModeAxes.X ? 1 : 0;
				axesMask += forceModeAxes.Y ? 2 : 0;
				axesMask += forceModeAxes.Z ? 4 : 0;
				axesMask += forceModeAxes.Rx ? 8 : 0;
				axesMask += forceModeAxes.Ry ? 16 : 0;
				axesMask += forceModeAxes.Rz ? 32 : 0;
				return (PMCRTN)Am4a.ForceModeMotionEx(0, xbotID, axesMask, forceParams, (int)ForceModeType, bufferCommand ? 1 : 0);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN ReleaseXBotForceMode(int xbotID)
		{
			try
			{
				// Release sends option 0 with a zeroed force block, type 0 and no buffering.
				return (PMCRTN)Am4a.ForceModeMotion(0, xbotID, 0, new AM4AForceModeParams(), 0, 0);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return PMCRTN.EXCEPTION;
			}
		}

		[Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
		public PMCRTN DefineMoverStereotype(MOVERTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData)
		{
			try
			{
				// Both overloads share ToStereotype and differ only in the enum type of moverType,
				// which reaches the layer as an int.
				AM4AMoverStereotype stereotype = ToStereotype(stereotypeData);
				return (PMCRTN)Am4a.DefineStereotype((int)moverType, stereotypeID, stereotype);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DefineMoverStereotype(XBOTTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData)
		{
			try
			{
				AM4AMoverStereotype stereotype = ToStereotype(stereotypeData);
				return (PMCRTN)Am4a.DefineStereotype((int)moverType, stereotypeID, stereotype);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Copies each stereotype field to its layer counterpart, narrowing doubles to float.
		/// </summary>
		private static AM4AMoverStereotype ToStereotype(MoverStereotypeData stereotypeData)
		{
			AM4AMoverStereotype stereotype = new AM4AMoverStereotype();
			stereotype.pLevel = stereotypeData.performanceLevel;
			stereotype.mass = (float)stereotypeData.payloadkg;
			stereotype.emgAcc = (float)stereotypeData.emergencyDeceleration;
			stereotype.px = (float)stereotypeData.payloadPositiveXmFromXBOTCenter;
			stereotype.nx = (float)stereotypeData.payloadNegativeXmFromXBOTCenter;
			stereotype.py = (float)stereotypeData.payloadPositiveYmFromXBOTCenter;
			stereotype.ny = (float)stereotypeData.payloadNegativeYmFromXBOTCenter;
			stereotype.cgx = (float)stereotypeData.payloadCGXm;
			stereotype.cgy = (float)stereotypeData.payloadCGYm;
			stereotype.cgz = (float)stereotypeData.payloadCGZm;
			return stereotype;
		}

		[Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
		public MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(MOVERTYPE moverType, int stereotypeID)
		{
			return ReadStereotype((int)moverType, stereotypeID);
		}

		public MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(XBOTTYPE moverType, int stereotypeID)
		{
			return ReadStereotype((int)moverType, stereotypeID);
		}

		private MoverStereotypeDefinitionReturn ReadStereotype(int moverType, int stereotypeID)
		{
			MoverStereotypeDefinitionReturn rtn = new MoverStereotypeDefinitionReturn();
			rtn.StereotypeData = new MoverStereotypeData();
			try
			{
				AM4AMoverStereotype stereotype;
				// The stereotype is copied back whatever PmcRtn is, so on failure the data holds
				// what the layer assigned to its out argument.
				rtn.PmcRtn = (PMCRTN)Am4a.ReadStereotype(moverType, stereotypeID, out stereotype);
				rtn.StereotypeData.performanceLevel = stereotype.pLevel;
				rtn.StereotypeData.payloadkg = stereotype.mass;
				rtn.StereotypeData.emergencyDeceleration = stereotype.emgAcc;
				rtn.StereotypeData.payloadPositiveXmFromXBOTCenter = stereotype.px;
				rtn.StereotypeData.payloadNegativeXmFromXBOTCenter = stereotype.nx;
				rtn.StereotypeData.payloadPositiveYmFromXBOTCenter = stereotype.py;
				rtn.StereotypeData.payloadNegativeYmFromXBOTCenter = stereotype.ny;
				rtn.StereotypeData.payloadCGXm = stereotype.cgx;
				rtn.StereotypeData.payloadCGYm = stereotype.cgy;
				rtn.StereotypeData.payloadCGZm = stereotype.cgz;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AssignStereotypeToMover(int moverID, int stereotypeID, ASSIGNSTEREOTYPEOPTION option = ASSIGNSTEREOTYPEOPTION.IMMEDIATE)
		{
			try
			{
				// Only SENDTOBUFFER sends true; IMMEDIATE and every other option send false.
				return (PMCRTN)Am4a.AssignStereotype2Xbot(moverID, stereotypeID, option == ASSIGNSTEREOTYPEOPTION.SENDTOBUFFER);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AddStereotypeBoundary(XBOTTYPE moverType, int stereotypeID, StereotypeBoundaryData boundaryData)
		{
			try
			{
				// The six boundary limits are narrowed to float.
				AM4AStereotypeBoundaryData boundary = new AM4AStereotypeBoundaryData();
				boundary.maxX = (float)boundaryData.payloadBoundaryMaximumX;
				boundary.minX = (float)boundaryData.payloadBoundaryMinimumX;
				boundary.maxY = (float)boundaryData.payloadBoundaryMaximumY;
				boundary.minY = (float)boundaryData.payloadBoundaryMinimumY;
				boundary.maxZ = (float)boundaryData.payloadBoundaryMaximumZ;
				boundary.minZ = (float)boundaryData.payloadBoundaryMinimumZ;
				return (PMCRTN)Am4a.AddStereotypeBoundary((int)moverType, stereotypeID, boundary);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN DeleteStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID)
		{
			try
			{
				return (PMCRTN)Am4a.DeleteStereotypeBoundaries((int)moverType, stereotypeID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MoverStereotypeBoundaryReturn ReadStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID)
		{
			MoverStereotypeBoundaryReturn rtn = new MoverStereotypeBoundaryReturn();
			try
			{
				AM4AReadStereotypeBoundaries boundaries;
				rtn.PmcRtn = (PMCRTN)Am4a.ReadStereotypeBoundaries((int)moverType, stereotypeID, out boundaries);
				// The reply's boundary count sizes the array and the loop, and is copied whatever
				// PmcRtn is.
				rtn.NumberOfBoundaries = boundaries.boundaryNum;
				rtn.StereotypeData = new StereotypeBoundaryData[rtn.NumberOfBoundaries];
				for (int i = 0; i < rtn.NumberOfBoundaries; i++)
				{
					rtn.StereotypeData[i].payloadBoundaryMaximumX = boundaries.parameters[i].maxX;
					rtn.StereotypeData[i].payloadBoundaryMinimumX = boundaries.parameters[i].minX;
					rtn.StereotypeData[i].payloadBoundaryMaximumY = boundaries.parameters[i].maxY;
					rtn.StereotypeData[i].payloadBoundaryMinimumY = boundaries.parameters[i].minY;
					rtn.StereotypeData[i].payloadBoundaryMaximumZ = boundaries.parameters[i].maxZ;
					rtn.StereotypeData[i].payloadBoundaryMinimumZ = boundaries.parameters[i].minZ;
				}
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AutoLoadingZoneControl(ALZONEOPERATION zoneOp, int zoneID, AutoLoadZoneDefinition zoneDefinition)
		{
			try
			{
				AM4AAutoLoadingZoneParams zoneParams = new AM4AAutoLoadingZoneParams();
				// Only CREATE reads zoneDefinition; the other three operations need just the zone
				// ID. An unlisted operation returns EXCEPTION.
				switch (zoneOp)
				{
					case ALZONEOPERATION.CREATE_AUTOLOAD_ZONE:
						zoneParams.ZCenter.x = zoneDefinition.BoundaryCenterXm;
						zoneParams.ZCenter.y = zoneDefinition.BoundaryCenterYm;
						zoneParams.ZLength = (float)zoneDefinition.ZoneLengthm;
						zoneParams.ZWidth = (float)zoneDefinition.ZoneWidthm;
						zoneParams.macc = (float)zoneDefinition.MaxAccel;
						zoneParams.mvel = (float)zoneDefinition.MaxSpeed;
						zoneParams.maxSizeX = (float)zoneDefinition.MaxXbotXSizem;
						zoneParams.maxSizeY = (float)zoneDefinition.MaxXbotYSizem;
						zoneParams.ZMode = (int)zoneDefinition.ZoneType;
						zoneParams.ULMode = (int)zoneDefinition.UnloadingMode;
						zoneParams.mHeight = (float)zoneDefinition.MaxHeightm;
						zoneParams.LoadDirection = (short)zoneDefinition.Direction;
						zoneParams.moverType = (short)zoneDefinition.LoadingXbotType;
						return (PMCRTN)Am4a.CreateAutoLoadingZone(zoneID, zoneParams);
					case ALZONEOPERATION.DELETE_AUTOLOAD_ZONE:
						return (PMCRTN)Am4a.DeleteAutoLoadingZone(zoneID);
					case ALZONEOPERATION.ACTIVATE_AUTOLOAD_ZONE:
						// Activation here sends 0 for the next carrier ID and orientation;
						// AutoLoadingZoneActivate lets the caller set them.
						return (PMCRTN)Am4a.ActivateAutoLoadingZone(zoneID, 0, 0);
					case ALZONEOPERATION.DEACTIVATE_AUTOLOAD_ZONE:
						return (PMCRTN)Am4a.DeactivateAutoLoadingZone(zoneID);
					default:
						return PMCRTN.EXCEPTION;
				}
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AutoLoadingZoneActivate(int zoneID, int nextXbotID = 0, int nextXbotOrientation = 0)
		{
			// Unlike the other auto-loading wrappers, this has no try/catch, so exceptions reach
			// the caller.
			return (PMCRTN)Am4a.ActivateAutoLoadingZone(zoneID, nextXbotID, nextXbotOrientation);
		}

		public PMCRTN AutoUnloadXBot(int xbotID, int autoUnloadZoneID)
		{
			try
			{
				return (PMCRTN)Am4a.SendXbotToAutoLZone(xbotID, autoUnloadZoneID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN SetAutoLoadingZoneEmpty(int autoLoadingZoneID, int nextXbotID = 0, int nextXbotOrientation = 0)
		{
			try
			{
				return (PMCRTN)Am4a.ReleaseAutoLZoneExit(autoLoadingZoneID, nextXbotID, nextXbotOrientation);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public AutoLoadZoneStatusReturn GetAutoLoadingZoneStatus(int autoLoadingZoneID)
		{
			try
			{
				AutoLoadZoneStatusReturn rtn = new AutoLoadZoneStatusReturn();
				AM4AAutoLoadingZoneStatus status;
				rtn.PmcRtn = (PMCRTN)Am4a.GetAutoLZoneStatus(autoLoadingZoneID, out status);
				rtn.alZoneStatus = new AutoLoadZoneStatus();
				// Status fields are copied only on ALLOK, and ReadyForNextXBot is true only when
				// eSta is 1.
				if (rtn.PmcRtn == PMCRTN.ALLOK)
				{
					rtn.alZoneStatus.ReadyForNextXBot = status.eSta == 1;
					rtn.alZoneStatus.LoadedXBotID = status.xbotID;
					rtn.alZoneStatus.UnloadingEntryXposm = status.EntryX;
					rtn.alZoneStatus.UnloadingEntryYposm = status.EntryY;
					rtn.alZoneStatus.ZoneState = (ALZONESTATE)status.state;
					rtn.alZoneStatus.XBotCount = status.nXbots;
				}
				return rtn;
			}
			catch (Exception)
			{
				AutoLoadZoneStatusReturn rtn = new AutoLoadZoneStatusReturn();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				rtn.alZoneStatus = new AutoLoadZoneStatus();
				return rtn;
			}
		}

		public XBotIDs GetAllAccidentXbots()
		{
			XBotIDs rtn = new XBotIDs();
			try
			{
				rtn.PmcRtn = (PMCRTN)Am4a.GetAllAccidentXbots(out rtn.XBotCount, out rtn.XBotIDsArray);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN RecoverAccidentXbot(int xbotID, RECOVERXBOTMODE mode = RECOVERXBOTMODE.RESUME, RECOVERXBOTOPTIONS option = RECOVERXBOTOPTIONS.DEFAULT)
		{
			try
			{
				// Only RESUME_PREV_SHORT_AXES sets the boolean flag.
				return (PMCRTN)Am4a.RecoverAccidentXbot(xbotID, (int)mode, option == RECOVERXBOTOPTIONS.RESUME_PREV_SHORT_AXES);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN RunGCode(ushort cmdLabel, int xbotID, int gCodeID)
		{
			try
			{
				// The station argument is 0 here, where the motion wrappers above send 1.
				return (PMCRTN)Am4a.RunGCodeMotion(cmdLabel, 0, gCodeID, xbotID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN CreateXbotTrackingFailure(int xbotID, TRACKINGFAILURETYPE errType)
		{
			try
			{
				return (PMCRTN)Am4a.InjectTrackErr2Xbot(xbotID, (int)errType, 5);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN RemoveFailureXbot(int xbotID)
		{
			try
			{
				return (PMCRTN)Tm4a.RemoveAccidentXbot(xbotID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public MotionRtn RotaryMotionP2P(int cmdLabel, int xbotID, ROTATIONMODE mode, double targetRz, double targetRzVel, double targetRzAcc, POSITIONMODE positionMode = POSITIONMODE.ABSOLUTE)
		{
			MotionRtn rtn = new MotionRtn();
			try
			{
				// Station 0 is sent; speed, acceleration and target are narrowed to float, and the
				// position mode goes last.
				rtn.PmcRtn = (PMCRTN)Am4a.RotaryMotionP2P(cmdLabel, 0, xbotID, (int)mode, (float)targetRzVel, (float)targetRzAcc, (float)targetRz, 0, out rtn.TravelTimeSecs, (int)positionMode);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public MotionRtn RotaryMotionTimedSpin(int cmdLabel, int xbotID, double targetFinalRz, double targetRzVel, double targetRzAcc, double timeS)
		{
			MotionRtn rtn = new MotionRtn();
			try
			{
				// Rotation speed, acceleration, spin time and final angle are narrowed to float;
				// station 0 is sent.
				rtn.PmcRtn = (PMCRTN)Am4a.RotaryMotionSpin(cmdLabel, 0, xbotID, (float)targetRzVel, (float)targetRzAcc, (float)timeS, (float)targetFinalRz, 0, out rtn.TravelTimeSecs);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN SetJerkLimit(int xbotID, JERKLIMAXIS axis, double jerkLim)
		{
			try
			{
				PMCRTN rtn = (PMCRTN)(Am4a.SetXbotJerkLimit(xbotID, (int)axis, (float)jerkLim));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}


		public PMCRTN SetVirtualXbotPosition(int vXbotID, SixDOFInfo positionSI)
		{
			try
			{
				// Six pose values narrowed to float, in X, Y, Z, Rx, Ry, Rz order.
				var sixDofInfo = new float[] { (float)positionSI.X, (float)positionSI.Y, (float)positionSI.Z, (float)positionSI.Rx, (float)positionSI.Ry, (float)positionSI.Rz };
				int jmode = 0; // Not used, but must be 0;
				PMCRTN rtn = (PMCRTN)(Am4a.VirtualXbotCtrl(jmode, vXbotID, sixDofInfo));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN LongAxisJoggingControl(int XbotID, double XSpeed, double YSpeed, JOGGINGOPERATION operation)
		{
			try
			{
				// Converts the X and Y speeds to a magnitude and a direction in radians. Example:
				// XSpeed 0.3 and YSpeed 0.4 give vel 0.5 and ang about 0.927; XSpeed -1 with
				// YSpeed 0 gives ang pi.
				double vel = Math.Sqrt(Math.Pow(XSpeed, 2) + Math.Pow(YSpeed, 2));
				double ang = Math.Atan2(YSpeed, XSpeed);
				int smode = 0; // not used, but must be 0
				int stationID = 1;

				// The seven-entry indicator array is sent as all zeros, and the last argument as
				// 0.
				PMCRTN rtn = (PMCRTN)(Am4a.JoggingControl(stationID, XbotID, smode, (int)operation, /* ANGLERAD */ ang, /* SPEED */ vel, /* INDICATOR */ new int[7], 0.0f));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN ShortAxisJoggingControl(int XbotID, SHORTAXIS Axis, double Speed, JOGGINGOPERATION operation)
		{
			try
			{
				int stationID = 1;
				PMCRTN rtn = (PMCRTN)(Am4a.JoggingShortAxis(stationID, XbotID, (int)Axis, (int)operation, (double)Speed));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}



		public PMCRTN LoadPartsToXbots(int[] xbotIDs, int[] partIDs)
		{
			try
			{
				// The count comes from xbotIDs; partIDs is forwarded without a length check here.
				PMCRTN rtn = (PMCRTN)(Am4a.LoadPartsToXbots(xbotIDs.Length, xbotIDs, partIDs));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN InjectNoiseToXbot(int xbotID, NOISEOPERATION operation, NoiseDefinition[] noiseDefinitions, INJECTNOISEMODE mode = INJECTNOISEMODE.FORCE)
		{
			try
			{
				int noiseCount = noiseDefinitions.Length;
				// The array always has one entry per definition, but only NOISE_ON fills it, so
				// other operations send default entries with the same count.
				var afsNoises = new AM4ANoiseParams[noiseCount];

				if (operation == NOISEOPERATION.NOISE_ON)
				{
					for (int i = 0; i < noiseCount; i++)
					{
						afsNoises[i].axisID = (int)noiseDefinitions[i].AxisID;
						afsNoises[i].amp = (float)noiseDefinitions[i].MagnitudeForce;
						afsNoises[i].freq = (float)noiseDefinitions[i].FrequencyHz;
						afsNoises[i].phase = (float)noiseDefinitions[i].PhaseRadians;
						afsNoises[i].duration = (float)noiseDefinitions[i].DurationSec;
					}
				}
				var pmcRtn = (PMCRTN)(Am4a.InjectNoise2Xbot(xbotID, (int)operation, noiseCount, afsNoises, (int)mode));
				return pmcRtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN InjectNoiseWithDelayToXbot(int xbotID, NOISEOPERATION operation, NoiseWithDelayDefinition[] noiseWithDelayDefinitions, INJECTNOISEMODE mode = INJECTNOISEMODE.FORCE)
		{
			try
			{
				int noiseCount = noiseWithDelayDefinitions.Length;
				var afsNoises = new AM4ANoiseParams[noiseCount];

				// Same packing as InjectNoiseToXbot, with each entry's delay added.
				if (operation == NOISEOPERATION.NOISE_ON)
				{
					for (int i = 0; i < noiseCount; i++)
					{
						afsNoises[i].axisID = (int)noiseWithDelayDefinitions[i].AxisID;
						afsNoises[i].amp = (float)noiseWithDelayDefinitions[i].MagnitudeForce;
						afsNoises[i].freq = (float)noiseWithDelayDefinitions[i].FrequencyHz;
						afsNoises[i].phase = (float)noiseWithDelayDefinitions[i].PhaseRadians;
						afsNoises[i].duration = (float)noiseWithDelayDefinitions[i].DurationSec;
						afsNoises[i].delay = (float)noiseWithDelayDefinitions[i].delaySec;
					}
				}
				var pmcRtn = (PMCRTN)(Am4a.InjectDelayNoise2Xbot(xbotID, (int)operation, noiseCount, afsNoises, (int)mode));
				return pmcRtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}


		public PMCRTN AutoScanXID(int zoneID = 0)
		{
			try
			{
				// zoneID defaults to 0.
				PMCRTN rtn = (PMCRTN)(Tm4a.StartXIDAutoScan(zoneID));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public GetXIDScanLocationRtn GetXIDScanLocation(int xbotID, XBOTORIENTATION orientation)
		{
			GetXIDScanLocationRtn rtn;
			try
			{
				// The scan location is read into locals and copied only when the call returns.
				var pmcRtn = (PMCRTN)(Tm4a.GetXIDScanLoc(xbotID, (int)orientation, out var xPos, out var yPos));
				rtn = new GetXIDScanLocationRtn();
				rtn.PmcRtn = pmcRtn;
				rtn.XPos = xPos;
				rtn.YPos = yPos;
			}
			catch (Exception)
			{
				rtn = new GetXIDScanLocationRtn();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
			}

			return rtn;
		}

		public PMCRTN ManualXIDScan(int xbotID, XBOTORIENTATION orientation)
		{
			try
			{
				PMCRTN rtn = (PMCRTN)(Tm4a.ScanXIDManual(xbotID, (int)orientation));
				return rtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public GetAllXBotScanStatusRtn GetAllXBotScanStatus()
		{
			GetAllXBotScanStatusRtn rtn;
			try
			{
				var pmcReturn = (PMCRTN)(Tm4a.GetAllXbotScanStatus(out var isScanned, out var xbotIDs));
				var statusList = new List<XBotScanStatus>();
				// Scan flags and IDs are paired by index, and the loop length follows the ID
				// array.
				for (int i = 0; i < xbotIDs.Length; i++)
				{
					var newStatus = new XBotScanStatus();
					newStatus.XBotID = xbotIDs[i];
					newStatus.IsScanned = isScanned[i];
					statusList.Add(newStatus);
				}

				rtn = new GetAllXBotScanStatusRtn();
				rtn.PmcRtn = pmcReturn;
				rtn.ScanStatuses = statusList;
			}
			catch (Exception)
			{
				rtn = new GetAllXBotScanStatusRtn();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
			}

			return rtn;
		}


		///
		/// <summary>
		/// This function is a wrapper function for calling 
		/// Am4a.AmslConfigure returning just the PMCRTN. If you want
		/// additional information, such as error messages, that's
		/// returned from PMC, use AmslConfigureWithMessage.
		/// </summary>
		///
		public PMCRTN AmslConfigure(byte[] configData, int startStationIdOverride = 0)
		{
			// Thin wrapper that keeps only the code and drops the message.
			return AmslConfigureWithMessage(configData, startStationIdOverride).PmcRtn;
		}

		/// <summary>
		/// Start AMSL using configure information already stored on the PMC of this client library.
		/// This issues AM4A_AMSL_CONFIGURE with empty config data, so PMC falls back to the stored
		/// configure information instead of requiring the use of a new configuration. A zero override
		/// means that PMC will use the start station from the stored configuration.
		/// </summary>
		public AmslConfigureRtn AmslConfigureFromStored(int startStationIdOverride = 0)
		{
			// An empty array, not null, is sent as the configuration data.
			return AmslConfigureWithMessage(new byte[0], startStationIdOverride);
		}

		/// <summary>
		/// Save the supplied AMSL configuration into PMC storage. The supplied configuration does not
		/// take effect until PMC restarts UNLESS applyNow is true, in which case the saved configuration
		/// is also applied to a running AMSL session immediately (a structural edit is rejected with
		/// AMSL_APPLY_REINIT_REQUIRED). A designID of zero means design.one.
		/// </summary>
		public AmslSaveConfigRtn AmslSaveConfigToPMC(byte[] configData, int designID = 0, bool applyNow = true)
		{
			AmslSaveConfigRtn rtn = new AmslSaveConfigRtn();
			try
			{
				// One call returns slot, applied flag, checksum, save time and message; all are
				// copied whatever PmcRtn is.
				var pmcRtn = Am4a.AmslSaveConfigToPMC(designID, applyNow, configData, out var slot, out var applied, out var crc32, out var savedUtcSeconds, out var errMsg);
				rtn.PmcRtn = (PMCRTN)pmcRtn;
				rtn.DesignID = slot;
				rtn.Applied = applied;
				rtn.Crc32 = crc32;
				// The save time arrives as Unix seconds and is converted by AmslConfigInfoRtn's
				// helper.
				rtn.SavedUtc = AmslConfigInfoRtn.UnixSecondsToUtc(savedUtcSeconds);
				// A null message becomes an empty string.
				rtn.ErrMsg = (errMsg != null) ? errMsg : string.Empty;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Retrieve the raw AMSL settings text currently saved on PMC for the given design slot along
		/// with its metadata. A designID of zero means design.one. Data longer than 4096 bytes is delivered
		/// in further reply frames of the same request, so no single reply exceeds the frame limit.
		/// If the design slot has never had AMSL settings saved, PMCRTN is AMSL_CONFIG_EMPTY and the
		/// optional outputs are empty/zero.
		/// </summary>
		public AmslStoredConfigRtn AmslGetConfigFromPMC(int designID = 0)
		{
			AmslStoredConfigRtn rtn = new AmslStoredConfigRtn();
			try
			{
				var pmcRtn = Am4a.AmslGetConfigFromPMC(designID, out var configData, out var slot, out var crc32, out var savedUtcSeconds);
				rtn.PmcRtn = (PMCRTN)pmcRtn;
				// A null data array becomes an empty one, so callers always receive a byte array.
				rtn.ConfigData = configData ?? new byte[0];
				rtn.DesignID = slot;
				rtn.Crc32 = crc32;
				rtn.SavedUtc = AmslConfigInfoRtn.UnixSecondsToUtc(savedUtcSeconds);
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Get just the metadata of the AMSL settings saved on PMC for the given design slot. A designID
		/// of zero means design.one. If the design slot has never had AMSL settings saved, PMCRTN is
		/// AMSL_CONFIG_EMPTY and the metadata fields are zero/empty.
		/// </summary>
		public AmslConfigInfoRtn AmslGetConfigInfo(int designID = 0)
		{
			try
			{
				var pmcRtn = Am4a.AmslGetConfigInfo(designID, out var replyData);
				// The reply bytes go to the parser only when the code is 0; otherwise it gets null
				// along with the code.
				return AmslConfigInfoRtn.FromReply((PMCRTN)pmcRtn, (pmcRtn == 0) ? replyData : null);
			}
			catch (Exception)
			{
				var rtn = new AmslConfigInfoRtn();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Remove the AMSL settings saved on PMC for the given design slot. A designID of zero means
		/// design.one. The PMC refuses (AMSL_CONFIG_EXISTS) while AMSL is running in the addressed design,
		/// and wipes the save slot when that design is deleted (IC4A_DESIGN_DELETE).
		/// </summary>
		public PMCRTN AmslDeleteConfig(int designID = 0)
		{
			try
			{
				var pmcRtn = Am4a.AmslDeleteConfig(designID);
				return (PMCRTN)pmcRtn;
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		///
		/// <summary>
		/// This function is a wrapper function for calling 
		/// Am4a.AmslConfigure() and returns the error messages
		/// sent back from PMC in ErrMsg.
		/// </summary>
		///
		public AmslConfigureRtn AmslConfigureWithMessage(byte[] configData, int startStationIdOverride = 0)
		{
			AmslConfigureRtn rtn = new AmslConfigureRtn();
			try
			{
				// The station override is the first argument; a null errMsg is turned into an
				// empty string.
				var pmcRtn = Am4a.AmslConfigure(startStationIdOverride, configData, out var errMsg);
				rtn.PmcRtn = (PMCRTN)pmcRtn;
				rtn.ErrMsg = (errMsg != null) ? errMsg : string.Empty;
				return rtn;
			}
			catch (Exception ex)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				// On exception the exception's message fills ErrMsg.
				rtn.ErrMsg = ex.Message;
				return rtn;
			}
		}

		/// <summary>
		/// Control AMSL power on/off. powerOn: true to power on, false to power off.
		/// </summary>
		public PMCRTN AmslPower(bool powerOn)
		{
			try
			{
				return (PMCRTN)Am4a.AmslPower(powerOn);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Initialize AMSL runtime. Must be called after AmslPower(true).
		/// stationID: start station override. tryResume: attempt session resume. skipAutodriving: skip autodriving.
		/// resetGlobalIdCounter: when true, every session starts at global id 1 instead of resuming the id series saved for the start station (resume still wins if it succeeds).
		/// </summary>
		public PMCRTN AmslInitialize(int stationID = 0, bool tryResume = false, bool skipAutodriving = false, bool resetGlobalIdCounter = false)
		{
			try
			{
				return (PMCRTN)Am4a.AmslInitialize(stationID, tryResume, skipAutodriving, resetGlobalIdCounter);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Query AMSL initialization state.
		/// </summary>
		public AmslInitStateRtn AmslGetInitState()
		{
			// default leaves InitState at enum value 0 when the call throws.
			AmslInitStateRtn rtn = default;
			try
			{
				var r = Am4a.AmslGetInitState(out var state);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.InitState = (AMSLINITSTATE)state;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Control an AMSL station.
		/// ctrl: control type, stationID: top-level station,
		/// substationID: 0 for cassette-level, 1-N for sub-station, flag: operation-specific boolean.
		/// </summary>
		public PMCRTN AmslStationControl(AMSLSTATIONCTRL ctrl, int stationID, int substationID = 0, bool flag = false)
		{
			try
			{
				return (PMCRTN)Am4a.AmslStationControl((int)ctrl, stationID, substationID, flag);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Get AMSL station status.
		/// </summary>
		public AmslStationStatusRtn AmslGetStationStatus(int stationID, int substationID = 0)
		{
			AmslStationStatusRtn rtn = default;
			try
			{
				var r = Am4a.AmslGetStationStatus(stationID, substationID, out var status);
				rtn.PmcRtn = (PMCRTN)r;
				// Each status field is copied, with enum casts, whatever PmcRtn is.
				rtn.StationState = (AMSLSTATIONSTATE)status.stationState;
				rtn.StationType = (AMSLSTATIONTYPE)status.stationType;
				rtn.IsActive = status.isActive;
				rtn.IsSkipped = status.isSkipped;
				rtn.IsEmpty = status.isEmpty;
				rtn.IsQueueFull = status.isQueueFull;
				rtn.IsOperationBusy = status.isOperationBusy;
				rtn.BayCount = status.bayCount;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Claim station ready for interface destination.
		/// </summary>
		public AmslStationReadyRtn AmslClaimStationReady(int stationID, int substationID = 0)
		{
			AmslStationReadyRtn rtn = default;
			try
			{
				var r = Am4a.AmslClaimStationReady(stationID, substationID, out var output);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.Claimed = output;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Get xbot IDs at station.
		/// </summary>
		public AmslStationXbotIDsRtn AmslGetStationXbotIDs(int stationID, int substationID = 0)
		{
			AmslStationXbotIDsRtn rtn = new AmslStationXbotIDsRtn();
			try
			{
				var r = Am4a.AmslGetStationXbotIds(stationID, substationID, out var ids);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.XbotIDs = ids;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Send all xbots at station to next station in the routing chain.
		/// </summary>
		public PMCRTN AmslSendToNextStation(int currStationID, int nextStationID, int currSubstationID = 0, bool waitForFreeBay = false, double xOffsetMeters = 0, double yOffsetMeters = 0, double rzOffsetRadians = 0)
		{
			try
			{
				// The layer call takes the current substation before the next station, unlike this
				// method's parameter order.
				return (PMCRTN)Am4a.AmslSendToNextStation(currStationID, currSubstationID, nextStationID, waitForFreeBay, xOffsetMeters, yOffsetMeters, rzOffsetRadians);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AmslSetStationStereotype(int stationID, int stereotypeID, int substationID = 0)
		{
			try
			{
				// The layer takes the substation before the stereotype, the reverse of this
				// method's parameters.
				return (PMCRTN)Am4a.AmslSetStationStereotype(stationID, substationID, stereotypeID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public PMCRTN AmslSetStationPartID(int stationID, int partID, int substationID = 0)
		{
			try
			{
				// The substation again comes before the part ID in the layer call.
				return (PMCRTN)Am4a.AmslSetStationPartId(stationID, substationID, partID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public AmslPartIDRtn AmslGetStationPartID(int stationID, int substationID = 0)
		{
			AmslPartIDRtn rtn = default;
			try
			{
				var r = Am4a.AmslGetStationPartId(stationID, substationID, out var partID);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.PartID = partID;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AmslSetGlobalID(int stationID, int globalID)
		{
			try
			{
				return (PMCRTN)Am4a.AmslSetGlobalId(stationID, globalID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Check loading status of the xbots at a station.
		/// </summary>
		public AmslXbotsLoadedRtn AmslAreXbotsLoaded(int stationID, int substationID = 0)
		{
			AmslXbotsLoadedRtn rtn = new AmslXbotsLoadedRtn();
			try
			{
				var r = Am4a.AmslAreXbotsLoaded(stationID, substationID, out var isLoaded);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.IsLoaded = isLoaded;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AmslStartWeighing(int stationID, int substationID = 0)
		{
			try
			{
				return (PMCRTN)Am4a.AmslStartWeighing(stationID, substationID);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public AmslWeightChangeRtn AmslGetWeightChange(int stationID, int substationID = 0)
		{
			AmslWeightChangeRtn rtn = new AmslWeightChangeRtn();
			try
			{
				var r = Am4a.AmslGetWeightChange(stationID, substationID, out var weights);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.WeightKg = weights;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		public PMCRTN AmslRecoverAccidents()
		{
			try
			{
				return (PMCRTN)Am4a.AmslRecoverAccidents();
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		public AmslTotalXbotCountRtn AmslGetTotalXbotCount()
		{
			AmslTotalXbotCountRtn rtn = default;
			try
			{
				var r = Am4a.AmslGetTotalXbotCount(out var count);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.XbotCount = count;
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Dedicated non-queued bulk levitate for xbots already at a station.
		/// Bypasses sendCmd/fireAndForget and calls AM4A_XBOT_LANDING_CTRL directly for each xBot.
		///
		/// cmdLabel:       PMC command label. Pass 0 to have PMC assign a label automatically.
		/// stationID:      top-level station ID
		/// substationID:   0 for cassette, 1..N for sub-station
		/// levitateOption: LEVITATEOPTIONS (LEVITATE, LAND, etc.)
		/// stereotypeID:   AMSL stereotype for the loaded payload
		/// liftForceN:     vertical lift force override in Newtons (0 = no override)
		/// pressForceN:    downward press force in Newtons (0 = no override)
		/// settleDelaySecs seconds to wait after landing is detected before releasing force
		/// timeoutSecs:    per-xBot wait timeout in seconds (recommended: 15, to cover both
		///                 fast Free (2 mm/s) and Collision (1 mm/s) speed levels)
		/// speedLevel:     0=Fast(2 mm/s), 1=Free, 2=Collision (1 mm/s, slower final approach)
		/// </summary>
		public PMCRTN AmslInitStationLevitation(uint cmdLabel, int stationID, int substationID,
			LEVITATEOPTIONS levitateOption, int stereotypeID,
			double liftForceN, double pressForceN, double settleDelaySecs, double timeoutSecs, int speedLevel)
		{
			try
			{
				// cmdLabel is cast to int, forces, delay and timeout are narrowed to float, and
				// speedLevel passes as given.
				return (PMCRTN)Am4a.AmslInitStationLevitation((int)cmdLabel, stationID, substationID,
					(int)levitateOption, stereotypeID, (float)liftForceN, (float)pressForceN,
					(float)settleDelaySecs, (float)timeoutSecs, speedLevel);
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Returns the current lifecycle status of every top-level AMSL station in one cheap
		/// read-only call (no iroDB, no exchange activity). Intended for zero-impact polling by
		/// observers (dashboards, operators). Distinct from the per-station-per-cmdLabel
		/// column-status table queried internally by AmslAreColumnsDone().
		/// </summary>
		public AmslAllStationStatusRtn AmslGetAllStationStatus()
		{
			AmslAllStationStatusRtn rtn = new AmslAllStationStatusRtn();
			try
			{
				var r = Am4a.AmslGetAllStationStatus(out var flags, out var truncated);
				rtn.PmcRtn = (PMCRTN)r;
				rtn.Truncated = truncated;
				// One snapshot per flag byte, so the array length is the number of stations
				// returned.
				rtn.Stations = new AmslStationSnapshot[flags.Length];
				for (int i = 0; i < flags.Length; i++)
				{
					byte f = flags[i];
					// Each byte is unpacked: the low four bits are the state, 0x10 empty, 0x20
					// skipped, 0x40 queue full, and 0x80 is not read. Example: 0x53 gives state 3,
					// empty, not skipped, queue full.
					rtn.Stations[i].StationState = (AMSLSTATIONSTATE)(f & 0x0F);
					rtn.Stations[i].IsEmpty = (f & 0x10) != 0;
					rtn.Stations[i].IsSkipped = (f & 0x20) != 0;
					rtn.Stations[i].IsQueueFull = (f & 0x40) != 0;
				}
				return rtn;
			}
			catch (Exception)
			{
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Clears all per-station throughput counters on the PMC. Call at the start of a
		/// measurement interval; AmslAllStationStatusRtn's per-station decode is unaffected.
		/// </summary>
		public PMCRTN AmslPerfResetThroughput()
		{
			try
			{
				return (PMCRTN)Am4a.AmslPerfResetThroughput();
			}
			catch (Exception)
			{
				return PMCRTN.EXCEPTION;
			}
		}

		/// <summary>
		/// Per-station throughput counters accumulated since the last perf reset. AmslPerfThroughput
		/// carries one AmslPerfThroughputEntry per top-level station with a non-zero count for at least
		/// one of the three counters. ErrorCode and PerfError (the PMCRTN of the actual PMC reply) are
		/// always populated, including on transport failure.
		/// </summary>
		public AmslPerfThroughput AmslPerfQueryThroughput()
		{
			try
			{
				// Query kind 1 selects throughput with station 0; AmslPerfQueryPerformance uses
				// kind 2.
				int throughputQuery = 1;
				var r = Am4a.AmslPerfQuery(throughputQuery, 0, out var replyData);
				// FromReply parses the reply bytes together with the code.
				return AmslPerfThroughput.FromReply((PMCRTN)r, replyData);
			}
			catch (Exception)
			{
				// On exception only PmcRtn is set on a fresh result.
				var rtn = new AmslPerfThroughput();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		/// <summary>
		/// Per-station move-time samples (ms) accumulated since the last perf reset. stationID = 0 (the
		/// default) requests the global aggregate across every station with samples; a non-zero
		/// stationID requests only that one station. ErrorCode and PerfError (the PMCRTN of the actual
		/// PMC reply) are always populated, including on transport failure.
		/// </summary>
		public AmslPerfSamples AmslPerfQueryPerformance(int stationID = 0)
		{
			try
			{
				// Kind 2 with the caller's station, 0 meaning all stations.
				int performanceQuery = 2;
				var r = Am4a.AmslPerfQuery(performanceQuery, stationID, out var replyData);
				return AmslPerfSamples.FromReply((PMCRTN)r, replyData);
			}
			catch (Exception)
			{
				var rtn = new AmslPerfSamples();
				rtn.PmcRtn = PMCRTN.EXCEPTION;
				return rtn;
			}
		}

		#endregion
	}
}
