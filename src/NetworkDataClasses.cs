using System;
using System.Net;
using System.Collections.Generic;

namespace IXTELIX
{
    /// <summary>
    /// This class inherits the ISingleNetInfo interface and holds the IP address, port and subnet address of a single network connection.
    /// </summary>
    internal class SingleNetworkData : ISingleNetInfo
    {
        private Int32 _portNumber;

        /// <summary>
        /// Check if a valid IP is being parsed - to detect if any empty string is input, for these, we'd keep the value instead of throwing any exception, 
        /// since empty string specify that we will just use the default setting on the PC to do the DHCP IP.
        /// </summary>
        public String IpAddress
        {
            get
            {
                return this._ipAddress;
            }
            set
            {
                IPAddress ipLocal;

                //if not a valid IPaddress, is it an empty ""? because if ""true, then we keep the property value as ""
                if (IPAddress.TryParse(value, out ipLocal)==false)
                {
                    //not a valid IP address, means can be "", or invalid input
                    if (!String.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Invalid IP Address");
                    }
                    this._ipAddress = value;
                    return;
                }

                //valid IP address
                this._ipAddress = value;
            }
        }

        /// <summary>
        /// Check for valid Range
        /// </summary>
        public int PortNumber
        {
            get
            {
                if (_portNumber != 0)
                {
                    return _portNumber;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (value > 0 && value < 1 << 16)
                {
                    //valid range
                    _portNumber = value;
                    return;
                }
                else
                {
                    throw new ArgumentException("Invalid Port");
                }
            }
        }

        public String SubnetAddress { get; set; }

        public SingleNetworkData()
        {
        }
        private String _ipAddress = "";
    }//class


    /// <summary>
    /// This class is used to organize multiple network data entries along with the status of the previous TCP command.
    /// </summary>
    internal sealed class NetworkDataList : IList<SingleNetworkData>
    {
        private List<SingleNetworkData> _netDataList;

        private TCPRTN _tcpStatus;

        public NetworkDataList()
        {
            this._netDataList = new List<SingleNetworkData>();
            this._tcpStatus = TCPRTN.UNKNOWN;
        }

        public SingleNetworkData this[int index]
        {
            get => _netDataList[index];
            set => _netDataList[index] = value;
        }

        public int Count => _netDataList.Count;

        public bool IsReadOnly => ((ICollection<SingleNetworkData>)_netDataList).IsReadOnly;

        public TCPRTN PrevTCPCmdStatus
        {
            get
            {
                return _tcpStatus;
            }
            set
            {
                _tcpStatus = value;
            }
        }

        public void Add(SingleNetworkData item)
        {
            _netDataList.Add(item);
        }

        public void Clear()
        {
            _netDataList.Clear();
        }

        public bool Contains(SingleNetworkData item)
        {
            return _netDataList.Contains(item);
        }

        public void CopyTo(SingleNetworkData[] array, int arrayIndex)
        {
            _netDataList.CopyTo(array, arrayIndex);
        }

        public IEnumerator<SingleNetworkData> GetEnumerator()
        {
            return _netDataList.GetEnumerator();
        }

        public Boolean CheckIPAlreadyAdded(String inputIPAddress)
        {
            if(_netDataList.FindIndex(x=>x.IpAddress== inputIPAddress) >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public Boolean AddSubnetMaskToIP(String inputIPAddress, String subnetMask)
        {
            Int32 currentIndex = _netDataList.FindIndex(x => x.IpAddress == inputIPAddress);
            if (currentIndex >= 0)
            {
                _netDataList[currentIndex].SubnetAddress = subnetMask;
                return true;
            }
            else
            {
                return false;
            }
        }

        public int IndexOf(SingleNetworkData item)
        {
            return _netDataList.IndexOf(item);
        }

        public void Insert(int index, SingleNetworkData item)
        {
            _netDataList.Insert(index, item);
        }

        public bool Remove(SingleNetworkData item)
        {
            return _netDataList.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _netDataList.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _netDataList.GetEnumerator();
        }
    }
}
