// Stand-in for the maker's personal data request service (the form GDPRDataRequest posts): a small HTTP server on this
// machine that takes the form and answers as the service would: 200 "accepted" for a request type it knows with an email,
// advertising id, ukai and game name; 400 naming the first field at fault for a malformed form. Each form it takes is
// printed as a line and kept in Received. The host starts it on a free local port unless GAME_WEB_SERVER names a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class DataRequestService
{
	static readonly string[] types = { "retrieve", "erasure", "cancelErasure" };
	static readonly string[] fields = { "type", "email", "adId", "ukai", "gameName" };

	/// <summary>The forms taken, field by field, in the order they came.</summary>
	public static readonly List<Dictionary<string, string>> Received = new List<Dictionary<string, string>>();

	/// <summary>Starts answering on a free port of this machine; returns the address:port to send to.</summary>
	public static string Start()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = probe.LocalEndpoint.ToString();
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://" + address + "/");
		listener.Start();
		new Thread(() => Serve(listener)) { IsBackground = true }.Start();
		return address;
	}

	static void Serve(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext context = listener.GetContext();
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('=', 2))
				.GroupBy(pair => Uri.UnescapeDataString(pair[0])).ToDictionary(g => g.Key, g => Uri.UnescapeDataString(g.First().Length > 1 ? g.First()[1] : ""));
			string fault = context.Request.HttpMethod != "POST" ? "method"
				: fields.FirstOrDefault(f => !form.ContainsKey(f) || form[f].Length == 0 && f != "adId")
				?? (!types.Contains(form["type"]) ? "type" : !form["email"].Contains('@') ? "email" : null);
			if (fault == null)
			{
				lock (Received) Received.Add(form);
				Console.WriteLine("data request received: " + string.Join(" ", fields.Select(f => f + "=" + form[f])));
			}
			byte[] answer = Encoding.UTF8.GetBytes(fault == null ? "accepted" : "malformed request: " + fault);
			context.Response.StatusCode = fault == null ? 200 : 400;
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}
	}
}
