/*
 * Keeps one persistent LobbySaver reachable through instance. It holds the current Steam lobby, or
 * null, for other scripts to read and set.
 */
using Steamworks.Data;
using UnityEngine;

public class LobbySaver : MonoBehaviour
{
    public static LobbySaver instance;
    public Lobby? CurrentLobby;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
