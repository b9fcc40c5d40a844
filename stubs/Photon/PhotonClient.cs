// Part of the Photon PUN stand-in: one player's connection to the cloud stand-in (PhotonRelay) and its view of the room.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

/// <summary>
/// What the cloud sends runs on the main thread with the next frames (PhotonNetwork.Dispatch);
/// only the process's own player (main) reports it to the scene's callbacks. A message of an
/// earlier connection (Session) is dropped.
/// </summary>
internal class PhotonClient
{
	internal readonly PhotonPlayer Player = new PhotonPlayer(-1);
	internal Room Room;
	internal bool Connected;
	internal bool Connecting;
	internal bool Joining;
	internal int Session;
	internal int RoomCount;
	internal int PlayersInRooms;
	internal int PlayersOnMaster;

	private readonly bool mMain;
	private Action<string> mSend;
	private Action mClose;

	internal PhotonClient(bool main)
	{
		mMain = main;
	}

	/// <summary>Serves the relay on the port when it is free, else connects to the process serving it; false when none answers.</summary>
	internal bool Connect(int port)
	{
		Reset();
		int session = Session;
		PhotonRelay relay = PhotonRelay.Serve(port);
		if (relay != null)
		{
			PhotonRelay.Peer peer = relay.Connect(line => Receive(line, session));
			mSend = line => relay.Receive(peer, line);
			mClose = () => relay.Drop(peer);
		}
		else
		{
			TcpClient tcp = new TcpClient();
			try
			{
				tcp.Connect(IPAddress.Loopback, port);
			}
			catch (SocketException)
			{
				return false;
			}
			System.IO.StreamWriter writer = new System.IO.StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
			writer.AutoFlush = true;
			bool closed = false;
			Thread read = new Thread(() =>
			{
				PhotonRelay.ReadLines(tcp.GetStream(), line => Receive(line, session));
				if (!closed)
				{
					PhotonNetwork.Enqueue(this, session, Lost);
				}
			});
			read.IsBackground = true;
			read.Start();
			mSend = line => PhotonRelay.WriteLine(writer, line);
			mClose = () =>
			{
				closed = true;
				tcp.Close();
			};
		}
		Connecting = true;
		return true;
	}

	internal void Join(string roomName, RoomOptions options)
	{
		Joining = true;
		JsonObject msg = PhotonRelay.Message("join");
		msg["room"] = roomName;
		msg["max"] = options != null ? options.MaxPlayers : 0;
		JsonObject props = new JsonObject();
		if (options != null && options.CustomRoomProperties != null)
		{
			foreach (KeyValuePair<object, object> kv in options.CustomRoomProperties)
			{
				props[kv.Key.ToString()] = Encode(kv.Value);
			}
		}
		msg["props"] = props;
		mSend(msg.ToJsonString());
	}

	internal void SendRpc(string to, int viewID, string methodName, object[] parameters)
	{
		JsonObject msg = PhotonRelay.Message("rpc");
		msg["to"] = to;
		msg["view"] = viewID;
		msg["method"] = methodName;
		JsonArray args = new JsonArray();
		foreach (object p in parameters)
		{
			args.Add(Encode(p));
		}
		msg["args"] = args;
		mSend(msg.ToJsonString());
	}

	/// <summary>Leaves the cloud; true when it was connected or connecting.</summary>
	internal bool Disconnect()
	{
		if (!Connected && !Connecting)
		{
			return false;
		}
		mClose();
		Reset();
		return true;
	}

	private void Reset()
	{
		Connected = false;
		Connecting = false;
		Joining = false;
		Room = null;
		Player.ID = -1;
		Session++;
		mSend = null;
		mClose = null;
	}

	private void Receive(string line, int session)
	{
		PhotonNetwork.Enqueue(this, session, () => Handle(JsonNode.Parse(line).AsObject()));
	}

	// The cloud closed the connection: the failure is told while the room is still known, then the disconnect.
	private void Lost()
	{
		if (mMain)
		{
			PhotonNetwork.SendCallback("OnConnectionFail", DisconnectCause.DisconnectByServer);
		}
		Reset();
		if (mMain)
		{
			PhotonNetwork.SendCallback("OnDisconnectedFromPhoton");
		}
	}

