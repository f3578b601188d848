/*
 * Persists across scene loads. Once Netcode and LobbySaver exist, it moves on to the next scene by
 * build index. On the server, it spawns a player object owned by each client that finished a
 * network scene load.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderManager : NetworkBehaviour
{

    [SerializeField] GameObject playerReference;
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
    public override void OnNetworkSpawn()
    {
        NetworkManager.Singleton.SceneManager.OnLoadEventCompleted += sceneDoneLoading;
        
    }
    void sceneDoneLoading(string sceneName, LoadSceneMode loadSceneMode, List<ulong> clientsCompleted,
         List<ulong> clientsTimedOut)
    {   
        // Clients also receive this event, but only the server may spawn.
        if (!IsServer) return;

        // Every completed network load spawns a new object for each listed client; clients in
        // clientsTimedOut get none.
        foreach (ulong item in clientsCompleted) {
            GameObject playerObject = Instantiate(playerReference);
            // Ownership gives that client IsOwner on the object, which the player scripts check
            // before acting.
            playerObject.GetComponent<NetworkObject>().SpawnWithOwnership(item);
        }
       
    }
    public void OnDisable()
    {
        if(NetworkManager.Singleton==null) return;
        NetworkManager.Singleton.SceneManager.OnLoadEventCompleted -= sceneDoneLoading;
    }


    void Start()
    {
        StartCoroutine(loadNextScene());
    }
    
  IEnumerator loadNextScene()
    {
        // Both singletons may not exist on the first frame, so the scene change waits for them.
        yield return new WaitUntil(() => NetworkManager.Singleton!=null && LobbySaver.instance != null);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
    }
 
}
