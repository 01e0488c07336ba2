/*
 * Central point the game uses for multiplayer: in Start it chooses the GPS or LAN handler from a
 * serialized flag and registers itself as that handler's listener. It tracks whether a match is
 * running and whether this instance is the server. Incoming text is split on '/' and passed to
 * every IMultiplayerSync listener, such as cars, and it also answers the "Pi"/"Po" exchange that
 * measures ping. Creating a room makes this side the server; joining makes it a client and stores
 * a delegate for room connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerController : MonoBehaviour, MPListener
{
    [SerializeField]
    bool _useGPS;

    private IMultiplayerHandler _handler;

    bool _isMultiplayerGame;

    bool _isServer;

    public bool IsMultiplayerGame
    {
        get
        {
            return _isMultiplayerGame;
        }
    }

    public bool IsServer
    {
        get
        {
            return _isServer;
        }
        set
        {
            _isServer =value;
        }
    }

    static MultiplayerController _instance;

    public static MultiplayerController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<MultiplayerController>();
            }

            return _instance;
        }
    }

    public delegate void OnRoomConnectedDelegate(bool success);

    OnRoomConnectedDelegate _onRoomConnectedDelegate;

    float _ping = 0;

    float _pingSentTime = 0;

    /// <summary>
    /// Sync components that receive every incoming message already split on '/'.
    /// </summary>
    List<IMultiplayerSync> _listeners = new List<IMultiplayerSync>();

    /// <summary>
    /// Id for single player, created on first request and then reused.
    /// </summary>
    string _singleplayerId = string.Empty;

    void Awake()
    {
        //Check if instance already exists
        if (_instance == null)
            //if not, set instance to this
            _instance = this;

        //If instance already exists and it's not this:
        else if (_instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a MultiplayerController.
            Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // The handler is chosen in Start, after every Awake, so calls that use _handler need Start
        // to have run first.
        if (_useGPS)
        {
            _handler = GPSMultiplayer.Instance;
        }
        else
        {
            _handler = LANMultiplayer.Instance;
        }
        _handler.AddListener(this);
    }

    void OnDestroy()
    {
        if (_handler != null)
        {
            _handler.RemoveListener(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SignIn(Action<bool> callback)
    {
        _handler.SignIn((success) =>
            {
                // A null callback is allowed; the handler's result is then ignored.
                if (callback != null)callback(success);
            });
    }

    public void LeaveRoom()
    {
        _isMultiplayerGame = false;
        _isServer = false;
        _handler.LeaveRoom();
    }

    public void CreateWithInvitationScreen(Action<bool, string, string, string> callback)
    {
        _isMultiplayerGame = true;
        _isServer = true;

        // Room creation always asks for between 1 and 3 opponents.
        int MaxOpponents = 3;
        int MinOpponents = 1;

        _handler.CreateWithInvitationScreen(MinOpponents, MaxOpponents, callback);
    }


    private void GoStartMatch(bool val, string IDString, string nombreOponente, string creador)
    {
        DebugWrapper.Debug2.Log("GoStartMatch");
    }

    public void SetServerIp(string pIP)
    {
        // The cast is made only in LAN mode, where the handler is LANMultiplayer.
        if (!_useGPS)
            ((LANMultiplayer)_handler).Ip = pIP;
    }

    public void JoinToMatch(OnRoomConnectedDelegate pOnRoomConnectedDelegate)
    {
        _isMultiplayerGame = true;
        _isServer = false;
        DebugWrapper.Debug2.Log("JoinToMatch");
        // The delegate is kept after use, so OnRoomConnected calls it again for later connection
        // events.
        _onRoomConnectedDelegate = pOnRoomConnectedDelegate;
        _handler.AccesptFromInbox();
    }

    public bool IsLogedIn()
    {
        return _handler.IsLogedIn();
    }

    public void OnRoomConnected(bool success)
    {
        DebugWrapper.Debug2.Log("OnRoomConnected");
        // Resets the player list and turns off AI cars on every connection event, whether or not
        // it succeeded.
        PlayersManager.Instance.Players.Clear();
        PlayersManager.Instance.CreateSelfPlayer();
        Main.Instance.MissionManager.setHaveIaCars(false);

        if (_onRoomConnectedDelegate != null)
        {
            _onRoomConnectedDelegate(success);
        }
    }

    public float Ping
    {
        get
        {
            return _ping;
        }

    }

    public string GetSelfID()
    {
        if (!IsMultiplayerGame)
        {
            if (_singleplayerId == string.Empty)
            {
                // Random.Range with ints excludes the upper bound, giving 0 to 9998; "n0" adds
                // group separators under cultures that use them, e.g. 4321 becomes "4,321".
                _singleplayerId = UnityEngine.Random.Range(0, 9999).ToString("n0");
            }

            return _singleplayerId;
        }
        else
        {
            return _handler.GetSelf();
        }
    }

    public void SendPing()
    {
        if (!IsServer)
        {
            DebugWrapper.Debug2.Log("Send Ping ");
            // realtimeSinceStartup ignores time scale, so the ping is the real round trip from
            // here to the matching "Po" reply.
            _pingSentTime = Time.realtimeSinceStartup;

            _handler.SendPacket("Pi" + "/" + GetSelfID() + "/");
        }
    }

    public void OnMessageReceived(string dataReceived)
    {
        // "Po/7/" splits into "Po", "7" and a trailing empty string.
        string[] message = dataReceived.Split(new char[]{ '/' });

        // Listeners receive every message before the length check, short ones included, so each
        // one checks length itself.
        foreach (IMultiplayerSync lis in _listeners)
        {
            lis.OnMessageReceived(message);
        }

        if (message.Length < 2)
        {
            return;
        }

        if (message[0] == "Pi" && _isServer)
        {
            // The server answers to everyone, echoing the sender's id; only the client whose id
            // matches records the ping.
            _handler.SendPacket("Po" + "/" + message[1] + "/");
        }
        
        if (message[0] == "Po" && GetSelfID() == message[1])
        {
            _ping = Time.realtimeSinceStartup - _pingSentTime;
            DebugWrapper.Debug2.Log("Ping :" +_ping);
        }
    }

    public void SendPacket(string message)
    {
        _handler.SendPacket(message);
    }

    public void SendPacketToServer(string message)
    {
        // The LAN handler ignores the target id and queues the message like any other.
        _handler.SendPacket(message, _handler.GetServerId());
    }

    public void AddListener(IMultiplayerSync listener)
    {
        _listeners.Add(listener);
    }

    public void RemoveListener(IMultiplayerSync listener)
    {
        foreach (var item in _listeners)
        {
            if (listener == item)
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
}
