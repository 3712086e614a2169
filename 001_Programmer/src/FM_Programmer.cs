/*
 * Programs a networked target device with firmware embedded in this assembly. The constructor
 * writes that firmware out to a hex file. start builds Ethernet options for the chosen network
 * card and runs startProcess, which connects, erases, programs, verifies and disconnects. If a run
 * throws the library's FMException, start tries other device addresses in turn: the given one, the
 * card's own address plus 10, then minus 10, then a random host on the card's subnet. The attempts
 * share _ethOptions and networkCardInfo, and start rewrites both before each one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using log4net;

using FlashMagicARMCortexEthernetNET;

namespace Programmer
{
    public class FM_Programmer
    {
        private static readonly ILog m_logger = LogManager.GetLogger(typeof(FM_Programmer));

        /// <summary>
        /// Created once in the constructor and reused by every attempt that startProcess makes.
        /// </summary>
        private FlashMagic _flashMagicCortex;
        private string _firmwareFilePath;
        /// <summary>
        /// Rebuilt by initializeEthOptions on each start call; its ipaddr is overwritten before
        /// every attempt.
        /// </summary>
        private EthernetOptions _ethOptions;

        public NetworkCardInfo networkCardInfo;

        /// <summary>
        /// Formatted with "G" and the en-gb number format to name the hex file, so the file name
        /// comes only from this constant and not from the machine's culture.
        /// </summary>
        public const double firmwareVersion = 20190415;

        public FM_Programmer()
        {
            m_logger.Info("Launching FM_Programmer");
            _flashMagicCortex = new FlashMagic();

            // Unpacking here means the hex file path is ready before start can be called.
            _firmwareFilePath = unpackHexFile();
        }

		/// <summary>
		/// Unpack the hex file from the binaries into the local folder
		/// </summary>
		/// <returns></returns>
		private string unpackHexFile()
        {
            string baseFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Melnolin", "Programmer");
            if (!Directory.Exists(baseFolder))
            {
                Directory.CreateDirectory(baseFolder);
            }

            string hexFile = Path.Combine(baseFolder, firmwareVersion.ToString("G", CultureInfo.GetCultureInfo("en-gb").NumberFormat) + ".hex");

            // An earlier copy is removed so the file holds this assembly's embedded firmware.
            if (File.Exists(hexFile))
            {
                File.Delete(hexFile);
            }

            // Copies the embedded resource into the new file, using the stream's length to size
            // the buffer.
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Programmer.firmware.hex");
            byte[] buf = new byte[s.Length];
            s.Read(buf, 0, Convert.ToInt32(s.Length));
            FileStream fs = new FileStream(hexFile, FileMode.Create);
            fs.Write(buf, 0, buf.Length);
            fs.Close();

            return hexFile;
        }

		/// <summary>
		/// Will retrn the network card information gathere in the IPConfig class
		/// </summary>
		/// <returns></returns>
		public static Dictionary<int, NetworkCardInfo> getNetworkAdapterList()
		{
			// Each call re-enumerates the adapters into one static dictionary keyed by adapter
			// index and returns that same instance, so references returned earlier see the
			// refreshed contents.
			return IPConfig.getNetworkList();
		}

		/// <summary>
		/// Has to be called before starting the device connection process
		/// </summary>
		/// <param name="ncInfo"></param>
		private void initializeEthOptions(NetworkCardInfo ncInfo)
		{
			// The card is kept so the fallback paths in start can read its address and record the
			// chosen destIp.
			networkCardInfo = ncInfo;

            _ethOptions = new EthernetOptions();
			_ethOptions.selecteddevice = Devices.Cortex_Device_Dongle_V1; //Dongle Product ID
			_ethOptions.macaddr = new byte[] { 12, 29, 18, 224, 31, 16 };
			// The card's index tells the library which host adapter to use.
			_ethOptions.adapterindex = ncInfo.index;
		}

		/// <summary>
		/// Begin programming process - doesnt include autodiscovery yet
		/// </summary>
		/// <param name="ncInfo"></param>
		/// <param name="startIpAddress_"></param>
		/// <returns></returns>
		public bool start(NetworkCardInfo ncInfo, IPAddress startIpAddress_)
		{
			m_logger.Info("Start programming through the following network cards:");
            m_logger.Info("Description: " + ncInfo.adapterDesc
                + ", MAC Address: " + ncInfo.adaptorMacAddress
                + ", Computer IP Address (uint): " + ncInfo.ipAddr
                + ", Computer IP Address (string): " + ncInfo.ipAddr_s);

            // The result is discarded; this call only refreshes the adapter list.
            getNetworkAdapterList();
			// This must come before any startProcess call, because _ethOptions is not set until it
			// runs.
			initializeEthOptions(ncInfo);
			
			//try from a given start ip
            try
			{
				byte[] ipByteArray = startIpAddress_.GetAddressBytes();
				uint startIpAddress = 0;
				for (int i = 3; i >= 0; i--)
				{
					startIpAddress += Convert.ToUInt32(ipByteArray[3 - i]) << (i * 8);
				}
				_ethOptions.ipaddr = startIpAddress;

				startProcess();
            }
            catch (FlashMagicARMCortexEthernetNET.FMException e)
            {
				m_logger.Info("Error (1): " + e.ToString());
				//try from our address +10
				try
				{
					networkCardInfo.destIp = networkCardInfo.ipAddr + 10;
					_ethOptions.ipaddr = networkCardInfo.destIp;
                    startProcess();
                }
                catch (FlashMagicARMCortexEthernetNET.FMException f)
                {
					m_logger.Info("Error (2): " + f.ToString());
					//try from our address -10
					try
					{
						networkCardInfo.destIp = networkCardInfo.ipAddr - 10;
						_ethOptions.ipaddr = networkCardInfo.destIp;
                        startProcess();
                    }
                    catch (FlashMagicARMCortexEthernetNET.FMException err)
                    {
						m_logger.Info("Error (3): " + err.ToString());
						//try a random address on the local subnet
						try
						{
							// Fourth attempt starts from the card's dotted address string and
							// replaces only the last octet.
							byte[] ipByteArray = IPAddress.Parse(networkCardInfo.ipAddr_s).GetAddressBytes();
							//process not used to generate random numebrs as it all happens too quickly
							Random random = new Random(DateTime.Now.Millisecond + DateTime.Now.Second + DateTime.Now.Minute );
							// The offset range keeps the new last octet between 1 and 253. With a
							// last octet of 50, Next(-49, 204) gives an offset from -49 to 203.
							ipByteArray[3] = Convert.ToByte(ipByteArray[3] + random.Next(1 - ipByteArray[3], 254 - ipByteArray[3]));
							uint startIpAddress = 0;
							for (int i = 3; i >= 0; i--)
							{
								startIpAddress += Convert.ToUInt32(ipByteArray[3 - i]) << (i * 8);
							}
							
							networkCardInfo.destIp = startIpAddress;
							_ethOptions.ipaddr = networkCardInfo.destIp;

							startProcess();
						}
						catch (FlashMagicARMCortexEthernetNET.FMException f3)
						{
							m_logger.Info("Error (4): " + f3.ToString());
							// Only a fourth FMException returns false. Exceptions of other types
							// are not caught here and reach the caller.
							return false;
						}
                    }
                }
            }
            // Reached as soon as one attempt finishes without throwing.
            return true;
        }

        private void startProcess()
        {
			// The packed value has its first octet in the top byte, so the bytes are reversed
			// before logging to print the address in its usual dotted order.
			m_logger.Info("Forcing dongle to take IP Address: " + new IPAddress(new IPAddress(_ethOptions.ipaddr).GetAddressBytes().Reverse().ToArray()));
			// These steps run in order on one connection. An FMException from any step skips the
			// remaining steps and sends control to start's next fallback.
			_flashMagicCortex.Connect(_ethOptions);
			_flashMagicCortex.Erase(EraseTypes.EraseSectorsAuto, 0x00000000, 1, new FlashMagic.PROGRESSFUNC(eraseDeviceProgress), null, _firmwareFilePath);
			_flashMagicCortex.SetDefaultTimeouts();
            Console.Write("Programming");
			_flashMagicCortex.Program(_firmwareFilePath, 0, 0, 0x00, 1, null, null, 0, ProgrammingFinishingOptions.Reset, ProgrammingOptions.None, new FlashMagic.PROGRESSFUNC(programmingProgress), null);
            Console.WriteLine();
            Console.WriteLine("Programming complete");
			Console.Write("Verfy");
			_flashMagicCortex.Verify(_firmwareFilePath, 1, new FlashMagic.PROGRESSFUNC(verifyProgress), null);
			Console.WriteLine("");
            Console.WriteLine("Verify Complete");

			_flashMagicCortex.Disconnect();
        }

        /// <summary>
        /// Prints one dot for each verifying report and returns 1. Other statuses print nothing and
        /// return 0.
        /// </summary>
        private int verifyProgress(OperationStatus Status, uint Value, uint Value2, object CallbackParam)
        {
            if ((Status == OperationStatus.Verifying))
            {
				Console.Write('.');
				return 1;
            }

            return 0;
        }

        /// <summary>
        /// Both hex-reading and programming reports print dots, so the dots after "Programming"
        /// cover both phases.
        /// </summary>
        private int programmingProgress(OperationStatus Status, uint Value, uint Value2, object CallbackParam)
        {
            if ((Status == OperationStatus.ReadingHex))
            {
				Console.Write('.');
				return 1;
            }
			else if ((Status == OperationStatus.Programming))
			{
				Console.Write('.');
				return 1;
            }
			return 0;
        }

        private int eraseDeviceProgress(OperationStatus Status, uint Value, uint Value2, object CallbackParam)
        {
            if ((Status == OperationStatus.Erasing))
            {
				Console.Write('.');
				return 1;
            }

            return 0;
        }
    }
}
