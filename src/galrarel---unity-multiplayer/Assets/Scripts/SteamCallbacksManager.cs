/*
 * Runs the Steam lobby flow of the menu and connects it to Netcode through the Facepunch
 * transport. Creating a lobby makes it public, tags it with a name and starts a host. Entering
 * another user's lobby points the transport at the owner's SteamId and starts a client. The
 * current lobby lives in LobbySaver.instance, which ShowLobbyID reads to switch panels and show
 * the id. A "/kick <own SteamId>" line from the owner leaves the lobby, shuts Netcode down and
 * reloads MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using Steamworks.Data;
using Unity.Netcode;
using TMPro;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

using Netcode.Transports.Facepunch;

public class SteamCallbacksManager : MonoBehaviour
{

    TextEditor texteditor;
    FacepunchTransport transport;

    [SerializeField] TextMeshProUGUI LobbyIDText;
    [SerializeField] TMP_InputField LobbyIdInputField;
   
    [SerializeField] GameObject MainMenu;
    [SerializeField] GameObject InLobbyMenu;

    [SerializeField] TextMeshProUGUI NoLobbyFoundPopUp;


    [SerializeField] GameObject StartHostButton;
    [SerializeField] GameObject StartGameButton;
    
    void Start()
    {
        // If a lobby is already stored when this menu loads, the in-lobby panel shows at once.
        ShowLobbyID();
        texteditor = new TextEditor();
 
    }
    void OnEnable()
    {
        SteamMatchmaking.OnLobbyCreated += OnLobbyCreated;
        SteamMatchmaking.OnLobbyEntered += OnLobbyEntered;
        
        SteamMatchmaking.OnLobbyGameCreated += LobbyGameCreated;
        SteamFriends.OnGameLobbyJoinRequested += OnGameLobbyJoinRequested;
        SteamMatchmaking.OnChatMessage += OnChatMessage;
    }
    /// <summary>
    /// Handler for the network scene manager's OnLoad event; it only logs.
    /// </summary>
    private void loaded(ulong clientId, string sceneName, LoadSceneMode loadSceneMode, AsyncOperation asyncOperation)
    {
        Debug.Log("Scene loading ");
    }
    void OnDisable()
    {
        SteamMatchmaking.OnLobbyCreated -= OnLobbyCreated;
        SteamMatchmaking.OnLobbyEntered -= OnLobbyEntered;
        SteamMatchmaking.OnLobbyGameCreated -= LobbyGameCreated;
        SteamFriends.OnGameLobbyJoinRequested -= OnGameLobbyJoinRequested;
        SteamMatchmaking.OnChatMessage -= OnChatMessage;
        // Skips unsubscribing when no network scene manager exists.
        if (NetworkManager.Singleton.SceneManager == null) return;
        NetworkManager.Singleton.SceneManager.OnLoad -= loaded;
    }
    public async void CreateLobby()
    {
        // The argument 5 is the member limit. OnLobbyCreated also stores the lobby, so whichever
        // of the two writes last wins.
        LobbySaver.instance.CurrentLobby=await SteamMatchmaking.CreateLobbyAsync(5);
        


    }

    public void JoinLobby(Lobby lobby, SteamId id)
    {
        // Join is not awaited here; OnLobbyEntered records the lobby once Steam reports entry.
        lobby.Join();

    }

    void OnApplicationQuit()
    {
        Disconnect();
    }
    void Disconnect()
    {
        LobbySaver.instance.CurrentLobby?.Leave();
    }


    public void LeaveLobby()
    {
        LobbySaver.instance.CurrentLobby?.Leave();
        // The lobby is cleared before the reload, so ShowLobbyID on the new menu leaves the main
        // panel as it is.
        LobbySaver.instance.CurrentLobby = null;

       // Stops the host or client before the scene change.
       NetworkManager.Singleton.Shutdown();
        SceneManager.LoadScene("MainMenu");
    }
    //callback functions

   

    void ShowLobbyID() //after we join or crea te lobby 
    {
      

        // With no lobby stored, the null-conditional sets the label text to null.
        LobbyIDText.text = LobbySaver.instance.CurrentLobby?.Id.ToString();
        if (LobbySaver.instance.CurrentLobby != null)
        
        {
            MainMenu.SetActive(false);
            InLobbyMenu.SetActive(true);
        }
       
    }
   public void StartLobbyServer()
    {
        // The handler is subscribed before the load starts, so the OnLoad log fires for this load.
        // Connected clients follow a scene load started through the network scene manager.
        NetworkManager.Singleton.SceneManager.OnLoad += loaded;
        NetworkManager.Singleton.SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
        InLobbyMenu.SetActive(false);

    }
    public async void JoinLobbyWithId() //handel not  joining the lobby
    {
       
        // Non-numeric or empty input returns without any message, because a lobby id must parse as
        // a 64-bit unsigned number.
        if (!ulong.TryParse(LobbyIdInputField.text,out ulong lobbyId)) return;
        // The awaited result replaces whatever lobby was stored, including with null.
        LobbySaver.instance.CurrentLobby=  await SteamMatchmaking.JoinLobbyAsync(lobbyId);
        if (LobbySaver.instance.CurrentLobby == null)
        {
            Debug.Log("No lobby");
        }
        
    }

    public async void GetLobbies()
    {
        LobbyQuery lobbyQuery = SteamMatchmaking.LobbyList;
        IEnumerable<Lobby> res = await lobbyQuery.RequestAsync();
        // A null result means the query produced nothing, so nothing is logged.
        if (res == null) return;
        foreach (Lobby item in res)
        {
            // Matches the name tag that OnLobbyCreated writes.
            if(item.GetData("name") == "Random Cool Lobby") {

                Debug.Log(item.GetData("name"));
            }
        }
    }
    public void CopyToClipboard()
    {  

        foreach (Friend member in LobbySaver.instance.CurrentLobby?.Members)
        {
            Debug.Log(LobbySaver.instance.CurrentLobby?.GetMemberData(member, "Name"));
        }
        // Copies the id shown in LobbyIDText to the system clipboard using IMGUI's TextEditor.
        texteditor.text = LobbyIDText.text;
        texteditor.SelectAll();
        texteditor.Copy();
    }

   
    void OnGameLobbyJoinRequested(Lobby lobby, SteamId id)
    {
        JoinLobby(lobby, id);
        LobbySaver.instance.CurrentLobby?.SetMemberData("Name","PlayerOne");

    }
    void OnChatMessage(Lobby lobby, Friend friend, string msg)
    {
        // Only a line from the lobby owner that equals "/kick " plus this client's SteamId in
        // decimal makes this client leave.
        if (lobby.IsOwnedBy(friend.Id) && msg == "/kick " + SteamClient.SteamId) LeaveLobby();
    }
    void OnLobbyEntered(Lobby lobby)
    {
        LobbySaver.instance.CurrentLobby = lobby;
        ShowLobbyID();
        // The owner already runs as host from OnLobbyCreated, so only other members start a
        // client.
        if (lobby.Owner.Id == SteamClient.SteamId) return;

        transport =NetworkManager.Singleton.gameObject.GetComponent<FacepunchTransport>();
        // The Facepunch transport connects over Steam to targetSteamId, so it must be set before
        // StartClient.
        transport.targetSteamId=lobby.Owner.Id;

        NetworkManager.Singleton.StartClient();
    }
    void OnLobbyCreated(Result result, Lobby lobby)
    {
        // The lobby is stored before the result check, so a failed creation still overwrites
        // CurrentLobby.
        LobbySaver.instance.CurrentLobby = lobby;

        if (result != Result.OK)
        {
            Debug.LogError($"Lobby couldn't be created!, {result}", this);
            return;
        }
        lobby.SetPublic();
        lobby.SetData("name","Random Cool Lobby");
        lobby.SetJoinable(true);
        // The creator becomes the Netcode host once the lobby is set up.
        NetworkManager.Singleton.StartHost();
    }
    void LobbyGameCreated(Lobby lobby, uint ip, ushort port, SteamId steamId)
    {
       
        transport = NetworkManager.Singleton.gameObject.GetComponent<FacepunchTransport>();
        // Connects to the SteamId passed with the game-created notification.
        transport.targetSteamId= steamId;


        Debug.Log("Game started");
        // The lobby owner is the host and does not connect as a client.
        if (LobbySaver.instance.CurrentLobby?.IsOwnedBy(SteamClient.SteamId)==true) return;

        NetworkManager.Singleton.StartClient();

        MainMenu.SetActive(false);
        InLobbyMenu.SetActive(false);
    }
}
