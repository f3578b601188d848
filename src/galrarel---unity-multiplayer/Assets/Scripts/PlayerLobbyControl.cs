using Steamworks;
using Unity.Netcode;
using UnityEngine;

public class PlayerLobbyControl : MonoBehaviour
{
   public void KickPlayer()
    {
      
    }
}
