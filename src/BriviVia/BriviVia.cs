/*
 * Declares three result-code enums, each starting at zero: a yes/no user answer, PMC update
 * outcomes, and updater connection outcomes.
 */
namespace BriviVia
{
  internal enum UserResponse
  {
      YES = 0,
      NO,
  };

  public enum PmcUpdateResult
  {
      SUCCESSFUL = 0,
      FAILED,
      FAILED_CONNECTION_LOST,
      FAILED_CONNECTION_DEAD,
      FAILED_POWERCYCLE_REQUIRED,
      FAILED_EXCEPTION,
      CANCELLED,
    };

  public enum UpdaterConnectionRtn
  {
        CONNECTED = 0,
        MULTIPLE_CONNECTED,
        NO_MASTERSHIP,
        NO_CONNECTION,
        CONNECTION_AVAILABLE,
        TIMEOUT,
        EXCEPTION,
  };
}
