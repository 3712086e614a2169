using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Programmer
{
    public class IPConfig
    {
        /// <summary>
        /// These constants mirror the iphlpapi values. Only ERROR_BUFFER_OVERFLOW, ETHERNET and
        /// WIFI are used here.
        /// </summary>
        private const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128;
        private const int ERROR_BUFFER_OVERFLOW = 111;
        private const int MAX_ADAPTER_NAME_LENGTH = 256;
        private const int MAX_ADAPTER_ADDRESS_LENGTH = 6;
        private const int MIB_IF_TYPE_OTHER = 1;
        private const int MIB_IF_TYPE_ETHERNET = 6;
        private const int MIB_IF_TYPE_TOKENRING = 9;
        private const int MIB_IF_TYPE_FDDI = 15;
        private const int MIB_IF_TYPE_PPP = 23;
        private const int MIB_IF_TYPE_LOOPBACK = 24;
        private const int MIB_IF_TYPE_SLIP = 28;
        private const int MIB_IF_TYPE_WIFI = 71;

        #region Structure Declarations

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IP_ADDRESS_STRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Address;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IP_ADDR_STRING
        {
            /// <summary>
            /// Next points to another native IP_ADDR_STRING. It is kept as a raw pointer, so only
            /// the first address of each list is marshalled.
            /// </summary>
            public IntPtr Next;         // Struct IP_ADDR_STRING
            public IP_ADDRESS_STRING IpAddress;
            public IP_ADDRESS_STRING IpMask;
            public Int32 Context;
        }

        //typedef struct _IP_ADAPTER_INFO {  
        //   struct _IP_ADAPTER_INFO* Next;                              
        //   DWORD ComboIndex;   
        //   char AdapterName[260];   
        //   char Description[132];   
        //   UINT AddressLength;   
        //   BYTE Address[6];   
        //   DWORD Index;   
        //   UINT Type;   
        //   UINT DhcpEnabled;   
        //   PIP_ADDR_STRING CurrentIpAddress;   -- avoid (length is variable in unmanaged heap)
        //   IP_ADDR_STRING IpAddressList;      
        //   IP_ADDR_STRING GatewayList;   
        //   IP_ADDR_STRING DhcpServer;   
        //   BOOL HaveWins;   
        //   IP_ADDR_STRING PrimaryWinsServer;   
        //   IP_ADDR_STRING SecondaryWinsServer;   
        //   time_t LeaseObtained;   
        //   time_t LeaseExpires;   
        //} IP_ADAPTER_INFO, *PIP_ADAPTER_INFO;

        //sizeof(IP_ADAPTER_INFO) == 640

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IP_ADAPTER_INFO
        {
            /// <summary>
            /// Field order and sizes must match the native IP_ADAPTER_INFO exactly. PtrToStructure
            /// reads the fields sequentially, so any change shifts every later field.
            /// </summary>
            public IntPtr Next;
            public Int32 ComboIndex;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string AdapterDescription;

            public UInt32 AddressLength;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] Address;

            public Int32 Index;
            public UInt32 Type;
            public UInt32 DhcpEnabled;
            public IntPtr CurrentIpAddress; //varaible length! unmanaged
            public IP_ADDR_STRING IpAddressList;
            public IP_ADDR_STRING GatewayList;
            public IP_ADDR_STRING DhcpServer;
            public Boolean HaveWins;
            public IP_ADDR_STRING PrimaryWinsServer;
            public IP_ADDR_STRING SecondaryWinsServer;
            public Int32 LeaseObtained;
            public Int32 LeaseExpires;
        }
        #endregion

        #region External Dll calls 

        /// <summary>
        /// Import the GetAdaptersInfo from the IpHlpApi library.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi, SetLastError = false)]
        public extern static int GetAdaptersInfo(IntPtr pAdapterInfo, ref Int64 pBufOutLen);

        #endregion

		
		private static Dictionary<int, NetworkCardInfo> _adapterList = new Dictionary<int, NetworkCardInfo>();


        public static int getEthernetAdapterIndex()
        {
            IntPtr pArray;
            // The first call gets room for a single adapter. If more are needed, the call returns
            // ERROR_BUFFER_OVERFLOW and writes the required size into ulOutBufLen.
            Int64 ulOutBufLen = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            pArray = Marshal.AllocHGlobal(new IntPtr(ulOutBufLen));
            int result = GetAdaptersInfo(pArray, ref ulOutBufLen);

            if (result == ERROR_BUFFER_OVERFLOW)
            {
                // Need to make a second call but first we need to 
                // ReAlloc the buffer to the proper size
                pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(ulOutBufLen));
                // This second call uses the size reported by the first.
                result = GetAdaptersInfo(pArray, ref ulOutBufLen);
            }

            IP_ADAPTER_INFO adapterInfo;

            if (result == 0) 
            {
                /* Here we map the buffer pointed to by the pArray to the 
                 * IP_ADAPTER_INFO structure working our way through the 
                 * buffer using the Next pointer of the IP_ADDAPTER_INFO */
                IntPtr pEntry = pArray;

                adapterInfo = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));

                // The loop stops at the first Ethernet adapter. If there is none, it returns the
                // last adapter in the chain, whatever its type.
                while (adapterInfo.Type != MIB_IF_TYPE_ETHERNET && adapterInfo.Next != IntPtr.Zero)
                {
                    pEntry = adapterInfo.Next;
                    adapterInfo = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));
                }

                return adapterInfo.Index;
            } 

            // 0 means GetAdaptersInfo failed.
            return 0;
        }

        public static uint getAdapterIpAddress(int adapterIndex)
        {
            IntPtr pArray;
            Int64 ulOutBufLen = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            pArray = Marshal.AllocHGlobal(new IntPtr(ulOutBufLen));
            int result = GetAdaptersInfo(pArray, ref ulOutBufLen);

            if (result == ERROR_BUFFER_OVERFLOW)
            {
                // Need to make a second call but first we need to 
                // ReAlloc the buffer to the proper size
                pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(ulOutBufLen));
                result = GetAdaptersInfo(pArray, ref ulOutBufLen);
            }

            IP_ADAPTER_INFO adapterInfo;

            if (result == 0)
            {
                /* Here we map the buffer pointed to by the pArray to the 
                 * IP_ADAPTER_INFO structure working our way through the 
                 * buffer using the Next pointer of the IP_ADDAPTER_INFO */
                IntPtr pEntry = pArray;

                adapterInfo = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));

                while (adapterInfo.Type != MIB_IF_TYPE_ETHERNET && adapterInfo.Next != IntPtr.Zero)
                {
                    pEntry = adapterInfo.Next;
                    adapterInfo = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pEntry, typeof(IP_ADAPTER_INFO));
                }

                // Only the first IP of the chosen adapter is used. The string must have four
                // numeric parts, or Convert and the indexing throw.
                string[] ipAddrList = adapterInfo.IpAddressList.IpAddress.Address.ToString().Split('.');

                uint[] ipByteArray = new uint[4];
                for (int i = 0; i < 4; i++)
                {
                    ipByteArray[i] = Convert.ToUInt32(ipAddrList[i]);    
                }

                return (ipByteArray[0] << 24) + (ipByteArray[1] << 16) + (ipByteArray[2] << 8) + ipByteArray[3];
            }

            // 0 means GetAdaptersInfo failed.
            return 0;
        }

        /// <summary>
        /// Get all the invdivdual network cards with valid network addresses
        /// </summary>
        public static void GetAdapters()
        {
            IntPtr pArray;
            Int64 ulOutBufLen = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            pArray = Marshal.AllocHGlobal(new IntPtr(ulOutBufLen));
            int result = GetAdaptersInfo(pArray, ref ulOutBufLen);

            if (result == ERROR_BUFFER_OVERFLOW)
            {
                // Need to make a second call but first we need to 
                // ReAlloc the buffer to the proper size
                pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(ulOutBufLen));
                result = GetAdaptersInfo(pArray, ref ulOutBufLen);
            }

            if (result == 0)
            {
                /* Here we map the buffer pointed to by the pArray to the 
                 * IP_ADAPTER_INFO structure working our way through the 
                 * buffer using the Next pointer of the IP_ADDAPTER_INFO */
                IntPtr pEntry = pArray;

				// The list is cleared only after a successful call. On failure the exception is
				// thrown and earlier entries remain.
				_adapterList.Clear();

                do
                {
                    IP_ADAPTER_INFO adapterInfo = (IP_ADAPTER_INFO)Marshal.PtrToStructure(
                                   pEntry, typeof(IP_ADAPTER_INFO));

                    // Wired and wireless adapters are listed. All other interface types are
                    // skipped.
                    if (adapterInfo.Type == MIB_IF_TYPE_ETHERNET || adapterInfo.Type == MIB_IF_TYPE_WIFI )
                    {
                        NetworkCardInfo nci = new NetworkCardInfo(
                            adapterInfo.Index, 
                            adapterInfo.IpAddressList.IpAddress.Address,
                            adapterInfo.AdapterDescription,
                            adapterInfo.Address
                            );
                        // The dictionary is keyed by adapter index. A repeated index would make
                        // Add throw.
                        _adapterList.Add(adapterInfo.Index, nci);
                    }

                    pEntry = adapterInfo.Next;
                }
                while (pEntry != IntPtr.Zero);

                // Freeing here is safe because PtrToStructure has already copied every entry into
                // managed structs.
                Marshal.FreeHGlobal(pArray);
            }
            else
            {
                Marshal.FreeHGlobal(pArray);
                throw new InvalidOperationException("GetAdaptersInfo failed: " + result);
            }

        }

		public static Dictionary<int, NetworkCardInfo> getNetworkList()
		{
            GetAdapters();
			// Every caller receives the same static dictionary instance, which is refilled on each
			// call.
			return _adapterList;
		}
    }
}
