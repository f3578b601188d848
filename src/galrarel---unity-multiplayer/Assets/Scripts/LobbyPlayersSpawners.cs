/*
 * Rebuilds a set of player models whenever the local user enters a lobby or a member joins or
 * leaves. It destroys every child of the container, then places one prefab copy at a slot
 * transform for each lobby member. All three Steam handlers defer to UpdateLobbyMembers and are
 * attached only while the component is enabled.
 */
using Steamworks;
using Steamworks.Data;
using Unity.Netcode;
using Unity.Netcode.Transports;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
public class LobbyPlayersSpawners : MonoBehaviour
{
    [SerializeField] GameObject playerPrefab;
    [SerializeField] GameObject PlayersObjects;
    [SerializeField] Transform[] PlayersPositions;
    void OnEnable()
    {
        SteamMatchmaking.OnLobbyEntered += OnLobbyEntered;
        SteamMatchmaking.OnLobbyMemberLeave += OnLobbyMemberLeave;
        SteamMatchmaking.OnLobbyMemberJoined += OnLobbyMemberJoined;
    }

    void OnDisable()
    {
        SteamMatchmaking.OnLobbyEntered -= OnLobbyEntered;
        SteamMatchmaking.OnLobbyMemberLeave -= OnLobbyMemberLeave;
        SteamMatchmaking.OnLobbyMemberJoined -= OnLobbyMemberJoined;
    }

    void OnLobbyMemberJoined(Lobby lobby, Friend friend)
    {
       
        UpdateLobbyMembers(lobby);
        
    }

    void OnLobbyMemberLeave(Lobby lobby, Friend friend)
    {
       

        UpdateLobbyMembers(lobby);

        
    }

    void OnLobbyEntered(Lobby lobby)
    {

        UpdateLobbyMembers(lobby);
        
    }
    void UpdateLobbyMembers(Lobby lobby)
    {
        // Unity defers Destroy to the end of the frame, so childCount does not shrink during this
        // loop and every child is visited.
        for (int i = 0; i < PlayersObjects.transform.childCount; i++)
        {
            Destroy(PlayersObjects.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < lobby.MemberCount; i++)
        {
            // Member i goes to PlayersPositions[i], so the member count must not exceed the number
            // of slot transforms. For example, 3 members fill slots 0, 1 and 2.
            Instantiate(playerPrefab, PlayersPositions[i].position, transform.rotation, PlayersObjects.transform);
        }
    }

}
