// The start: Unity's part (build list, scenes, prefabs, frames, input), driven by commands on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Netcode.Transports.Facepunch;
using Steamworks;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Builds a small game in memory and drives it from standard input, naming the local account after
// the first argument or Player. Templates are created first and taken off the root list, then the
// build list and a per-scene builder are set, and the boot scene is loaded. Each input line is
// split on spaces and handed to Run, which clicks, types, presses keys, waits frames, prints the
// object tree or acts as another account. Every line is followed by one frame, and when input ends
// or reads quit, every behaviour gets OnApplicationQuit.
SteamAccount.Local = new SteamAccount { Name = args.Length > 0 ? args[0] : "Player" };
// Accounts other than the local one, keyed by the name given in steam and accept commands; Run
// adds one the first time a name appears and reuses it afterwards.
var others = new Dictionary<string, SteamAccount>();

GameObject Make(string name, GameObject parent = null, params Type[] components)
{
    var g = new GameObject(name, components);
    // parent?.transform leaves the object at the root when no parent is given.
    g.transform.parent = parent?.transform;
    return g;
}
// Creates an object holding a single component of type T and returns that component, so callers
// can hand it to Set or reach its gameObject.
T Add<T>(string name, GameObject parent = null) => Make(name, parent, typeof(T)).GetComponent<T>();
void Set(object c, params object[] fields)
{
    // Fields come as name, value pairs, so fields[0] is a field name and fields[1] its value, and
    // the list needs an even length. Each name is looked up with Engine.Members as the binding
    // flags, which is how the builders below fill the scripts' fields by name.
    for (int i = 0; i < fields.Length; i += 2) c.GetType().GetField((string)fields[i], Engine.Members).SetValue(c, fields[i + 1]);
}

// The bullet and player templates are wired together below: the player's BulletsSpawner gets the
// bullet object, and its PlayerScript gets a FreeLook camera made as the player's child.
var bullet = Make("Bullet", null, typeof(NetworkObject), typeof(Rigidbody), typeof(BulletScript));
var player = Make("Player", null, typeof(CharacterController), typeof(NetworkObject), typeof(PlayerScript), typeof(BulletsSpawner), typeof(networrrrrrk));
Set(player.GetComponent<PlayerScript>(), "myCamera", Add<CinemachineFreeLook>("FreeLook", player));
Set(player.GetComponent<BulletsSpawner>(), "BullerPrefab", bullet);
var lobbyPlayer = Add<PlayerLobbyControl>("LobbyPlayer").gameObject;
var message = Add<TextMeshProUGUI>("Message").gameObject;
// Show walks Engine.roots, so these templates are left out of every printed tree.
Engine.roots.Clear(); // prefabs: outside any scene

// Order matters: SceneManager.LoadScene(int) maps index 0 to Boot, 1 to MainMenu and 2 to
// GamePlay.
Engine.buildList = new[] { "Boot", "MainMenu", "GamePlay" };
// Called with a scene's name to fill it with objects; any name other than Boot and MainMenu gets
// the gameplay setup of a tagged main camera and the Back object.
Engine.buildScene = scene =>
{
    if (scene == "Boot")
    {
        Make("NetworkManager", null, typeof(NetworkManager), typeof(FacepunchTransport));
        Add<LobbySaver>("LobbySaver");
        Set(Make("SceneLoaderManager", null, typeof(SceneLoaderManager), typeof(NetworkObject)).GetComponent<SceneLoaderManager>(), "playerReference", player);
    }
    else if (scene == "MainMenu")
    {
        Add<EventSystem>("EventSystem");
        var mainMenu = Make("MainMenu");
        var inLobbyMenu = Make("InLobbyMenu");
        // The in-lobby menu starts inactive, so Show prints neither it nor its children until
        // something activates it.
        inLobbyMenu.SetActive(false);
        // Each name is a field of SteamCallbacksManager; the widgets are parented to the menu they
        // belong to, so changing a menu's activity hides or shows them together in Show.
        Set(Add<SteamCallbacksManager>("SteamCallbacksManager"),
            "LobbyIDText", Add<TextMeshProUGUI>("LobbyIDText", inLobbyMenu), "LobbyIdInputField", Add<TMP_InputField>("LobbyIdInputField", mainMenu),
            "MainMenu", mainMenu, "InLobbyMenu", inLobbyMenu, "StartHostButton", Make("StartHostButton", mainMenu), "StartGameButton", Make("StartGameButton", inLobbyMenu),
            "NoLobbyFoundPopUp", Add<TextMeshProUGUI>("NoLobbyFoundPopUp"));
        // System messages use Color32 255, 200, 0, 255, which Show prints as #FFC800; player
        // messages are white, printed as #FFFFFF.
        Set(Add<ChatManager>("ChatManager"), "_messagesContainer", Make("Messages"), "Scrollbar", Add<Scrollbar>("Scrollbar"),
            "_messageInputField", Add<TMP_InputField>("ChatInput"), "_messagePrefab", message,
            "_systemTextcolor", new Color32 { r = 255, g = 200, a = 255 }, "_playerTextcolor", new Color32 { r = 255, g = 255, b = 255, a = 255 });
        // Five seat transforms at x = i*2-4 and z 5, giving x of -4, -2, 0, 2 and 4; the first two
        // seats print as (-4.00, 0.00, 5.00) and (-2.00, 0.00, 5.00).
        Set(Add<LobbyPlayersSpawners>("LobbyPlayersSpawners"), "playerPrefab", lobbyPlayer, "PlayersObjects", Make("PlayersObjects"),
            "PlayersPositions", Enumerable.Range(0, 5).Select(i => { var t = Make("Position" + i).transform; t.position = new Vector3(i * 2 - 4, 0, 5); return t; }).ToArray());
    }
    else
    {
        Make("Main Camera").tag = "MainCamera";
        Add<scripto>("Back");
    }
};

