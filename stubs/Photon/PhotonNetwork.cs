// Stand-in for Photon PUN classic's PhotonNetwork, plain and in-process: there is no Photon cloud, the server is this
// class. ConnectUsingSettings, JoinLobby, CreateRoom, JoinRoom and LeaveRoom answer one frame later (through the
// PhotonHandler), moving connectionStateDetailed through its states and sending the PUN callbacks by name to the
// scripts of every active GameObject, as PUN does. The rooms are those this client made; they are kept after
// leaving (the lobby lists the visible ones). No other player ever joins. Instantiate loads the resource and
// instantiates it with PhotonViews owned by this client. sentRpcs records every RPC sent. If the engine is reset
// (the handler object is gone), the network state starts over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    public class SentRpc
    {
        public int senderID;
        public int viewID;
        public string methodName;
        public string target;
        public object[] parameters;
    }

    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static readonly List<KeyValuePair<int, GameObject>> instantiated = new List<KeyValuePair<int, GameObject>>();
    static readonly List<SentRpc> bufferedRpcs = new List<SentRpc>();
    static readonly Queue<Action> pending = new Queue<Action>();
    static PhotonHandler handler;
    static bool handlerMade;
    static ClientState state = ClientState.PeerCreated;
    static bool insideLobby;
    static int lastViewID;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
    static Room currentRoom;

    public static int sendRateOnSerialize = 10;
    public static readonly List<SentRpc> sentRpcs = new List<SentRpc>();

    public static ClientState connectionStateDetailed { get { CheckReset(); return state; } }

    public static bool connected
    {
        get
        {
            CheckReset();
            return state != ClientState.PeerCreated && state != ClientState.ConnectingToMasterserver;
        }
    }

    public static PhotonPlayer player { get { CheckReset(); return localPlayer; } }
    public static Room room { get { CheckReset(); return currentRoom; } }
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    /// <summary>
    /// A fixed text takes the place of an address here, while PUN gives the address of the server
    /// the client is connected to.
    /// </summary>
    public static string ServerAddress => connected ? "in-process" : string.Empty;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        CheckReset();
        if (state != ClientState.PeerCreated)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'PeerCreated'. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        Schedule(() =>
        {
            state = ClientState.ConnectedToMaster;
            SendMonoMessage("OnConnectedToMaster");
        });
        return true;
    }

    public static bool JoinLobby()
    {
        CheckReset();
        if (state != ClientState.ConnectedToMaster)
        {
            Debug.LogError("JoinLobby() failed. Can only join a lobby when connected to the master server. Current state: " + state);
            return false;
        }
        Schedule(() =>
        {
            if (state != ClientState.ConnectedToMaster)
                return;
            insideLobby = true;
            state = ClientState.JoinedLobby;
            SendMonoMessage("OnJoinedLobby");
        });
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        CheckReset();
        if (!insideLobby)
            return new RoomInfo[0];
        return rooms.Values.Where(r => r.IsVisible).Cast<RoomInfo>().ToArray();
    }

    /// <summary>
    /// typedLobby is never read, so every visible room shows in the one list GetRoomList returns;
    /// PUN lists a room only in the lobby it was created in, or in the default lobby when this
    /// argument is null.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForMatchmaking("CreateRoom"))
            return false;
        ClientState before = state;
        state = ClientState.Joining;
        Schedule(() =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (rooms.ContainsKey(name))
            {
                state = before;
                SendMonoMessage("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            Room created = new Room(name, roomOptions ?? new RoomOptions());
            rooms[name] = created;
            EnterRoom(created);
            SendMonoMessage("OnCreatedRoom");
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyForMatchmaking("JoinRoom"))
            return false;
        ClientState before = state;
        state = ClientState.Joining;
        Schedule(() =>
        {
            Room target;
            object[] failure = null;
            if (roomName == null || !rooms.TryGetValue(roomName, out target))
            {
                target = null;
                failure = new object[] { (short)32758, "Game does not exist" };
            }
            else if (!target.IsOpen)
                failure = new object[] { (short)32764, "Game closed" };
            else if (target.MaxPlayers > 0 && target.PlayerCount >= target.MaxPlayers)
                failure = new object[] { (short)32765, "Game full" };
            if (failure != null)
            {
                state = before;
                SendMonoMessage("OnPhotonJoinRoomFailed", (object)failure);
                return;
            }
            EnterRoom(target);
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>
    /// becomeInactive is never read here, and the player always leaves for good; in PUN, in a room
    /// whose PlayerTtl keeps players, true lets this player stay inactive and come back later.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        CheckReset();
        if (currentRoom == null || state != ClientState.Joined)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room. State: " + state);
            return false;
        }
        state = ClientState.Leaving;
        Schedule(() =>
        {
            foreach (KeyValuePair<int, GameObject> entry in instantiated)
                if (entry.Value != null)
                    Object.Destroy(entry.Value);
            instantiated.Clear();
            bufferedRpcs.RemoveAll(rpc => rpc.senderID == localPlayer.ID);
            currentRoom.players.Remove(localPlayer);
            currentRoom = null;
            localPlayer.ID = -1;
            state = ClientState.ConnectingToMasterserver;
            SendMonoMessage("OnLeftRoom");
            Schedule(() =>
            {
                state = ClientState.ConnectedToMaster;
                SendMonoMessage("OnConnectedToMaster");
            });
        });
        return true;
    }

    public static AsyncOperation LoadLevelAsync(string levelName)
    {
        return SceneManager.LoadSceneAsync(levelName);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        CheckReset();
        if (currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }

        // The views get their ids and owner before the copy is made, so that Awake and OnEnable of the copy see them.
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        // Ids here come from one counter that starts at 1 and is only reset with the network
        // state; PUN numbers a player's views upward from its actor number times
        // PhotonNetwork.MAX_VIEW_IDS (1000).
        int instantiationId = lastViewID + 1;
        foreach (PhotonView view in prefabViews)
            SetView(view, ++lastViewID, instantiationId);
        GameObject go = (GameObject)Object.Instantiate((Object)prefab, position, rotation);
        foreach (PhotonView view in prefabViews)
            SetView(view, 0, 0);
        // A prefab with no PhotonView gets one added here, while PUN's Instantiate logs an error
        // and returns null for such a prefab.
        if (prefabViews.Length == 0)
            SetView(go.AddComponent<PhotonView>(), ++lastViewID, instantiationId);

        instantiated.Add(new KeyValuePair<int, GameObject>(localPlayer.ID, go));
        go.SendMessageInternal("OnPhotonInstantiate", new PhotonMessageInfo(localPlayer));
        return go;
    }

    static void SetView(PhotonView view, int viewID, int instantiationId)
    {
        view.viewID = viewID;
        view.instantiationId = instantiationId;
        view.ownerId = viewID == 0 ? 0 : localPlayer.ID;
    }

    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
        CheckReset();
        bufferedRpcs.RemoveAll(rpc => rpc.senderID == targetPlayer.ID);
    }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        CheckReset();
        foreach (KeyValuePair<int, GameObject> entry in instantiated)
            if (entry.Key == targetPlayer.ID && entry.Value != null)
                Object.Destroy(entry.Value);
        instantiated.RemoveAll(entry => entry.Key == targetPlayer.ID);
    }

    // ---- used by PhotonView and PhotonHandler ----

    internal static bool SendingRpc(PhotonView view, string methodName, string target, object[] parameters)
    {
        CheckReset();
        if (currentRoom == null)
        {
            Debug.LogError("RPC method '" + methodName + "' not sent: the client is not in a room.");
            return false;
        }
        sentRpcs.Add(new SentRpc { senderID = localPlayer.ID, viewID = view.viewID, methodName = methodName, target = target, parameters = parameters });
        return true;
    }

    internal static void BufferRpc(PhotonView view, string methodName, object[] parameters)
    {
        bufferedRpcs.Add(new SentRpc { senderID = localPlayer.ID, viewID = view.viewID, methodName = methodName, target = "buffered", parameters = parameters });
    }

    internal static void DeliverPending()
    {
        for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
            pending.Dequeue()();
    }

    internal static MethodInfo FindMethod(Type type, string name)
    {
        for (; type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (method.Name == name)
                    return method;
        return null;
    }

    static bool ReadyForMatchmaking(string operation)
    {
        CheckReset();
        if (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby)
            return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. Current state: " + state);
        return false;
    }

    static void EnterRoom(Room joined)
    {
        localPlayer.ID = joined.nextActorID++;
        joined.players.Add(localPlayer);
        currentRoom = joined;
        insideLobby = false;
        state = ClientState.Joined;
    }

    static void Schedule(Action answer)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
            handlerMade = true;
        }
        pending.Enqueue(answer);
    }

    static void CheckReset()
    {
        if (!handlerMade || handler != null)
            return;
        rooms.Clear();
        instantiated.Clear();
        bufferedRpcs.Clear();
        sentRpcs.Clear();
        pending.Clear();
        handlerMade = false;
        state = ClientState.PeerCreated;
        insideLobby = false;
        lastViewID = 0;
        localPlayer = new PhotonPlayer(true, -1, string.Empty);
        currentRoom = null;
    }

    /// <summary>Sends a PUN callback to the scripts (enabled or not) of every active GameObject, as PUN does.</summary>
    static void SendMonoMessage(string methodName, object arg = null)
    {
        foreach (GameObject go in EngineLoop.AllGameObjects.ToList())
            if (go != null && go.activeInHierarchy)
                go.SendMessageInternal(methodName, arg);
    }
}
