/*
 * Holds one endpoint: an IP address string, a port number and a subnet string.
 */
using System.Net;



namespace IXTELIX

{

    internal class SingleNetworkData : ISingleNetInfo

    {

        // Ip Address

        private string _ipAddress = "";

        public string IpAddress

        {

            get { return this._ipAddress; }

            // A valid address or an empty string is stored; any other string is refused.
            set

            {

                IPAddress result;

                if (IPAddress.TryParse(value, out result))

                {

                    this._ipAddress = value;

                }

                else

                {

                    if (!string.IsNullOrEmpty(value))

                        throw new System.ArgumentException("Invalid IP Address");

                    this._ipAddress = value;

                }

            }

        }



        // Port Number

        private int _portNumber = 0;

        public int PortNumber

        {

            // 0 is the unset state and reads as -1. Since the setter rejects 0, -1 is seen only
            // before the first valid assignment.
            get

            {

                if (this._portNumber != 0)

                {

                    return this._portNumber;

                }

                else

                {

                    return -1;

                }

            }

            set

            {

                // Only 1 to 65535 is accepted; 0, negatives and 65536 throw ArgumentException and
                // leave the old value in place.
                if ((value > 0) && (value < 65536))

                {

                    this._portNumber = value;

                }

                else

                {

                    throw new System.ArgumentException("Invalid Port");

                }

            }

        }



        // Subnet address

        public string SubnetAddress { get; set; }

    }

}