// Prints an object and its children, indented two more spaces per level; an inactive object
// returns before its children are visited, so a whole hidden branch is left out. Text gets its
// contents and colour as hex bytes, input fields their text in brackets, cameras their priority,
// spawned network objects their owner, and any object off the origin its position.
void Show(Transform t, string indent)
{
    var g = t.gameObject;
    if (!g.activeSelf) return;
    var line = indent + g.name;
    if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) line += $" \"{text.text}\" #{text.color.r:X2}{text.color.g:X2}{text.color.b:X2}";
    if (g.GetComponent<TMP_InputField>() is TMP_InputField field) line += $" [{field.text}]";
    if (g.GetComponent<CinemachineFreeLook>() is CinemachineFreeLook cam) line += " priority " + cam.Priority;
    if (g.GetComponent<NetworkObject>() is { IsSpawned: true } net) line += " owner " + net.OwnerClientId;
    if (t.position.magnitude > 0) line += " at " + t.position;
    Console.WriteLine(line);
    for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
}

void Run(string[] words)
{
    // Text after the command: steam lines skip account, name and verb, so steam Name host My Game
    // gives My Game; other lines skip command and one argument, so type ChatInput hello gives
    // hello.
    var rest = string.Join(' ', words.Skip(words[0] == "steam" ? 3 : 2));
    // steam and accept name another account in their second word; it is made on first use and kept
    // in others, so later lines act on the same account. For every other command it stays null.
    var other = words[0] is "steam" or "accept" ? others.GetValueOrDefault(words[1]) ?? (others[words[1]] = new SteamAccount { Name = words[1] }) : null;
    // steam lines switch on their third word, so steam Name say hi runs the say case as that
    // account.
    switch (words[0] == "steam" ? words[2] : words[0])
    {
        case "click":
            // Matches every behaviour with a public method of the given name; an optional third
            // word picks the Nth match counting from 1, so click KickPlayer 2 takes the second.
            var buttons = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType().GetMethod(words[1]) != null);
            Engine.Send(buttons.ElementAt(words.Length > 2 ? int.Parse(words[2]) - 1 : 0), words[1]);
            break;
        // Sets the first input field whose object has the given name; the text may contain spaces.
        case "type": Object.FindObjectsOfType<TMP_InputField>().First(f => f.gameObject.name == words[1]).text = rest; break;
        case "key": Engine.pressed.Add(words[1]); break;
        case "mouse": Engine.pressed.Add("Mouse" + words[1]); break;
        case "axis": Engine.axes[words[1]] = float.Parse(words[2]); break;
        // Runs seconds*60 - 1 frames, and the frame the main loop adds after every line makes
        // seconds*60: wait 0.1 gives 5 here plus 1.
        case "wait": for (int i = 1; i < float.Parse(words[1]) * 60; i++) Engine.Frame(); break;
        case "show":
            Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Engine.roots.ToList().ForEach(t => Show(t, "  "));
            var me = SteamAccount.Local;
            var lobby = me.Current is Steamworks.Data.Lobby l ? $"lobby {l.Id} owned by {l.Owner.Name}, members {string.Join(", ", l.Members.Select(m => m.Name))}" : "no lobby";
            var net = NetworkManager.Singleton;
            Console.WriteLine($"clipboard: {GUIUtility.systemCopyBuffer}\nsteam: {me.Name} {me.Id}, {lobby}\nnetwork: " +
                (net.IsServer ? "host" : net.IsClient ? "client to " + net.GetComponent<FacepunchTransport>().targetSteamId : "off"));
            break;
        case "host":
            var hosted = other.Create(5, true);
            hosted.SetData("name", rest);
            Console.WriteLine($"{other.Name} hosts lobby {hosted.Id}");
            break;
        // join, leave and say read Current.Value, so they need a current lobby: join uses the
        // local player's lobby, leave and say the other account's own.
        case "join": other.Join(SteamAccount.Local.Current.Value); break;
        case "leave": other.Leave(other.Current.Value); break;
        case "say": other.Say(other.Current.Value, rest); break;
        case "invite": other.Invite(); break;
        case "start": other.StartGameServer(); break;
        case "accept": SteamAccount.Local.Accept(other); break;
        default: Console.WriteLine("unknown command"); break;
    }
}

// SceneManager.LoadScene only records Engine.nextScene; a second frame runs before any input is
// read, and the boot test expects MainMenu to be active by the first command.
Engine.LoadScene("Boot");
Engine.Frame();
Engine.Frame();
// Stops at end of input or a quit line; every line, even a blank one, is followed by one frame,
// and Run goes through Engine.Try.
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit"; Engine.Frame())
    if (line != "") Engine.Try(() => Run(line.Split(' ')));
// Once input ends, every behaviour is sent OnApplicationQuit before the process exits.
foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Send(b, "OnApplicationQuit");
