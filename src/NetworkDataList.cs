/*
 * Wraps a List of SingleNetworkData behind IList, forwarding every list member to it. It adds
 * lookups by IP address and a stored TCP status. Add does not check for duplicates, so callers use
 * CheckIPAlreadyAdded first when each address should appear once.
 */
using System;

using System.Linq;



using System.Net.Sockets;

using System.Collections;

using System.Collections.Generic;



namespace IXTELIX

{
    // Network data list

    internal sealed class NetworkDataList : IList<SingleNetworkData>

    {

        // NetDataList

        private List<SingleNetworkData> _netDataList;



        // mTcpStatus

        private TCPRTN _tcpStatus;



        // Constructor

        public NetworkDataList()

        {

            this._netDataList = new List<SingleNetworkData>();

            // The status starts as UNKNOWN and changes only through PrevTCPCmdStatus; no other
            // member here reads or sets it.
            this._tcpStatus = TCPRTN.UNKNOWN;

        }



        public SingleNetworkData this[int index]

        {

            get => ((IList<SingleNetworkData>)_netDataList)[index];

            set => ((IList<SingleNetworkData>)_netDataList)[index] = value;

        }



        public int Count => ((ICollection<SingleNetworkData>)_netDataList).Count;



        /// <summary>
        /// A List is never read-only, so this is always false.
        /// </summary>
        public bool IsReadOnly => ((ICollection<SingleNetworkData>)_netDataList).IsReadOnly;



        public TCPRTN PrevTCPCmdStatus { get => _tcpStatus; set => _tcpStatus = value; }



        public void Add(SingleNetworkData item)

        {

            ((ICollection<SingleNetworkData>)_netDataList).Add(item);

        }



        public void Clear()

        {

            ((ICollection<SingleNetworkData>)_netDataList).Clear();

        }



        /// <summary>
        /// SingleNetworkData does not override Equals, so Contains, IndexOf and Remove match by
        /// reference. A new object with the same address and port is not found.
        /// </summary>
        public bool Contains(SingleNetworkData item)

        {

            return ((ICollection<SingleNetworkData>)_netDataList).Contains(item);

        }



        public void CopyTo(SingleNetworkData[] array, int arrayIndex)

        {

            ((ICollection<SingleNetworkData>)_netDataList).CopyTo(array, arrayIndex);

        }



        public IEnumerator<SingleNetworkData> GetEnumerator()

        {

            return ((IEnumerable<SingleNetworkData>)_netDataList).GetEnumerator();

        }



        public bool CheckIPAlreadyAdded(string inputIPAddress)

        {

            if (this._netDataList.FindIndex(x => x.IpAddress == inputIPAddress) >= 0)

            {

                return true;

            }

            else

            {

                return false;

            }

        }



        public bool AddSubnetMaskToIP(string inputIPAddress, string subnetMask)

        {

            // Only the first entry with that exact address string is updated, and later duplicates
            // keep their old subnet. When no entry matches, the method returns false and changes
            // nothing.
            int index = this._netDataList.FindIndex(x => x.IpAddress == inputIPAddress);

            if (index >= 0)

            {

                this._netDataList[index].SubnetAddress = subnetMask;

                return true;

            }

            else

            {

                return false;

            }

        }



        public int IndexOf(SingleNetworkData item)

        {

            return ((IList<SingleNetworkData>)_netDataList).IndexOf(item);

        }



        public void Insert(int index, SingleNetworkData item)

        {

            ((IList<SingleNetworkData>)_netDataList).Insert(index, item);

        }



        public bool Remove(SingleNetworkData item)

        {

            return ((ICollection<SingleNetworkData>)_netDataList).Remove(item);

        }



        public void RemoveAt(int index)

        {

            ((IList<SingleNetworkData>)_netDataList).RemoveAt(index);

        }



        IEnumerator IEnumerable.GetEnumerator()

        {

            return ((IEnumerable<SingleNetworkData>)_netDataList).GetEnumerator();

        }

    }

}
