/*
 * Shows a scrolling chat log for a Steam lobby. Steam lobby callbacks become system lines in one
 * colour, and lobby chat messages become "name: text" lines in another. The Return key toggles an
 * input field whose text is sent to the lobby stored in LobbySaver. Handlers are attached in
 * OnEnable and detached in OnDisable, so lines are logged only while this component is enabled.
 * Each line is a copy of one shared prefab placed under the container, and the scrollbar is reset
 * after each line.
 */
using Netcode.Transports.Facepunch;
using Steamworks.Data;
using Steamworks;
using TMPro;
using Unity.Netcode;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    [SerializeField] Scrollbar Scrollbar;

    [SerializeField] GameObject _messagesContainer;
    [SerializeField] TMP_InputField _messageInputField;
    [SerializeField] Color32 _systemTextcolor;
    [SerializeField] Color32 _playerTextcolor; 
  
    [SerializeField] GameObject _messagePrefab;
    FacepunchTransport transport;

    void OnEnable()
    {
        SteamMatchmaking.OnLobbyCreated += OnLobbyCreated;
        SteamMatchmaking.OnLobbyEntered += OnLobbyEntered;
        SteamMatchmaking.OnLobbyMemberJoined += OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave += OnLobbyMemberLeave;
        SteamMatchmaking.OnLobbyInvite += OnLobbyInvite;
        SteamMatchmaking.OnChatMessage += OnGameMessageReceived;
        SteamFriends.OnGameLobbyJoinRequested += OnGameLobbyJoinRequested;
    }

    void OnDisable()
    {
        SteamMatchmaking.OnLobbyCreated -= OnLobbyCreated;
        SteamMatchmaking.OnLobbyEntered -= OnLobbyEntered;
        SteamMatchmaking.OnLobbyMemberJoined -= OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave -= OnLobbyMemberLeave;
        SteamMatchmaking.OnLobbyInvite -= OnLobbyInvite;
        SteamMatchmaking.OnChatMessage -= OnGameMessageReceived;
        SteamFriends.OnGameLobbyJoinRequested -= OnGameLobbyJoinRequested;
    }

    void Start()
    {
        transport = NetworkManager.Singleton.GetComponent<FacepunchTransport>();
       
        // This clears the text on the prefab reference itself, so every later copy starts with
        // empty text before its own text is set.
        _messagePrefab.GetComponent<TextMeshProUGUI>().text = "";
        // The input starts hidden, and the first Return press shows it through ToggleChatMessages.
        _messageInputField.gameObject.SetActive(false);
       
    }
    void SendSystemMessage(string msg)
    {
        GameObject message = Instantiate(_messagePrefab, _messagesContainer.transform);
        message.GetComponent<TextMeshProUGUI>().text = msg;
        message.GetComponent<TextMeshProUGUI>().color = _systemTextcolor;
        // Sets the scrollbar to 0 after each new line; which end that is depends on the
        // scrollbar's direction setting.
        Scrollbar.value=0;
    }

    void SendPlayerMessage(string msg,Friend friend)
    {
        GameObject message = Instantiate(_messagePrefab, _messagesContainer.transform);
        // Prefixes the sender's Steam name, so a message "hi" shows as "<friend name>: hi".
        message.GetComponent<TextMeshProUGUI>().text = friend.Name + ": " + msg;
        message.GetComponent<TextMeshProUGUI>().color = _playerTextcolor;
        Scrollbar.value = 0;
    }
    
    void OnGameLobbyJoinRequested(Lobby lobby, SteamId id)
    {
        
        SendSystemMessage(" You are trying to connect to a lobby.");
    }

    void OnGameMessageReceived(Lobby lobby, Friend friend, string msg)
    {
        SendPlayerMessage(msg, friend); }

    void OnLobbyInvite(Friend friend, Lobby lobby)
    {
        SendSystemMessage(friend.Name + " invited you to their lobby  ");
    }

    void OnLobbyMemberLeave(Lobby lobby, Friend friend)
    {
        SendSystemMessage(friend.Name + " Left the lobby");
    }

    void OnLobbyMemberJoined(Lobby lobby, Friend friend)
    {
        SendSystemMessage(friend.Name + " joined the lobby");
    }

    void OnLobbyEntered(Lobby lobby) 
    {
        SendSystemMessage("You joined the lobby");
    }

    void OnLobbyCreated(Result result, Lobby lobby)
    {
        // A failed creation adds no line to the log.
        if (result != Result.OK) return;

        SendSystemMessage("Lobby has been created");
    }


    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so each press of Return flips
        // the field state once.
        if (Input.GetKeyDown(KeyCode.Return))    
        {
           
            ToggleChatMessages();
        }
    }

    /// <summary>
    /// Toggles between two states. If the field is visible, it sends any text and hides the field.
    /// If the field is hidden, it shows and focuses it.
    /// </summary>
    void ToggleChatMessages()
    {
        Debug.Log("Enter pressed");
        if (_messageInputField.gameObject.activeSelf)
        {
            
            // Empty input only closes the field and sends nothing.
            if (!string.IsNullOrEmpty(_messageInputField.text))
            {
              
                (LobbySaver.instance.CurrentLobby)?.SendChatString(_messageInputField.text);
                // The send on the line above is skipped when no lobby is stored, because of the
                // null-conditional; the text is cleared either way.
                _messageInputField.text = "";
            }
            _messageInputField.gameObject.SetActive(false);

            // Clearing the selection stops keystrokes from going to the hidden field.
            EventSystem.current.SetSelectedGameObject(null);
        }
        else
        {
            
            _messageInputField.gameObject.SetActive(true);
            // Selecting the field lets typing go straight into it without a click.
            EventSystem.current.SetSelectedGameObject(_messageInputField.gameObject);
        }
    }
    
}
