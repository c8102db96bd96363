/*
 * Asks an NTP server for the current time, given in the device's time zone as DateTime.Now and
 * the remote-settings dates are. The server is the one the GAME_NTP_SERVER
 * setting names (a host, or address:port), this machine when unset. No answer within a second,
 * or any error, gives DateTime.MinValue, which the caller treats as "no network time".
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Networking
{
	public static class NtpClient
	{
		private const int Port = 123;
		private const int TimeoutMilliseconds = 1000;

		public static DateTime GetNetworkTime()
		{
			string server = Environment.GetEnvironmentVariable("GAME_NTP_SERVER");
			if (string.IsNullOrEmpty(server))
			{
				server = "127.0.0.1";
			}

			try
			{
				// Client request: leap indicator 0, version 3, mode 3.
				byte[] ntpData = new byte[48];
				ntpData[0] = 0x1B;

				IPEndPoint endPoint;
				if (!IPEndPoint.TryParse(server, out endPoint))
				{
					endPoint = new IPEndPoint(Dns.GetHostAddresses(server)[0], Port);
				}
				if (endPoint.Port == 0)
				{
					endPoint.Port = Port;
				}

				using (Socket socket = new Socket(endPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
				{
					socket.ReceiveTimeout = TimeoutMilliseconds;
					socket.SendTimeout = TimeoutMilliseconds;
					socket.Connect(endPoint);
					socket.Send(ntpData);
					if (socket.Receive(ntpData) < 48)
					{
						return DateTime.MinValue;
					}
				}

				// Transmit timestamp: seconds and fraction since 1900-01-01, big-endian.
				ulong seconds = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
				ulong fraction = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];
				if (seconds == 0)
				{
					return DateTime.MinValue;
				}
				ulong milliseconds = seconds * 1000 + fraction * 1000 / 0x100000000UL;
				return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}
	}
}
