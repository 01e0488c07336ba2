using UnityEngine.Networking;
using DebugWrapper;
using System;

using UnityEngine;

// Simple demonstration script on how to initialize and use LL API
// One instance of this script is started as server instance and one as client instance
// Client sends messages to the sever, the server echos back anything it receives
// to the original sender
public class TestLLAPI : MonoBehaviour
{
    bool _isStarted = false;
    bool _isServer = false;
    int _messageIdx = 0;
    int m_ConnectionId;
    int m_WebSocketHostId;
    int m_GenericHostId;
    ConnectionConfig m_Config;
    byte m_CommunicationChannel;

    [SerializeField]
    int id;
    /// <summary>
    /// The address and port can be edited on screen until a host is started.
    /// </summary>
    string ip = "127.0.0.1";
    int port = 7075;
    string m_SendString = string.Empty;
    string m_RecString = string.Empty;

    private void Start()
    {
        m_Config = new ConnectionConfig();
        m_CommunicationChannel = m_Config.AddChannel(QosType.Reliable);
    }

    void OnGUI()
    {
        GUI.Box(new Rect(5, 5, 450, 450), "window");
        if (!_isStarted)
        {
            // server ip
            ip = GUI.TextField(new Rect(10, 10, 250, 30), ip, 25);
            // server port
            int newPort;
            if (int.TryParse(GUI.TextField(new Rect(10, 40, 250, 30), port.ToString(), 25), out newPort))
                port = newPort;

            // start server
            if (GUI.Button(new Rect(10, 70, 250, 30), "start server"))
            {
                // The server opens a WebSocket host and a generic host on the same port. It then
                // connects its own generic host to ip:port, so with the default loopback address
                // it connects to itself.
                _isStarted = true; _isServer = true;
                NetworkTransport.Init();

                byte error;
                // 12 is the largest number of connections each host accepts.
                HostTopology host = new HostTopology(m_Config, 12);
                m_WebSocketHostId = NetworkTransport.AddWebsocketHost(host, port);
                m_GenericHostId = NetworkTransport.AddHost(host, port);

                m_ConnectionId = NetworkTransport.Connect(m_GenericHostId, ip, port, 0, out error);
            }

            // start client and connect to ip:port
            if (GUI.Button(new Rect(10, 100, 250, 30), "start client"))
            {
                _isStarted = true; _isServer = false;

                NetworkTransport.Init();
                // create the host topology based on the channels queue
                HostTopology host = new HostTopology(m_Config, 12);
                // Port 0 makes the client bind to any free local port.
                m_GenericHostId = NetworkTransport.AddHost(host, 0);
                byte error;
                m_ConnectionId = NetworkTransport.Connect(m_GenericHostId, ip, port, 0, out error);
            }
        }
        else
        {
            GUI.Label(new Rect(10, 20, 250, 500), "Sent: " + m_SendString);
            GUI.Label(new Rect(10, 70, 250, 50), "Recv: " + m_RecString);
            if (GUI.Button(new Rect(10, 120, 250, 50), "stop"))
            {
                _isStarted = false;
                NetworkTransport.Shutdown();
            }
        }
    }

    void Update()
    {
        // make sure the network is setup successfully.
        if (!_isStarted)
            return;

        int recHostID;
        int connectionId;
        int channelId;
        // Incoming data longer than 1024 bytes does not fit this buffer.
        byte[] recBuffer = new byte[1024];
        int bufferSize = 1024;
        int dataSize;
        byte error;

        // here is the core of LL API
        NetworkEventType recNetworkEvent = NetworkTransport.Receive(out recHostID, out connectionId, out channelId, recBuffer, bufferSize, out dataSize, out error);
        switch (recNetworkEvent)
        {
            case NetworkEventType.Nothing:
                break;

            case NetworkEventType.ConnectEvent:
                if (!_isServer)
                {
                    // if we are client, start the ball rolling by
                    // sending message to the server
                    // we will receive an ECHO back from server
                    string sendMsg = "message " + _messageIdx.ToString();
                    _messageIdx++;
                    // Strings go out as raw UTF-16 bytes, two per char. "message 0" is 9 chars and
                    // becomes 18 bytes. The receiver must decode them the same way.
                    byte[] buffer = new byte[sendMsg.Length * sizeof(char)];
                    Buffer.BlockCopy(sendMsg.ToCharArray(), 0, buffer, 0, buffer.Length);
                    Debug.Log(string.Format("connect event and Sent message host {0} connection {1} message length {2}", recHostID, connectionId, buffer.Length));
                    NetworkTransport.Send(recHostID, connectionId, m_CommunicationChannel, buffer, buffer.Length, out error);
                }

                Debug.Log(string.Format("Connect from host {0} connection {1}", recHostID, connectionId));
                break;
            case NetworkEventType.DataEvent:
                {
                    // Halving dataSize turns the byte count back into a char count. An odd byte
                    // count would overflow msgChar in the BlockCopy.
                    char[] msgChar = new char[dataSize / 2];
                    Buffer.BlockCopy(recBuffer, 0, msgChar, 0, dataSize);
                    m_RecString = new string(msgChar);
                    Debug2.Log("received " + m_RecString);
                    // The reply is this instance's serialized id, not the received text.
                    m_SendString = id.ToString();
                    Debug.Log(m_RecString);

                    //just send it back
                    byte[] sendBuffer = new byte[m_SendString.Length * sizeof(char)];
                    Buffer.BlockCopy(m_SendString.ToCharArray(), 0, sendBuffer, 0, sendBuffer.Length);
                    Debug.Log(string.Format("receive event and Sent message host {0} connection {1} message length {2}", recHostID, connectionId, sendBuffer.Length));
                    NetworkTransport.Send(recHostID, connectionId, m_CommunicationChannel, sendBuffer, sendBuffer.Length, out error);
                }
                break;
            case NetworkEventType.DisconnectEvent:
                if (!_isServer)
                {
                    Debug.Log(string.Format("DisConnect from host {0} connection {1}", recHostID, connectionId));
                }
                break;
        }
    }
}
