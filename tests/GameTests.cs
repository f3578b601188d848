/*
 * Runs the built example as a separate process for each case, writes the case's commands to its
 * standard input one per line, then checks that each expected text appears somewhere in what it
 * printed. Input is closed after writing, so the example reaches the end of its read loop, sends
 * its quit calls and exits, and reading the output to the end waits for that.
 */
using System.Diagnostics;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Expected ids: the local account, the first other account named in a run, and the first lobby
    /// made in a run; the browse case expects the third lobby of its run to end in 3.
    /// </summary>
    const string Me = "76561198000000001", Bob = "76561198000000002", Lobby = "109775240000000001";
    /// <summary>
    /// Command prefixes that cases build on: Host creates a lobby as the local player, Play then
    /// starts the lobby server, and JoinBob has another account host a lobby that the local player
    /// joins by typing its id and clicking JoinLobbyWithId. Each ends in a semicolon so more
    /// commands can follow.
    /// </summary>
    const string Host = "click CreateLobby;", Play = Host + "click StartLobbyServer;", JoinBob = "steam Bob host Fun;type LobbyIdInputField " + Lobby + ";click JoinLobbyWithId;";

    // A fresh game a row: the built example as its own process, fed the commands; it prints each expected text.
    [Theory]
    [InlineData("boot", "show", "scene: MainMenu\n  NetworkManager\n  LobbySaver\n  SceneLoaderManager\n  EventSystem\n  MainMenu\n    LobbyIdInputField []\n    StartHostButton\n  SteamCallbacksManager")]
    [InlineData("create lobby", Host + "click GetLobbies;show", "host started\nRandom Cool Lobby\n", "  EventSystem\n  InLobbyMenu\n    LobbyIDText \"" + Lobby,
        "\"Lobby has been created\" #FFC800\n    Message \"You joined the lobby\"")]
    [InlineData("join by id", "steam Bob host Fun;type LobbyIdInputField abc;click JoinLobbyWithId;type LobbyIdInputField 42;click JoinLobbyWithId;type LobbyIdInputField " + Lobby + ";click JoinLobbyWithId;show",
        Lobby + "\nNo lobby\n[Netcode] client started, connecting to " + Bob + "\nscene", "LobbyIDText \"" + Lobby, "owned by Bob, members Bob, Player\n")]
    [InlineData("invite", "steam Bob host Fun;steam Bob invite;accept Bob;click CopyToClipboard;show", "\"Bob invited you to their lobby  \" #FFC800\n    Message \"You joined the lobby\" #FFC800\n    Message \" You are trying to connect to a lobby.\"", "connecting to " + Bob + "\n\nPlayerOne\n", "members Bob, Player\n")]
    [InlineData("browse", "steam Bob host Random Cool Lobby;steam Ann host Other;steam Cid host Random Cool Lobby;click GetLobbies;show", "lobby 109775240000000003\nRandom Cool Lobby\nRandom Cool Lobby\nscene")]
    [InlineData("copy id", Host + "click CopyToClipboard;show", "clipboard: " + Lobby)]
    [InlineData("leave", JoinBob + "click LeaveLobby;steam Bob say hi;wait 0.1;show", "shut down\nscene: MainMenu\n", "  MainMenu\n    LobbyIdInputField", "  Messages\n  Scrollbar", "no lobby\nnetwork: off")]
    [InlineData("chat", Host + "key Return;type ChatInput hello;key Return;key Return;key Return;steam Bob join;steam Bob say hi;steam Bob leave;show",
        "\"Player: hello\" #FFFFFF\n    Message \"Bob joined the lobby\" #FFC800\n    Message \"Bob: hi\" #FFFFFF\n    Message \"Bob Left the lobby\" #FFC800\n  Scrollbar")]
    [InlineData("lobby players", Host + "steam Bob join;show;steam Bob leave;show",
        "PlayersObjects\n    LobbyPlayer at (-4.00, 0.00, 5.00)\n    LobbyPlayer at (-2.00, 0.00, 5.00)\n  Position0", "PlayersObjects\n    LobbyPlayer at (-4.00, 0.00, 5.00)\n  Position0")]
    [InlineData("owner kicks", Host + "steam Bob join;click KickPlayer 2;show", "\"Player: /kick " + Bob + "\"")]
    [InlineData("kicked member leaves", JoinBob + "steam Bob say /kick " + Me + ";show", "shut down\nscene: MainMenu\n")]
    [InlineData("only the owner kicks", JoinBob + "steam Ann join;click KickPlayer 1;steam Ann say /kick " + Me + ";show",
        "\"Ann joined the lobby\" #FFC800\n    Message \"Ann: /kick " + Me + "\"", "members Bob, Player, Ann\nnetwork: client")]
    [InlineData("start game", Play + "wait 0.1;show", "Scene loading \nMe in network\nscene: GamePlay\n", "  Back\n  Player owner 0\n    FreeLook priority 100\n")]
    [InlineData("move", Play + "axis Vertical 1;wait 1;axis Vertical 0;show;axis Horizontal 1;wait 1;axis Horizontal 0;wait 1;show",
        "Player owner 0 at (0.00, 0.00, 6.10)", "Player owner 0 at (5.84, 0.00, 6.80)")]
    [InlineData("shoot", Play + "wait 0.1;mouse 1;wait 1;mouse 1;show;wait 6;show", "  Bullet owner 0 at (0.00, 0.00, 1.02)\n  Bullet owner 0\nclipboard", "priority 100\nclipboard")]
    [InlineData("back button", Play + "click pressed;show", "Me in network\nscene: MainMenu")]
    [InlineData("lobby game server", JoinBob + "steam Bob start;show",
        "Game started\n[Netcode] client started, connecting to " + Bob + "\n", "  EventSystem\n  SteamCallbacksManager\n")]
    public void Plays(string name, string commands, params string[] expected)
    {
        // The example is Example.dll beside the test assembly, run through dotnet with only input
        // and output redirected.
        var game = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true });
        // Semicolons become newlines, one command per line; no final newline is needed because
        // ReadLine returns the last line at end of stream.
        game.StandardInput.Write(commands.Replace(';', '\n'));
        // Closing input makes ReadLine return null, which ends the example's loop and lets the
        // process finish.
        game.StandardInput.Close();
        // Blocks until the example closes its output, so every frame and quit call has already
        // run.
        var output = game.StandardOutput.ReadToEnd();
        // Texts are plain substrings, so one can span several printed lines using \n and the
        // two-space indents of Show; order between a case's texts is not checked, and a failure
        // names the case and prints the whole output.
        foreach (var text in expected) Assert.True(output.Contains(text), $"{name}: no \"{text}\" in\n{output}");
    }
}
