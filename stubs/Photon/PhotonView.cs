// Stand-in for Photon PUN classic's PhotonView (in-process): its owner and view id, RPCs that reach this client's
// own scripts on the view's GameObject as their targets say (no other player exists, so "Others" reaches no one),
// and, for a view this client owns while in a room, OnPhotonSerializeView called on the GameObject's scripts
// sendRateOnSerialize times a second (real time) with a writing stream; lastOnSerializeDataSent keeps what the
// last call sent.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public int instantiationId;

    [NonSerialized] public object[] lastOnSerializeDataSent;
    [NonSerialized] public int serializeCount;
    [NonSerialized] float serializeTimer;

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public PhotonPlayer owner => PhotonNetwork.player.ID == ownerId ? PhotonNetwork.player : null;

    /// <summary>True if this client owns the view (a scene view, owner 0, belongs to the master client).</summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.player.IsMasterClient);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.SendingRpc(this, methodName, target.ToString(), parameters))
            return;
        if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer)
            PhotonNetwork.BufferRpc(this, methodName, parameters);
        // AllViaServer and AllBufferedViaServer run at once here, as All does; in PUN the sender
        // runs them only when the server sends them back.
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.player.IsMasterClient);
        if (local)
            ExecuteRpc(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!PhotonNetwork.SendingRpc(this, methodName, targetPlayer == null ? "null" : targetPlayer.ToString(), parameters))
            return;
        if (targetPlayer != null && targetPlayer.IsLocal)
            ExecuteRpc(methodName, parameters);
    }

    void ExecuteRpc(string methodName, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        bool found = false;
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type type = script.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), false))
                        continue;
                    object[] args = RpcArguments(method.GetParameters(), parameters);
                    if (args == null)
                        continue;
                    EngineMessages.Call(script, method, args);
                    found = true;
                }
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes " + parameters.Length + " parameter(s).");
    }

    static object[] RpcArguments(ParameterInfo[] formal, object[] given)
    {
        bool withInfo = formal.Length == given.Length + 1 && formal[formal.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (formal.Length != given.Length && !withInfo)
            return null;
        object[] args = new object[formal.Length];
        for (int i = 0; i < given.Length; i++)
        {
            if (given[i] == null ? formal[i].ParameterType.IsValueType : !formal[i].ParameterType.IsInstanceOfType(given[i]))
                return null;
            args[i] = given[i];
        }
        if (withInfo)
            args[given.Length] = new PhotonMessageInfo(PhotonNetwork.player);
        return args;
    }

    internal override void EngineFrame(float dt)
    {
        if (PhotonNetwork.room == null || !isMine || PhotonNetwork.sendRateOnSerialize <= 0)
            return;
        serializeTimer += Time.unscaledDeltaTime;
        float interval = 1f / PhotonNetwork.sendRateOnSerialize;
        if (serializeTimer < interval)
            return;
        serializeTimer -= interval;
        if (serializeTimer > interval)
            serializeTimer = 0f;

        PhotonStream stream = new PhotonStream(true, null);
        object[] args = { stream, new PhotonMessageInfo(PhotonNetwork.player) };
        // Every script here with a two-parameter OnPhotonSerializeView is called, while PUN calls
        // it only on the components the view observes.
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = PhotonNetwork.FindMethod(script.GetType(), "OnPhotonSerializeView");
            if (method != null && method.GetParameters().Length == 2)
                EngineMessages.Call(script, method, args);
        }
        lastOnSerializeDataSent = stream.ToArray();
        serializeCount++;
    }
}
