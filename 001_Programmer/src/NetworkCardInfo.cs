/*
 * Holds one host adapter's index, description, MAC bytes and dotted IP string, as read during
 * adapter enumeration. It also holds destIp, which the programmer sets when it picks a fallback
 * device address.
 */
using System;

namespace Programmer
{
    public class NetworkCardInfo
    {
        private int _index;
        private string _ipAddr_s;
        private uint _ipAddr;
        private uint _destIp;
        private string _adapterDesc;
        private byte[] _adaptorMacAddress;

        public NetworkCardInfo(int index, string ipAddr_s, string adapterDesc, byte[] adaptorMacAddress_)
        {
            _index = index;
            _ipAddr_s = ipAddr_s;
            _adapterDesc = adapterDesc;
            _adaptorMacAddress = adaptorMacAddress_;
        }

        public int index
        {
            get { return _index; }
        }

        public uint ipAddr
        {
            get
            {
                string[] ipAddrList = _ipAddr_s.Split('.');

                _ipAddr = 0;

                for (int i = 3; i >= 0; i--)
                {
                    _ipAddr += Convert.ToUInt32(ipAddrList[3 - i]) << (i * 8);
                }
                return _ipAddr;
            }
        }

        public byte[] adaptorMacAddress
        {
            get { return _adaptorMacAddress; }
        }

        public string adapterDesc
        {
            get { return _adapterDesc; }
        }
        
        public string ipAddr_s
        {
            get { return _ipAddr_s; }
        }

        /// <summary>
        /// Stays 0 until start sets it on a fallback attempt; the first attempt uses the caller's
        /// address and leaves it unchanged.
        /// </summary>
        public uint destIp
        {
            get { return _destIp; }
            set { _destIp = value; }
        }
    }
}
