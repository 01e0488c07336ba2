/*
 * Keeps a scene-surviving list of players' car setups and shares it with other peers through
 * MultiplayerController. Each setup travels as a "P" message holding the id, car, paint, wheel,
 * spoiler and exhaust. The local player is built from Configuration. A client sends it to the
 * server, and a server broadcasts it. When the server receives a "P" message, it resends every
 * known player.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One peer's car choice. Id is fixed when the player is created, and the car and part indexes can
/// be changed later.
/// </summary>
public class Player
{
    private string id;
    public Player(string pId)
    {
        id = pId;
    }

    public Player(string pId,eCar pCar,int pPaintIndex,int pWheelIndex,int pSpoilerIndex,int pExhaustIndex)
    {
        id = pId;
        _carType = pCar;
        _paintIndex = pPaintIndex;
        _wheelIndex = pWheelIndex;
        _spoilerIndex = pSpoilerIndex;
        _exhaustIndex = pExhaustIndex;
    }

    public string Id
    {
        get { return id; }
    }

    private eCar _carType;
    public eCar CarType
    {
        get { return _carType; }
        set { _carType = value; }
    }

    private int _paintIndex;
    public int PaintIndex
    {
        get { return _paintIndex; }
        set { _paintIndex = value; }
    }

    private int _wheelIndex;
    public int WheelIndex 
    {
        get { return _wheelIndex; }
        set { _wheelIndex = value; }
    }

    private int _spoilerIndex;
    public int SpoilerIndex
    {
        get { return _spoilerIndex; }
        set { _spoilerIndex = value; }
    }

    private int _exhaustIndex;
    public int ExhaustIndex
    {
        get { return _exhaustIndex; }
        set { _exhaustIndex = value; }
    }
}

public class PlayersManager : MonoBehaviour, IMultiplayerSync
{
    private static PlayersManager _instance;
    /// <summary>
    /// Finds the scene's instance on first use and keeps its object alive across scene loads.
    /// </summary>
    public static PlayersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayersManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads. Any later copy destroys
    /// its own object.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (this != _instance)
            {
                Destroy(this.gameObject);
            }
        }
    }

    private List<Player> _players = new List<Player>();

    public List<Player> Players
    {
        get { return _players; }
        set { _players = value; }
    }

    // Use this for initialization
    void Start()
    {
        MultiplayerController.Instance.AddListener(this);
    }

    // Update is called once per frame
    void Update()
    {


    }

    void OnDestroy()
    {
        if (MultiplayerController.Instance)
        {
            MultiplayerController.Instance.RemoveListener(this);
        }
    }

    /// <summary>
    /// If a player with the same Id exists, its car and part fields are overwritten and the method
    /// returns false. Otherwise the player is appended and the method returns true.
    /// </summary>
    private bool AddPlayer(Player player)
    {
        bool isAdded = true;
        foreach (Player p in _players)
        {
            if (p.Id == player.Id)
            {
                isAdded = false;
                p.CarType = player.CarType;
                p.PaintIndex = player.PaintIndex;
                p.WheelIndex = player.WheelIndex;
                p.SpoilerIndex = player.SpoilerIndex;
                p.ExhaustIndex = player.ExhaustIndex;
            }
        }

        if (isAdded)
        {
            _players.Add(player);
        }

        return isAdded;
    }
    
    /// <summary>
    /// Expects at least seven fields: the "P" tag, the id, then car, paint, wheel, spoiler and
    /// exhaust as integers. It rejects the message if any number fails to parse, the car is not a
    /// defined eCar value, or a part index is negative. It returns true only when a new player was
    /// added.
    /// </summary>
    private bool CreateReceivedPlayer(string[] message)
    {
        if (message.Length < 7 || message[1] == null)
        {
            return false;
        }

        int car, paint, wheel, spoiler, exhaust;
        if (!int.TryParse(message[2], out car) || !int.TryParse(message[3], out paint) ||
            !int.TryParse(message[4], out wheel) || !int.TryParse(message[5], out spoiler) ||
            !int.TryParse(message[6], out exhaust))
        {
            return false;
        }

        if (!System.Enum.IsDefined(typeof(eCar), car) || paint < 0 || wheel < 0 || spoiler < 0 || exhaust < 0)
        {
            return false;
        }

        Player player = new Player(message[1],(eCar)car,paint,
            wheel,spoiler,exhaust);
        bool isNewPlayer = AddPlayer(player);

        return isNewPlayer;
    }

    /// <summary>
    /// Adds the local player using the car and parts from Configuration. In a multiplayer game, a
    /// client sends it to the server and a server sends it out itself.
    /// </summary>
    public void CreateSelfPlayer()
    {
        eCar carType = Configuration.Instance.Car.getCar();
        Player player = new Player(MultiplayerController.Instance.GetSelfID(),carType, Configuration.Instance.Car.getPaint(carType),
            Configuration.Instance.Car.getWheel(carType), Configuration.Instance.Car.getSpoiler(carType), Configuration.Instance.Car.getExhaust(carType));
        AddPlayer(player); 

        if (MultiplayerController.Instance.IsMultiplayerGame)
        {
            if (!MultiplayerController.Instance.IsServer)
            {
                MultiplayerController.Instance.SendPacketToServer(CreateMessage(player));
            }
            else
                MultiplayerController.Instance.SendPacket(CreateMessage(player));
        }
    }

    /// <summary>
    /// Builds the slash-separated message. The field order must match the indexes
    /// CreateReceivedPlayer reads.
    /// </summary>
    private string CreateMessage(Player player)
    {
        string m = "P" + "/" + player.Id.ToString() + "/" + ((int)(player.CarType)).ToString() + "/" +
            player.PaintIndex.ToString() + "/" + player.WheelIndex.ToString() + "/" + player.SpoilerIndex.ToString() 
            + "/" + player.ExhaustIndex.ToString(); 
        return m;
    }

    public string GetID() { return string.Empty; }
    /// <summary>
    /// Passes the message to Unity's Component.SendMessage, which treats the string as a method
    /// name to call on this object's scripts.
    /// </summary>
    void IMultiplayerSync.SendMessage(string message)
    {
        SendMessage(message);
    }

    public void OnMessageReceived(string[] message)
    {
        if (message != null && message.Length > 0 && message[0] == "P")
        {
            // The server rebroadcasts even when the received message was rejected or only updated
            // an existing player.
            CreateReceivedPlayer(message);

            if (MultiplayerController.Instance.IsServer)
            {
                foreach (Player p in _players)
                {
                    MultiplayerController.Instance.SendPacket(CreateMessage(p));
                }
            }

        }
        
    }

}
