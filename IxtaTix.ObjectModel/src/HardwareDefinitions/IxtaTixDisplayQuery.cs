/*
 * Finds devices on the local network by sending an ASCII UDP query to port 1999 and turning the
 * replies into identifier-to-address pairs. FindLocalDisplaysWithDiscovery tries up to three
 * targets in turn: the configured address directly, then the subnet broadcast that
 * GetBroadcastAddress works out from the configured address and mask, then the link-local
 * broadcast. It moves to the next target only when the previous one returned nothing and that
 * step's flag is set. FindLocalDisplays runs one send-and-listen round on a new UdpClient and
 * stops on a socket exception, such as the receive timeout, or after 16 well-formed replies.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
	public class IxtaTixDisplayQuery
	{
		/// <summary>
		/// Finds IxtaTix devices that respond to discovery requests on the local network.
		/// </summary>
		/// <returns>A string dictionary keyed by the identifier each device reports and valued with its TCPIP address</returns>
		public static Dictionary<string, string> FindLocalDisplaysWithDiscovery(bool autoIP, bool discovery, int timeout = 5000)
		{
			// The first attempt is unicast with broadcast off, so it stops after the first reply
			// that parses. IPAddress.Parse throws FormatException if the configured text is not a
			// valid address.
			var ipAddresses = FindLocalDisplays(IPAddress.Parse(ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress), timeout,broadcast: false);

			// Both operands are plain bools, so the non-short-circuit `&` gives the same result as
			// `&&`.
			if (ipAddresses.Count == 0 & discovery)
			{
				ipAddresses = FindLocalDisplays(IPAddress.Parse(GetBroadcastAddress(ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress, ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask)), timeout,
					broadcast: true);
			}
			if (ipAddresses.Count == 0 & autoIP)
			{
				ipAddresses = FindLocalDisplays(IPAddress.Parse("169.254.255.255"), timeout,
					broadcast: true);
			}
				return ipAddresses;
		}

		/// <summary>
		/// Returns every pair collected before the loop ended. With no replies at all, this comes
		/// back empty after about `timeout` milliseconds.
		/// </summary>
		private static Dictionary<string, string> FindLocalDisplays(IPAddress address, int timeout, bool broadcast = true)
		{
			Dictionary<string, string> ipAddresses = new Dictionary<string, string>();
			using (var udpClient = new UdpClient())
			{
				try
				{
					udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
					udpClient.ExclusiveAddressUse = false;
					udpClient.EnableBroadcast = broadcast;
                    // A TTL of 2 keeps the query within one router hop of this host.
                    udpClient.Ttl = 2;
					// Each Receive blocks for at most this many milliseconds. A quiet interval
					// raises SocketException, which the catch below turns into a normal return.
					udpClient.Client.ReceiveTimeout = timeout;
					byte[] sendbuffer = Encoding.ASCII.GetBytes("PVDiscovery Query");
					var sentCount = udpClient.Send(sendbuffer, sendbuffer.Length, new IPEndPoint(address, 1999));

					Console.WriteLine("IxtaTix Listener Open");
					byte[] receiveBytes;
					// Only replies that start with the discovery prefix count toward the 16. Other
					// datagrams are read and dropped without advancing the counter.
					int maxTries = 16;
					int currentTry = 0;
					while (currentTry < maxTries)
					{ 
						var RemoteIpEndPoint = new IPEndPoint(IPAddress.Any,1999);
						if (!broadcast)
							RemoteIpEndPoint.Address = address;
						// Receive overwrites RemoteIpEndPoint with the sender of the datagram it
						// returns.
						receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);
						string returnData = Encoding.ASCII.GetString(receiveBytes);
						if (returnData.StartsWith("PVDiscovery Address:"))
						{
							currentTry++;
							// For a reply of the form "PVDiscovery Address:A|B", this slice gives
							// "A|B". The next lines split it into address "A" and key "B".
							string ipAddress = returnData["PVDiscovery Address:".Length..];
							// A reply without "|" is passed over.
							if (returnData.Contains("|"))
							{
								ipAddress = ipAddress[..ipAddress.IndexOf("|")];
								string macaddress = returnData[(returnData.IndexOf("|") + 1)..];
								// Assigning through the indexer means a repeated identifier
								// replaces the earlier address instead of throwing.
								ipAddresses[macaddress] = ipAddress;
								if (!broadcast)
									break;
							}
						}
					}
				}
				catch (SocketException)
				{
					// The using block would also dispose the client. Whatever was gathered before
					// the exception is still returned.
					udpClient.Close();
					return ipAddresses;
				}
				udpClient.Close();
			}
			return ipAddresses;
		}

		/// <summary>
		/// Sets all host bits by ORing each address byte with the inverted mask byte. For example,
		/// byte 20 under mask byte 0 becomes 20 | 255 = 255, while a byte under mask 255 stays
		/// unchanged. Mixing IPv4 and IPv6 (4 vs 16 bytes) throws ArgumentException.
		/// </summary>
		public static string GetBroadcastAddress(string ipAddress, string subnetMask)
		{
			IPAddress ip = IPAddress.Parse(ipAddress);
			IPAddress mask = IPAddress.Parse(subnetMask);

			byte[] ipAdressBytes = ip.GetAddressBytes();
			byte[] subnetMaskBytes = mask.GetAddressBytes();

			if (ipAdressBytes.Length != subnetMaskBytes.Length)
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

			byte[] broadcastAddress = new byte[ipAdressBytes.Length];
			for (int i = 0; i < broadcastAddress.Length; i++)
			{
				broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ byte.MaxValue));
			}
			return new IPAddress(broadcastAddress).ToString();
		}
	}
}