	private void Handle(JsonObject msg)
	{
		switch ((string)msg["op"])
		{
		case "welcome":
			Connecting = false;
			Connected = true;
			RoomCount = (int)msg["rooms"];
			PlayersInRooms = (int)msg["inRooms"];
			PlayersOnMaster = (int)msg["onMaster"];
			if (mMain)
			{
				PhotonNetwork.OnWelcome();
			}
			break;

		case "joined":
			Joining = false;
			Player.ID = (int)msg["actor"];
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			foreach (KeyValuePair<string, JsonNode> kv in msg["props"].AsObject())
			{
				props[kv.Key] = Decode(kv.Value);
			}
			Room = new Room((string)msg["room"], props);
			foreach (JsonNode a in msg["players"].AsArray())
			{
				Room.mPlayers.Add((int)a == Player.ID ? Player : new PhotonPlayer((int)a));
			}
			Room.mMaster = Find((int)msg["master"]);
			if (mMain)
			{
				PhotonNetwork.OnJoined((bool)msg["created"]);
			}
			break;

		case "full":
			Joining = false;
			Debug.LogError("JoinOrCreateRoom failed: the room is full.");
			if (mMain)
			{
				// This callback gets no arguments here, where PUN passes the error code and
				// message as an object array.
				PhotonNetwork.SendCallback("OnPhotonJoinRoomFailed");
			}
			break;

		case "entered":
			PhotonPlayer entered = new PhotonPlayer((int)msg["actor"]);
			Room.mPlayers.Add(entered);
			if (mMain)
			{
				PhotonNetwork.SendCallback("OnPhotonPlayerConnected", entered);
			}
			break;

		case "left":
			PhotonPlayer left = Find((int)msg["actor"]);
			PhotonPlayer master = Find((int)msg["master"]);
			Room.mPlayers.Remove(left);
			bool switched = master != Room.mMaster;
			Room.mMaster = master;
			if (mMain)
			{
				PhotonNetwork.SendCallback("OnPhotonPlayerDisconnected", left);
				if (switched)
				{
					PhotonNetwork.SendCallback("OnMasterClientSwitched", master);
				}
			}
			break;

		case "rpc":
			JsonArray args = msg["args"].AsArray();
			object[] parameters = new object[args.Count];
			for (int n = 0; n < args.Count; n++)
			{
				parameters[n] = Decode(args[n]);
			}
			int from = (int)msg["from"];
			PhotonNetwork.ExecuteRpc((int)msg["view"], this, Find(from) ?? new PhotonPlayer(from), (string)msg["method"], parameters);
			break;
		}
	}

	private PhotonPlayer Find(int actor)
	{
		foreach (PhotonPlayer p in Room.mPlayers)
		{
			if (p.ID == actor)
			{
				return p;
			}
		}
		return null;
	}

	// A value as sent: its kind and itself (the kinds RPCs and room properties carry).
	private static JsonNode Encode(object value)
	{
		if (value == null)
		{
			return null;
		}
		JsonNode v;
		// Only these kinds are sent. A Vector3, Quaternion, array or Hashtable throws here, though
		// PUN itself can send them.
		if (value is int) v = (int)value;
		else if (value is string) v = (string)value;
		else if (value is bool) v = (bool)value;
		else if (value is float) v = (float)value;
		else if (value is double) v = (double)value;
		else if (value is long) v = (long)value;
		else if (value is byte) v = (byte)value;
		else throw new ArgumentException("Photon cannot send a value of type " + value.GetType());
		return new JsonArray(value.GetType().Name, v);
	}

	private static object Decode(JsonNode node)
	{
		if (node == null)
		{
			return null;
		}
		JsonNode v = node[1];
		switch ((string)node[0])
		{
		case "Int32": return (int)v;
		case "String": return (string)v;
		case "Boolean": return (bool)v;
		case "Single": return (float)v;
		case "Double": return (double)v;
		case "Int64": return (long)v;
		default: return (byte)v;
		}
	}
}
