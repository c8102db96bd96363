// Stand-in for UNet's transport layer (UnityEngine.Networking.NetworkTransport) between the starts of the game on this
// machine: each connection is a TCP socket carrying length-framed messages; SyncVar values, command and RPC arguments
// travel as typed values. While the transport is up and a server or client runs, frames keep to the wall clock, as a
// device's frame rate does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine.Networking
{
	public sealed class NetworkTransport
	{
		static readonly Stopwatch clock = new Stopwatch();
		static double played;
		static bool started;

		public static void Init()
		{
			started = true;
			played = 0;
			clock.Restart();
		}

		public static void Shutdown() { started = false; }

		// One frame a sixtieth of a second while a server or client runs: a start that runs ahead of the clock waits, one that
		// falls behind does not catch up.
		internal static void Pace()
		{
			if (!started || !NetworkServer.active && !NetworkClient.active) return;
			played += Time.unscaledDeltaTime;
			double ahead = played - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else if (ahead < -0.25) played = clock.Elapsed.TotalSeconds;
		}

		internal static IPEndPoint EndPoint(string address, int port)
		{
			if (!IPAddress.TryParse(address, out IPAddress ip))
			{
				IPAddress[] found = Dns.GetHostAddresses(address);
				ip = found.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? found.First();
			}
			return new IPEndPoint(ip, port);
		}
	}

	internal enum MsgType : byte { AddPlayer, Ready, LobbyReadyToBegin, Scene, Spawn, SyncVars, ObjectDestroy, Command, Rpc }

	// One end of a connection: messages framed by their length.
	internal sealed class Link
	{
		readonly Socket socket;
		readonly List<byte> received = new List<byte>();
		public bool closed { get; private set; }

		public Link(Socket socket)
		{
			this.socket = socket;
			socket.NoDelay = true;
		}

		public void Send(MsgType type, Action<BinaryWriter> body = null)
		{
			if (closed) return;
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream);
			w.Write(0);
			w.Write((byte)type);
			body?.Invoke(w);
			w.Seek(0, SeekOrigin.Begin);
			w.Write((int)stream.Length - 4);
			try { socket.Send(stream.ToArray()); }
			catch (SocketException) { Close(); }
		}

		public List<BinaryReader> Receive()
		{
			var messages = new List<BinaryReader>();
			if (closed) return messages;
			try
			{
				while (socket.Available > 0)
				{
					var chunk = new byte[socket.Available];
					received.AddRange(chunk.Take(socket.Receive(chunk)));
				}
				if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0) Close();
			}
			catch (SocketException) { Close(); }
			while (received.Count >= 4)
			{
				int length = BitConverter.ToInt32(received.GetRange(0, 4).ToArray(), 0);
				if (received.Count < 4 + length) break;
				messages.Add(new BinaryReader(new MemoryStream(received.GetRange(4, length).ToArray())));
				received.RemoveRange(0, 4 + length);
			}
			return messages;
		}

		public void Close()
		{
			if (closed) return;
			closed = true;
			try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
			socket.Close();
		}

		// A client's attempt to reach the server; on this machine an answer or a refusal comes at once.
		public static Link Connect(IPEndPoint target)
		{
			var socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				if (socket.ConnectAsync(target).Wait(200)) return new Link(socket);
			}
			catch (AggregateException) { }
			socket.Close();
			return null;
		}
	}

	// Typed values of SyncVars and of command and RPC arguments, and the state of a spawned object.
	internal static class Wire
	{
		public static void Write(BinaryWriter w, object value)
		{
			switch (value)
			{
				case bool b: w.Write((byte)1); w.Write(b); break;
				case int i: w.Write((byte)2); w.Write(i); break;
				case float f: w.Write((byte)3); w.Write(f); break;
				case string s: w.Write((byte)4); w.Write(s); break;
				case Vector3 v: w.Write((byte)5); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
				case NetworkInstanceId id: w.Write((byte)6); w.Write(id.Value); break;
				default: w.Write((byte)0); break;
			}
		}

		public static object Read(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 1: return r.ReadBoolean();
				case 2: return r.ReadInt32();
				case 3: return r.ReadSingle();
				case 4: return r.ReadString();
				case 5: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 6: return new NetworkInstanceId(r.ReadUInt32());
				default: return null;
			}
		}

		static IEnumerable<FieldInfo> SyncVars(NetworkBehaviour b) =>
			b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SyncVarAttribute), true));

		public static void WriteState(BinaryWriter w, NetworkIdentity id)
		{
			NetworkBehaviour[] behaviours = id.behaviours;
			var values = behaviours.SelectMany((b, i) => SyncVars(b).Select(f => (i, f.Name, f.GetValue(b)))).ToList();
			w.Write(values.Count);
			foreach ((int index, string name, object value) in values)
			{
				w.Write((byte)index);
				w.Write(name);
				Write(w, value);
			}
		}

		public static void ReadState(BinaryReader r, NetworkIdentity id)
		{
			NetworkBehaviour[] behaviours = id.behaviours;
			for (int n = r.ReadInt32(); n > 0; n--)
			{
				int index = r.ReadByte();
				string name = r.ReadString();
				object value = Read(r);
				if (index < behaviours.Length) behaviours[index].GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(behaviours[index], value);
			}
		}

		public static void WriteCall(BinaryWriter w, NetworkBehaviour b, string name, object[] args)
		{
			w.Write(b.netId.Value);
			w.Write((byte)Array.IndexOf(b.GetComponent<NetworkIdentity>().behaviours, b));
			w.Write(name);
			w.Write((byte)args.Length);
			foreach (object a in args) Write(w, a);
		}

		// Runs a command or RPC that arrived for one of the objects: the method of that name on the same behaviour.
		public static void Invoke(BinaryReader r, Func<NetworkInstanceId, NetworkIdentity> find)
		{
			NetworkIdentity id = find(new NetworkInstanceId(r.ReadUInt32()));
			int index = r.ReadByte();
			string name = r.ReadString();
			object[] args = Enumerable.Range(0, r.ReadByte()).Select(_ => Read(r)).ToArray();
			if (id == null) { Debug.LogWarning("Did not find target for " + name + " message"); return; }
			NetworkBehaviour b = id.behaviours[index];
			MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
