/*
 * Implements the same handler interface over UnityEngine.Networking's low-level NetworkTransport:
 * one side hosts and the others connect by IP address. Traffic runs as a request-and-reply loop. A
 * client sends a placeholder message on connect, and each side answers every data packet it
 * receives with its queued outgoing text, or with the placeholder if nothing is queued. Outgoing
 * messages are not sent at once but appended, '#'-separated, to a pending string that goes out
 * with the next reply: one queue on a client, one per connection on the server. Update polls one
 * transport event per frame and hands each non-placeholder part of a received packet to every
 * MPListener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LANMultiplayer : MonoBehaviour, IMultiplayerHandler
{
    bool _isServer;

    bool _isStarted;

    int m_ConnectionId;

    int m_WebSocketHostId;

    int m_GenericHostId;

    ConnectionConfig m_Config;

    byte m_CommunicationChannel;

    bool _connected;

    bool _logged;

    string ip = "192.168.1.145";

    int port = 7075;

    string m_SendString = string.Empty;

    string m_RecString = string.Empty;

    /// <summary>
    /// Placeholder exchanged when nothing is queued; receivers skip parts equal to it.
    /// </summary>
    private string _voidMessage = "0/0/";

    static LANMultiplayer g_instance;

    private int bufferSize = 1024;

    /// <summary>
    /// A client's outgoing queue, sent whole with its next reply to the server.
    /// </summary>
    string _pendingMessage = string.Empty;

    /// <summary>
    /// The server's per-connection outgoing queues, one added on each connect event.
    /// </summary>
    List<PendingMessage> _pendingMessagesList = new List<PendingMessage>();

    List<MPListener> _listeners = new List<MPListener>();

    int _idPlayer;

    /// <summary>
    /// Connection and host of the most recent event; Update overwrites both every frame, even when
    /// no event arrived.
    /// </summary>
    int _connectionId;

    int _recHostId;

    public static LANMultiplayer Instance
    {
        get
        {
            if (g_instance == null)
            {
                g_instance = GameObject.FindObjectOfType<LANMultiplayer>();
            }
            return g_instance;
        }
    }

    public void Destroy()
    {
        g_instance = null;
    }

    void Start()
    {
        // LAN play has no sign-in step, so the handler reports itself signed in from Start.
        _logged = true;
    }

    public void SignIn(Action<bool> callback)
    {
        DebugWrapper.Debug2.Log("IP: " + Network.player.ipAddress);

        callback(true);
    }

    public void LeaveRoom()
    {
        if (_connected)
        {
            byte error;
            // Disconnects and shuts the transport down, then clears the flags so Update stops
            // polling.
            NetworkTransport.Disconnect(m_GenericHostId, m_ConnectionId, out error);
            NetworkTransport.Shutdown();
            _isStarted = false;
            _connected = false;
        }
    }

    public void CreateWithInvitationScreen(int MinOpponents, int MaxOpponents, Action<bool, string, string, string> callback)
    {
        // Hosts immediately and reports success to listeners and the callback without waiting for
        // any peer to connect.
        Connect(true);
        OnConect(true);
        callback(true, string.Empty, string.Empty, string.Empty);
    }

    public void AccesptFromInbox()
    {
        // Reports a connection as soon as the connect call is issued, before any transport connect
        // event arrives.
        Connect(false);
        OnConect(true);
    }

    public void SendPacket(string message)
    {
        SendSocketMessage(message);
    }

    public void SendPacket(string message, string participantId)
    {
        // The participant id is ignored; every message goes through the same queue.
        SendSocketMessage(message);
    }

    public bool IsLogedIn()
    {
        return _logged;
    }

    public string GetSelf()
    {
        return _idPlayer.ToString();
    }

    public string GetServerId()
    {
        // No server id is tracked, which fits SendPacket ignoring its target.
        return string.Empty;
    }

    public List<string> GetParticipantsIds()
    {
        List<string> ids = new List<string>();
        return ids;
    }

    public void AddListener(MPListener listener)
    {
        _listeners.Add(listener);
    }

    public void RemoveListener(MPListener listener)
    {
        foreach (MPListener l in _listeners)
        {
            if (listener == l)
            {
                _listeners.Remove(listener);
                break;
            }
        }
    }

    public void RemoveAllListener()
    {
        _listeners.Clear();
    }

    void OnConect(bool success)
    {
        foreach (MPListener l in _listeners)
        {
            l.OnRoomConnected(success);
        }
    }

    #region Conections

    public class PendingMessage
    {
        public int idConnection;

        public string message;
    }

    public string Ip
    {
        get
        {
            return ip;
        }

        set
        {
            ip = value;
        }
    }

    void Connect(bool isServer)
    {
        m_Config = new ConnectionConfig();
        // Both host and client add the same single unreliable channel, and every send goes on it.
        m_CommunicationChannel = m_Config.AddChannel(QosType.Unreliable);

        if (isServer)
        {
            _isStarted = true;

            _isServer = true;

            NetworkTransport.Init();

            byte error;
            // The topology allows up to 12 connections on the host.
            HostTopology topology = new HostTopology(m_Config, 12);

            // The server opens a websocket host and a generic host on the same port, then connects
            // its generic host to the configured address and port.
            m_WebSocketHostId = NetworkTransport.AddWebsocketHost(topology, port, null);
            m_GenericHostId = NetworkTransport.AddHost(topology, port, null);

            m_ConnectionId = NetworkTransport.Connect(m_GenericHostId, ip, port, 0, out error);
        }
        else
        {
            _isStarted = true;
            _isServer = false;
           
            NetworkTransport.Init();
            HostTopology topology = new HostTopology(m_Config, 12);

            // Port 0 lets the operating system choose a free local port for the client host.
            m_GenericHostId = NetworkTransport.AddHost(topology, 0);

            byte error;

            m_ConnectionId = NetworkTransport.Connect(m_GenericHostId, ip, port, 0, out error);
        }
        _connected = true;
        // The player id is a random number from 0 to 9998, chosen anew on each Connect and
        // returned by GetSelf.
        _idPlayer = UnityEngine.Random.Range(0, 9999);
    }


    void Update()
    {
        if (!_isStarted)
        {
            return;
        }

        {
            int recHostId;
            int connectionId;
            int channelId;
            // A fresh, zero-filled buffer each frame lets TrimEnd('\0') strip the unused tail
            // after decoding.
            byte[] recBuffer = new byte[bufferSize];
            int dataSize;
            byte error;
            // Only one transport event is read per Update, so events beyond one per frame wait for
            // later frames.
            NetworkEventType recData = NetworkTransport.Receive(out recHostId, out connectionId, out channelId, recBuffer, bufferSize, out dataSize, out error);

            _connectionId = connectionId;
            _recHostId = recHostId;

            switch (recData)
            {
                case NetworkEventType.Nothing:
                    break;

                case NetworkEventType.ConnectEvent:
                    // The client starts the reply loop with the placeholder, while the server only
                    // creates an empty queue for the new connection.
                    if (!_isServer)
                    {
                        string sendString = _voidMessage;
                        byte[] data = StringToByte(sendString);
                        NetworkTransport.Send(recHostId, connectionId, m_CommunicationChannel, data, data.Length, out error);
                    }
                    else
                    {
                        PendingMessage p = new PendingMessage();
                        p.idConnection = connectionId;
                        p.message = string.Empty;
                        _pendingMessagesList.Add(p);
                    }
                    break;

                case NetworkEventType.DataEvent:
                    m_RecString = BytesToString(recBuffer).TrimEnd('\0');

                    // Queues begin with '#', so "#Cc/5/0.10/1.00/0.00/#Pi/5/" splits into "",
                    // "Cc/5/…" and "Pi/5/"; the empty first part fails the length check below.
                    string[] dataReceived = m_RecString.Split('#');


                    for (int i = 0; i < dataReceived.Length; i++)
                    {
                        if (dataReceived[i].Length > 1 && dataReceived[i] != _voidMessage)
                        {
                            foreach (var l in _listeners)
                            {
                                l.OnMessageReceived(dataReceived[i]);
                            }
                        }
                    }

                    // The server always replies to the connection it heard from, sending that
                    // connection's queue if it is non-empty and clearing it, and the placeholder
                    // otherwise.
                    m_SendString = _voidMessage;
                    if (_isServer)
                    {
                        foreach (var pends in _pendingMessagesList)
                        {
                            if (pends.idConnection == connectionId)
                            {
                                if (pends.message != string.Empty)
                                {
                                    m_SendString = pends.message;
                                    pends.message = string.Empty;
                                }
                            }
                        }
                        byte[] data = StringToByte(m_SendString);
                        NetworkTransport.Send(recHostId, connectionId, m_CommunicationChannel, data, data.Length, out error);
                    }
                    else
                    {
                        // The client likewise answers every packet, so the loop keeps running
                        // while either side has nothing to say.
                        if (_pendingMessage != string.Empty)
                        {
                            m_SendString = _pendingMessage;
                            _pendingMessage = string.Empty;
                        }
                        else
                        {
                            m_SendString = _voidMessage;
                        }
                        byte[] data = StringToByte(m_SendString);
                        NetworkTransport.Send(recHostId, connectionId, m_CommunicationChannel, data, data.Length, out error);
                    }
                    break;

                case NetworkEventType.DisconnectEvent:
                    
                    if (!_isServer)
                        Debug.Log(string.Format("DisConnect from host {0} connection {1}", recHostId, connectionId));
                    break;
            }
        }
    }


    void SendSocketMessage(string sendString)
    {
        if (!_isServer)
        {
            // If the combined length doubled reaches bufferSize, the queue is replaced by the new
            // message alone; 300 + 250 gives 1100 ≥ 1024, so messages still waiting are dropped.
            if ((_pendingMessage.Length + sendString.Length) * 2 < bufferSize)
            {
                _pendingMessage = _pendingMessage + "#" + sendString;
            }
            else
            {
                _pendingMessage = sendString;
            }
        }
        else
        {
            // The server appends to every connection's queue, so each message goes to all
            // connected clients.
            foreach (var pends in _pendingMessagesList)
            {
                if ((pends.message.Length + sendString.Length) * 2 < bufferSize)
                {
                    pends.message = pends.message + "#" + sendString;
                }
                else
                {
                    pends.message = sendString;
                }
            }
        }
    }

    #endregion

    #region Bytes Tools

    string BytesToString(byte[] bytes)
    {
        string message = string.Empty;

        // Every byte becomes a character, including the zero padding that the caller trims.
        foreach (byte b in bytes)
        {
            message += (char)b;
        }

        return message;
    }

    byte[] StringToByte(string s)
    {
        // Always allocates bufferSize bytes, padded with zeros, and senders pass its full length,
        // so every packet is 1024 bytes long.
        byte[] message = new byte[bufferSize];

        for (int c = 0; c < s.Length; c++)
        {
            message[c] = (byte)s[c];
        }

        return message;
    }

    #endregion
}
