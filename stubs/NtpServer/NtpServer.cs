// Stand-in for the network time server the game asks (NTP over UDP): a small server on this machine that answers
// each request from this machine's clock. The host starts it on a free local port unless GAME_NTP_SERVER names a server.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class NtpServer
{
	/// <summary>Starts answering on a free port of this machine; returns the address:port to ask.</summary>
	public static string Start()
	{
		var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		new Thread(() => Serve(socket)) { IsBackground = true }.Start();
		return socket.Client.LocalEndPoint.ToString();
	}

	static void Serve(UdpClient socket)
	{
		while (true)
		{
			var client = new IPEndPoint(IPAddress.Any, 0);
			byte[] request = socket.Receive(ref client);
			if (request.Length < 48)
			{
				continue;
			}
			// Answer: leap indicator 0, version 3, mode 4 (server), stratum 1; the transmit timestamp is
			// seconds and fraction since 1900-01-01 UTC, big-endian.
			byte[] answer = new byte[48];
			answer[0] = 0x1C;
			answer[1] = 1;
			TimeSpan since1900 = DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			ulong seconds = (ulong)since1900.TotalSeconds;
			ulong fraction = (ulong)((since1900.TotalSeconds - seconds) * 0x100000000L);
			for (int i = 0; i < 4; i++)
			{
				answer[40 + i] = (byte)(seconds >> (24 - 8 * i));
				answer[44 + i] = (byte)(fraction >> (24 - 8 * i));
			}
			socket.Send(answer, answer.Length, client);
		}
	}
}
