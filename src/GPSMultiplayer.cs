/*
 * Adapts the Google Play Games real-time multiplayer API to the game's handler interface. Match
 * creation, invitations, leaving and sending go through PlayGamesPlatform.Instance.RealTime, and
 * room events come back to this object as the RealTimeMultiplayerListener. Incoming byte payloads
 * are turned back into strings, one byte per character, and handed to every registered MPListener.
 * A room connection result is announced to the same listeners first and then to a one-shot
 * creation callback. Many operations do nothing unless the player is authenticated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class GPSMultiplayer : MonoBehaviour, IMultiplayerHandler, RealTimeMultiplayerListener
{
    const int Opponents = 1;

    GameObject signedInObjects;

    GameObject signedOutObjects;

    TextMesh statusText;

    static GPSMultiplayer g_instance;

    Invitation mIncomingInvite;

    bool refreshingMatches = false;

    List<MPListener> _listeners;

    /// <summary>
    /// The first access searches the scene and caches the result; it stays null if no such object
    /// exists, and Destroy clears the cache so the next access searches again.
    /// </summary>
    public static GPSMultiplayer Instance
    {
        get
        {
            if (g_instance == null)
            {
                g_instance = GameObject.FindObjectOfType<GPSMultiplayer>();
            }
            return g_instance;
        }
    }

    public void Destroy()
    {
        g_instance = null;
    }

    void Awake()
    {
        // The listener list exists only once Awake has run, so AddListener needs Awake to have run
        // first.
        intialize();
    }

    #region Private methods

    public bool getRefreshingMatches()
    {
        return refreshingMatches;
    }

    /// <summary>
    /// Assigns a new, empty list, dropping any listeners already registered.
    /// </summary>
    public void intialize()
    {
        _listeners=new List<MPListener>();
    }

    public void SignIn(Action<bool> callback)
    {
        GooglePlayServicesHandler.Instance.Login(new LoginDelegate(callback));
    }

    private GooglePlayGames.Native.PInvoke.RealtimeManager mIncomingMatch;
    private Invitation mIncomingInvitation;

    private bool shouldAutoAccept = false;

    /// <summary>
    /// One-shot callback stored by the callback overload of CreateWithInvitationScreen;
    /// OnRoomConnected invokes it and clears it.
    /// </summary>
    Action<bool, string, string, string> _createCallback;

    public string matchNow;

    #region BasicApi

    public void CreateQuickMatch(int MinOpponents, int MaxOpponents)
    {
        // Does nothing at all when the player is not signed in.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.RealTime.CreateQuickGame((uint)MinOpponents, (uint)MaxOpponents,
                0, this);
        }
    }

    private void QuickMatch(bool success)
    {}

    public void CreateWithInvitationScreen(int MinOpponents, int MaxOpponents)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen((uint)MinOpponents, (uint)MaxOpponents,
                0, this);
        }
    }

    public void CreateWithInvitationScreen(int MinOpponents, int MaxOpponents, Action<bool, string, string, string> callback)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // The callback is stored only when authenticated, so a call made while signed out
            // never invokes it.
            _createCallback = callback;
            PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen((uint)MinOpponents, (uint)MaxOpponents,
                0, this);
        }
    }

    public void LeaveRoom()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }
    }

    public void AccesptFromInbox()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
        }
    }

    /// <summary>
    /// Only real-time invitations are handled. When the shouldAutoAccept parameter is false, the
    /// invite is stored and accepted at once; when it is true, nothing happens here. The parameter
    /// hides the field of the same name.
    /// </summary>
    public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept)
    {
        if (invitation.InvitationType != Invitation.InvitationTypes.RealTime)
        {
            return;
        }

        if (shouldAutoAccept)
        {}
        else
        {
            mIncomingInvite = invitation;
            PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, this);
        }
    }

    private void OnMatchStarted(bool success, GooglePlayGames.Native.PInvoke.RealtimeManager match)
    {
        if (success)
        {
            matchNow = match.ToString();
            mIncomingMatch = match;
        }
        else
        {
        }

    }


    #endregion

    #region Propiedades


    public string GetSelf()
    {
        return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
    }

    public bool IsLogedIn()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public List<string> GetParticipantsIds()
    {
        List<string> ids = new List<string>();
        foreach (var p in PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants())
        {
            ids.Add(p.ParticipantId);
        }
        return ids;
    }

    /// <summary>
    /// The server is taken to be the inviter of the current invitation; with no invitation, for
    /// example for the player who created the room, the result is an empty string.
    /// </summary>
    public string GetServerId()
    {
        Invitation invitation = PlayGamesPlatform.Instance.RealTime.GetInvitation();
        return invitation == null ? string.Empty : invitation.Inviter.ParticipantId;
    }



    #endregion

    private byte[] message;

    private bool reliable = true;

    private int bufferSize = 1024;

    public void SendPacket(byte[] message, bool reliable)
    {
        // Logs the payload as text before sending it to every participant with the given
        // reliability.
        DebugWrapper.Debug2.Log(StreamRead(message));
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, message);
    }

    public void SendPacket(byte[] message, bool reliable, string participantId)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, message);
    }

    /// <summary>
    /// This byte overload always sends reliably, while both string overloads below send unreliably.
    /// </summary>
    public void SendPacket(byte[] message)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, message);
    }

    public void SendPacket(string message)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, StreamWrite(message));
    }

    public void SendPacket(string message, string participantId)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessage(false, participantId, StreamWrite(message));
    }

    public void refreshAll()
    {
        // Sets the flag once; no member of this class clears it again, so later calls change
        // nothing.
        if (!refreshingMatches)
        {
            refreshingMatches = true;
        }
    }

    private void GetAllInvitations(Invitation[] invites)
    {
        Debug.Log("Got " + invites.Length + " invites");

        string details = string.Empty;
        Invitation defaultInvite = null;
        foreach (Invitation invite in invites)
        {
            details += " " + invite.InvitationId + " (" +
                invite.InvitationType + ") from " + invite.Inviter + "\n";
            if (defaultInvite == null)
            {
                defaultInvite = invite;
            }
        }
        Debug.Log(details);
    }

    public void LoadImage(string url, GameObject invitation)
    {
        StartCoroutine(RealLoadImage(url, invitation));
    }

    IEnumerator RealLoadImage(string _url, GameObject invitation)
    {
        string url = _url;
        WWW imageURLWWW = new WWW(url);
        yield return imageURLWWW;
        if (imageURLWWW.texture != null)
        {
        }

        yield return null;
    }

    public void acceptInvitation(string invitationID)
    {
        PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationID, this);
    }

    public void declineInvitation(string invitationID)
    {
        PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitationID);
    }

    void Update()
    {}

    public bool isAutenticated()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    #endregion

    #region RealTimeMultiplayerListener

    public void OnRoomSetupProgress(float percent)
    {}

    public void OnRoomConnected(bool success)
    {
        OnConect(success);
        // Listeners hear the result first; the callback is then cleared so a later connection does
        // not fire it a second time.
        if (_createCallback != null)
        {
            _createCallback(success, string.Empty, string.Empty, string.Empty);
            _createCallback = null;
        }
    }

    public void OnLeftRoom()
    {}

    public void OnParticipantLeft(Participant participant)
    {}

    public void OnPeersConnected(string[] participantIds)
    {}

    public void OnPeersDisconnected(string[] participantIds)
    {}

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        // The reliability flag is dropped here, and the sender id is passed on but not forwarded
        // to listeners.
        OnMessageReceived(senderId, data);
    }

    #endregion

    #region IMultiplayerHandler

    public void AddListener(MPListener aListener)
    {
        _listeners.Add(aListener);
    }

    /// <summary>
    /// Breaking right after Remove ends the foreach before it advances over the changed list, which
    /// would otherwise throw; only the first matching entry is removed.
    /// </summary>
    public void RemoveListener(MPListener aListener)
    {
        foreach (var l in _listeners)
        {
            if (aListener == l)
            {
                _listeners.Remove(aListener);
                break;
            }
        }
    }

    public void RemoveAllListener()
    {
        _listeners.Clear();
    }

    void OnMessageReceived(string senderId, byte[] data)
    {
        foreach (var l in _listeners)
        {
            // The payload is decoded again for each listener, and every listener gets the same
            // text.
            l.OnMessageReceived(StreamRead(data));
        }
    }

    void OnConect(bool success)
    {
        foreach (var l in _listeners)
        {
            l.OnRoomConnected(success);
        }
    }


    #endregion

    #region IMultiplayerHandler implementation

    public void SingIn(Action<bool> callback)
    {}

    #endregion

    #region private tools

    /// <summary>
    /// One byte per character, keeping only the low 8 bits, so characters above code 255 do not
    /// come back unchanged from StreamRead.
    /// </summary>
    byte[] StreamWrite(string s)
    {
        byte[] message = new byte[s.Length];

        for (int c = 0; c < s.Length; c++)
        {
            message[c] = (byte)s[c];
        }

        return message;
    }

    /// <summary>
    /// Inverse of StreamWrite: each byte becomes the character with that code.
    /// </summary>
    string StreamRead(byte[] data)
    {
        string message = string.Empty;

        foreach (byte b in data)
        {
            message += (char)b;
        }

        return message;
    }

    #endregion
}
