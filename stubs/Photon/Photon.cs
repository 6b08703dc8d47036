// Stand-in for Photon Unity Networking (PUN classic): a plain client with the game's server run in
// process, not the Photon cloud. The host members (ServerOnline, AddRemotePlayer, InstantiateFor,
// ReceiveStream, Reset) play the server and the other clients.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

public enum PhotonTargets
{
    All,
    MasterClient
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServerTimeout
}

public class PhotonPlayer
{
    public string name;
    public int ID;

    public PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
    }
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class RoomOptions
{
    public byte maxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonStream
{
    private readonly List<object> _data;
    private int _next;

    public PhotonStream(bool isWriting, object[] incomingData)
    {
        this.isWriting = isWriting;
        _data = new List<object>(incomingData ?? new object[0]);
    }

    public bool isWriting { get; private set; }

    public void SendNext(object value)
    {
        _data.Add(value);
    }

    public object ReceiveNext()
    {
        return _data[_next++];
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public PhotonPlayer owner;
    public int viewID;
    public object[] instantiationData;

    /// <summary>
    /// A scene object has no owner and belongs to the room's master.
    /// </summary>
    public bool isMine
    {
        get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; }
    }

    public int ownerId
    {
        get { return owner == null ? 0 : owner.ID; }
    }

    /// <summary>
    /// Runs the [RPC] method here at once; one for the master client runs only on the master.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // On any client but the master, a MasterClient call is simply dropped here; PUN would send
        // it to the master client and run it there.
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
        {
            return;
        }

        foreach (var behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(RPC), true));
            if (method != null)
            {
                method.Invoke(behaviour, parameters);
            }
        }
    }
}

public class PhotonTransformView : UnityEngine.MonoBehaviour
{
    private Vector3 _speed;
    private float _turnSpeed;

    /// <summary>
    /// The speeds are stored but read by nothing in this stub; PUN's PhotonTransformView uses them
    /// to extrapolate movement between updates.
    /// </summary>
    public void SetSynchronizedValues(Vector3 speed, float turnSpeed)
    {
        _speed = speed;
        _turnSpeed = turnSpeed;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        {
            // The received values are written straight to the transform, with none of the
            // interpolation PUN's view can apply.
            transform.position = (Vector3)stream.ReceiveNext();
            transform.rotation = (Quaternion)stream.ReceiveNext();
        }
    }
}

public static class PhotonNetwork
{
    private class Handler : UnityEngine.MonoBehaviour
    {
        public void Update()
        {
            while (isMessageQueueRunning && _callbacks.Count > 0)
            {
                _callbacks.Dequeue()();
            }
        }
    }

    private static readonly Queue<Action> _callbacks = new Queue<Action>();
    private static GameObject _handler;
    private static List<PhotonPlayer> _room;
    private static int _lastPlayerId, _lastViewId;
    private static bool _serverOnline = true;

    public static bool offlineMode;
    public static int sendRate;
    public static int sendRateOnSerialize;
    public static bool isMessageQueueRunning = true;

    static PhotonNetwork()
    {
        Reset();
    }

    public static PhotonPlayer player { get; private set; }

    public static ConnectionState connectionState { get; private set; }

    public static bool connected
    {
        get { return connectionState == ConnectionState.Connected; }
    }

    public static bool isMasterClient
    {
        get { return _room != null && _room[0] == player; }
    }

    /// <summary>
    /// Host: false makes connecting fail and drops a live connection.
    /// </summary>
    public static bool ServerOnline
    {
        get { return _serverOnline; }
        set
        {
            _serverOnline = value;
            if (!value && connectionState == ConnectionState.Connected)
            {
                _callbacks.Clear();
                connectionState = ConnectionState.Disconnected;
                LeaveRoom();
                Enqueue("OnConnectionFail", DisconnectCause.DisconnectByServerTimeout);
                Enqueue("OnDisconnectedFromPhoton");
            }
        }
    }

