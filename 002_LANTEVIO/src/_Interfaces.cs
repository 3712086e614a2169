/*
 * Small internal contracts for a port number, a dongle's network and identity details, and a
 * validity flag.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace LANTEVIO
{
	internal interface IPortNumber
	{
		Byte PortNumber { get; }
	}



	internal interface ICommonDongleInfo
	{
		IPAddress IpAddress { get; }
		IPAddress SubnetMask { get; }
		IPAddress DefaultGateway { get; }
		/// <summary>
		/// IpMode alone has a setter here, so implementers must accept writes to it.
		/// </summary>
		LantevioDongleIpAddressModes IpMode { get; set; }

		string FriendlyName { get; }
		PhysicalAddress MacAddress { get; }
		double FirmwareVersion { get; }
		string serialNumber { get; }
	}

	internal interface IValidatableValues
	{
		bool IsValid { get; }
	}
}
