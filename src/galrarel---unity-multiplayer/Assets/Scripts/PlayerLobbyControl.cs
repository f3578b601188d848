/*
 * Lets the lobby owner kick the member at this object's sibling index by sending "/kick <SteamId>"
 * to lobby chat. The named client's SteamCallbacksManager leaves when it reads that line.
 */
using System.Linq;
using Steamworks;
using Unity.Netcode;
using UnityEngine;

public class PlayerLobbyControl : MonoBehaviour
{
   public void KickPlayer()
    {
        var lobby = LobbySaver.instance.CurrentLobby;
        if (lobby?.IsOwnedBy(SteamClient.SteamId) != true) return;
        lobby.Value.SendChatString("/kick " + lobby.Value.Members.ElementAt(transform.GetSiblingIndex()).Id);
    }
}