    /// <summary>
    /// The gameVersion is ignored here; in PUN it keeps clients of different versions apart.
    /// </summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        connectionState = ConnectionState.Connecting;
        Enqueue(() =>
        {
            if (!_serverOnline)
            {
                connectionState = ConnectionState.Disconnected;
                Engine.SendToAll("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            connectionState = ConnectionState.Connected;
            Engine.SendToAll("OnConnectedToPhoton");
            Engine.SendToAll("OnJoinedLobby");
        });
    }

    /// <summary>
    /// A room lives while this client is in it, so there is never an open room to join.
    /// </summary>
    public static void JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (_room == null)
        {
            Enqueue("OnPhotonRandomJoinFailed");
        }
    }

    /// <summary>
    /// The room name and options are ignored here, so maxPlayers sets no limit, unlike PUN.
    /// </summary>
    public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        _lastPlayerId = 0;
        player.ID = ++_lastPlayerId;
        _room = new List<PhotonPlayer> { player };
        Enqueue("OnCreatedRoom");
        Enqueue("OnJoinedRoom");
    }

    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected)
        {
            return;
        }
        _callbacks.Clear();
        connectionState = ConnectionState.Disconnected;
        if (_room != null)
        {
            LeaveRoom();
            Enqueue("OnLeftRoom");
        }
        Enqueue("OnDisconnectedFromPhoton");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        return InstantiateFor(player, prefabName, position, rotation, data);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return isMasterClient ? InstantiateFor(null, prefabName, position, rotation, data) : null;
    }

    /// <summary>
    /// Host: what arrives when that player instantiates; a null player makes a scene object.
    /// </summary>
    public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        var view = prefab.GetComponent<PhotonView>();
        view.owner = owner;
        view.viewID = ++_lastViewId;
        view.instantiationData = data;
        var copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
        Engine.Send(copy.transform, "OnPhotonInstantiate", new PhotonMessageInfo { sender = owner });
        return copy;
    }

    public static void Destroy(GameObject targetGo)
    {
        // Only the local object is destroyed, with no ownership check; PUN destroys it on every
        // client and refuses objects this client does not control.
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>
    /// Host: another client joins the room.
    /// </summary>
    public static PhotonPlayer AddRemotePlayer(string name)
    {
        var remote = new PhotonPlayer(++_lastPlayerId, name);
        if (_room != null)
        {
            _room.Add(remote);
        }
        Enqueue("OnPhotonPlayerConnected", remote);
        return remote;
    }

    /// <summary>
    /// Host: the state that the view's owner streams arrives and is read by the view's object.
    /// </summary>
    public static void ReceiveStream(PhotonView view, params object[] data)
    {
        var stream = new PhotonStream(false, data);
        foreach (var behaviour in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var method = behaviour.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(behaviour, new object[] { stream, new PhotonMessageInfo { sender = view.owner } });
            }
        }
    }

    internal static void Reset()
    {
        _callbacks.Clear();
        _handler = null;
        _room = null;
        _lastPlayerId = 0;
        _lastViewId = 0;
        _serverOnline = true;
        offlineMode = false;
        isMessageQueueRunning = true;
        connectionState = ConnectionState.Disconnected;
        player = new PhotonPlayer(-1, "");
    }

    private static void LeaveRoom()
    {
        _room = null;
        player.ID = -1;
    }

    private static void Enqueue(string message, object arg = null)
    {
        Enqueue(() => Engine.SendToAll(message, arg));
    }

    private static void Enqueue(Action callback)
    {
        if (_handler == null)
        {
            _handler = new GameObject("PhotonHandler");
            _handler.AddComponent<Handler>();
            UnityEngine.Object.DontDestroyOnLoad(_handler);
        }
        _callbacks.Enqueue(callback);
    }
}

public class Hashtable : Dictionary<object, object>
{
}
