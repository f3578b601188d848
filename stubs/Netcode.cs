// Stand-in for Netcode for GameObjects: in-process, no packets; this game is the host or a client.
using System;
using System.Collections.Generic;
using Netcode.Transports.Facepunch;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute { public bool RequireOwnership; }

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager Singleton;
    public NetworkSceneManager SceneManager;
    public bool IsServer, IsClient;
    public ulong LocalClientId;

    void OnEnable()
    {
        Singleton = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool StartHost()
    {
        Begin(true, "host started");
        foreach (var o in FindObjectsOfType<NetworkObject>()) o.Spawn();
        return true;
    }

    // No server answers here: the client stays connecting.
    public bool StartClient() => Begin(false, "client started, connecting to " + GetComponent<FacepunchTransport>().targetSteamId);

    bool Begin(bool server, string log)
    {
        IsServer = server;
        IsClient = true;
        SceneManager = new NetworkSceneManager();
        Debug.Log("[Netcode] " + log);
        return true;
    }

    public void Shutdown()
    {
        foreach (var o in FindObjectsOfType<NetworkObject>()) o.IsSpawned = false;
        IsServer = IsClient = false;
        SceneManager = null;
        Debug.Log("[Netcode] shut down");
    }
}

public class NetworkSceneManager
{
    public event Action<ulong, string, LoadSceneMode, AsyncOperation> OnLoad;
    public event Action<string, LoadSceneMode, List<ulong>, List<ulong>> OnLoadEventCompleted;

    public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
    {
        if (!NetworkManager.Singleton.IsServer) return;
        var clients = new List<ulong> { NetworkManager.Singleton.LocalClientId };
        // Handlers get a new, empty AsyncOperation here rather than the operation that loads the
        // scene.
        clients.ForEach(id => Engine.Raise(OnLoad, id, sceneName, loadSceneMode, new AsyncOperation()));
        Action<Scene, LoadSceneMode> loaded = null;
        loaded = (scene, mode) =>
        {
            SceneManager.sceneLoaded -= loaded;
            Engine.Raise(OnLoadEventCompleted, sceneName, loadSceneMode, clients, new List<ulong>());
        };
        SceneManager.sceneLoaded += loaded;
        SceneManager.LoadScene(sceneName);
    }
}

public class NetworkObject : MonoBehaviour
{
    public bool IsSpawned;
    public ulong OwnerClientId;

    public void Spawn() => SpawnWithOwnership(0);
    public void SpawnWithOwnership(ulong clientId)
    {
        IsSpawned = true;
        OwnerClientId = clientId;
        foreach (var b in gameObject.components) if (b is NetworkBehaviour nb) Engine.Try(nb.OnNetworkSpawn);
    }
    public void Despawn()
    {
        IsSpawned = false;
        Destroy(gameObject);
    }
}

public class NetworkBehaviour : MonoBehaviour
{
    public bool IsOwner => GetComponent<NetworkObject>() is { IsSpawned: true } o && o.OwnerClientId == NetworkManager.Singleton.LocalClientId;
    public bool IsServer => NetworkManager.Singleton.IsServer;
    public virtual void OnNetworkSpawn() { }
}
