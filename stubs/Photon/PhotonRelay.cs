// Stands in for the Photon cloud: the rooms of the players on this machine, relayed over loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Kept by the first process on this machine that connects to the port (a listener on 127.0.0.1);
/// the other processes reach it over loopback, its own players without a socket. Players send one
/// JSON object a line: "join" (the room of that name, made with the given options when there is
/// none) and "rpc" (passed on to the room's "others", "all" or "master"). It answers "welcome"
/// (the counts), "joined" or "full", and tells a room's players of "entered", "left" (with the
/// master client, the lowest actor left) and each "rpc" (with its sender). It decides nothing of
/// the game.
/// </summary>
internal class PhotonRelay
{
	internal class Peer
	{
		internal Action<string> Send;
		internal RoomState Room;
		internal int Actor;
	}

	internal class RoomState
	{
		internal string Name;
		internal int MaxPlayers;
		internal JsonNode Props;
		internal int LastActor;
		internal Peer Master;
		internal readonly List<Peer> Peers = new List<Peer>();
	}

	private static readonly object sLock = new object();
	private static readonly Dictionary<int, PhotonRelay> sServed = new Dictionary<int, PhotonRelay>();
	private readonly Dictionary<string, RoomState> mRooms = new Dictionary<string, RoomState>();
	private readonly List<Peer> mPeers = new List<Peer>();

	/// <summary>The relay this process serves on the port, started now if the port is free; null when another process serves it.</summary>
	internal static PhotonRelay Serve(int port)
	{
		lock (sLock)
		{
			PhotonRelay relay;
			if (sServed.TryGetValue(port, out relay))
			{
				return relay;
			}
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			try
			{
				listener.Start();
			}
			catch (SocketException)
			{
				return null;
			}
			relay = new PhotonRelay();
			sServed[port] = relay;
			Thread accept = new Thread(() => relay.Accept(listener));
			accept.IsBackground = true;
			accept.Start();
			return relay;
		}
	}

	private void Accept(TcpListener listener)
	{
		while (true)
		{
			TcpClient tcp = listener.AcceptTcpClient();
			NetworkStream stream = tcp.GetStream();
			StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
			writer.AutoFlush = true;
			Peer peer = Connect(line => WriteLine(writer, line));
			Thread read = new Thread(() =>
			{
				ReadLines(stream, line => Receive(peer, line));
				Drop(peer);
				tcp.Close();
			});
			read.IsBackground = true;
			read.Start();
		}
	}

	internal static void WriteLine(StreamWriter writer, string line)
	{
		try
		{
			writer.Write(line + "\n");
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	/// <summary>Hands each line read to the action until the stream ends or breaks.</summary>
	internal static void ReadLines(Stream stream, Action<string> action)
	{
		StreamReader reader = new StreamReader(stream, Encoding.UTF8);
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				action(line);
			}
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	/// <summary>A player on the master server; it is welcomed with the counts.</summary>
	internal Peer Connect(Action<string> send)
	{
		lock (sLock)
		{
			Peer peer = new Peer();
			peer.Send = send;
			mPeers.Add(peer);
			int inRooms = 0;
			foreach (RoomState room in mRooms.Values)
			{
				inRooms += room.Peers.Count;
			}
			JsonObject welcome = Message("welcome");
			welcome["rooms"] = mRooms.Count;
			welcome["inRooms"] = inRooms;
			welcome["onMaster"] = mPeers.Count - inRooms;
			send(welcome.ToJsonString());
			return peer;
		}
	}

	internal void Receive(Peer peer, string line)
	{
		lock (sLock)
		{
			if (!mPeers.Contains(peer))
			{
				return;
			}
			JsonObject msg = JsonNode.Parse(line).AsObject();
			switch ((string)msg["op"])
			{
			case "join":
				Join(peer, msg);
				break;
			case "rpc":
				RoomState room = peer.Room;
				if (room == null)
				{
					return;
				}
				string to = (string)msg["to"];
				msg.Remove("to");
				msg["from"] = peer.Actor;
				foreach (Peer p in room.Peers)
				{
					if (to == "all" || (to == "others" && p != peer) || (to == "master" && p == room.Master))
					{
						p.Send(msg.ToJsonString());
					}
				}
				break;
			}
		}
	}

	private void Join(Peer peer, JsonObject msg)
	{
		if (peer.Room != null)
		{
			return;
		}
		string name = (string)msg["room"];
		RoomState room;
		bool created = !mRooms.TryGetValue(name, out room);
		if (created)
		{
			room = new RoomState();
			room.Name = name;
			room.MaxPlayers = (int)msg["max"];
			room.Props = msg["props"] != null ? msg["props"].DeepClone() : new JsonObject();
			mRooms[name] = room;
		}
		else if (room.MaxPlayers > 0 && room.Peers.Count >= room.MaxPlayers)
		{
			peer.Send(Message("full").ToJsonString());
			return;
		}
		peer.Room = room;
		peer.Actor = ++room.LastActor;
		if (room.Master == null)
		{
			room.Master = peer;
		}
		JsonObject entered = Message("entered");
		entered["actor"] = peer.Actor;
		foreach (Peer p in room.Peers)
		{
			p.Send(entered.ToJsonString());
		}
		room.Peers.Add(peer);
		JsonArray actors = new JsonArray();
		foreach (Peer p in room.Peers)
		{
			actors.Add(p.Actor);
		}
		JsonObject joined = Message("joined");
		joined["room"] = name;
		joined["max"] = room.MaxPlayers;
		joined["props"] = room.Props.DeepClone();
		joined["actor"] = peer.Actor;
		joined["created"] = created;
		joined["players"] = actors;
		joined["master"] = room.Master.Actor;
		peer.Send(joined.ToJsonString());
	}

	/// <summary>The player is gone: it leaves its room, whose others hear of it and of their master client.</summary>
	internal void Drop(Peer peer)
	{
		lock (sLock)
		{
			if (!mPeers.Remove(peer) || peer.Room == null)
			{
				return;
			}
			RoomState room = peer.Room;
			room.Peers.Remove(peer);
			peer.Room = null;
			if (room.Peers.Count == 0)
			{
				mRooms.Remove(room.Name);
				return;
			}
			if (room.Master == peer)
			{
				// Peers are kept in the order they joined: the lowest actor first.
				room.Master = room.Peers[0];
			}
			JsonObject left = Message("left");
			left["actor"] = peer.Actor;
			left["master"] = room.Master.Actor;
			foreach (Peer p in room.Peers)
			{
				p.Send(left.ToJsonString());
			}
		}
	}

	internal static JsonObject Message(string op)
	{
		JsonObject msg = new JsonObject();
		msg["op"] = op;
		return msg;
	}
}
