// Stand-in for Facepunch.Steamworks: Steam's lobby service, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Data;
using UnityEngine;

namespace Steamworks;

public enum Result { OK = 1 }

public struct SteamId
{
    public ulong Value;
    public static implicit operator SteamId(ulong value) => new SteamId { Value = value };
    public static implicit operator ulong(SteamId id) => id.Value;
    public override string ToString() => Value.ToString();
}

public struct Friend { public SteamId Id; public string Name; }
public static class SteamClient { public static SteamId SteamId => SteamAccount.Local.Id; }
public static class SteamFriends { public static Action<Lobby, SteamId> OnGameLobbyJoinRequested; }

public static class SteamMatchmaking
{
    public static Action<Result, Lobby> OnLobbyCreated;
    public static Action<Lobby> OnLobbyEntered;
    public static Action<Lobby, Friend> OnLobbyMemberJoined, OnLobbyMemberLeave;
    public static Action<Friend, Lobby> OnLobbyInvite;
    public static Action<Lobby, Friend, string> OnChatMessage;
    public static Action<Lobby, uint, ushort, SteamId> OnLobbyGameCreated;
    public static LobbyQuery LobbyList => new LobbyQuery();

    /// <summary>
    /// Both callbacks run synchronously before the method returns, and the task is already
    /// complete, whereas Facepunch delivers them later from Steam's callback loop.
    /// </summary>
    public static Task<Lobby?> CreateLobbyAsync(int maxMembers)
    {
        var lobby = SteamAccount.Local.Create(maxMembers);
        Engine.Raise(OnLobbyCreated, Result.OK, lobby);
        Engine.Raise(OnLobbyEntered, lobby);
        return Task.FromResult<Lobby?>(lobby);
    }

    /// <summary>
    /// The task is complete at once: null if the lobby is missing, full or not joinable, and
    /// OnLobbyEntered has already run on success.
    /// </summary>
    public static Task<Lobby?> JoinLobbyAsync(SteamId lobbyId) =>
        Task.FromResult(SteamAccount.Local.Join(new Lobby { Id = lobbyId }) ? new Lobby { Id = lobbyId } : (Lobby?)null);
}

// Not Steam's: a Steam user, local or played by the start's `steam` commands.
public class SteamAccount
{
    public static SteamAccount Local;
    static ulong nextUser = 76561198000000001, nextLobby = 109775240000000001;
    public SteamId Id = nextUser++;
    public string Name;

    Friend Friend => new Friend { Id = Id, Name = Name };
    public Lobby? Current => Lobby.all.Keys.Select(id => (Lobby?)new Lobby { Id = id }).FirstOrDefault(l => l.Value.Has(Id));

    public Lobby Create(int maxMembers, bool open = false)
    {
        var lobby = new Lobby { Id = nextLobby++ };
        Lobby.all[lobby.Id] = new LobbyData { MaxMembers = maxMembers, Public = open, Members = { Friend } };
        return lobby;
    }

    public bool Join(Lobby lobby)
    {
        var data = Lobby.all.GetValueOrDefault(lobby.Id);
        if (data == null || data.Members.Count >= data.MaxMembers || !data.Joinable) return false;
        data.Members.Add(Friend);
        if (this == Local) Engine.Raise(SteamMatchmaking.OnLobbyEntered, lobby);
        else Tell(lobby, SteamMatchmaking.OnLobbyMemberJoined, lobby, Friend);
        return true;
    }

    public void Leave(Lobby lobby)
    {
        var members = Lobby.all[lobby.Id].Members;
        members.RemoveAll(m => m.Id == Id);
        if (members.Count == 0) Lobby.all.Remove(lobby.Id);
        else if (this != Local) Tell(lobby, SteamMatchmaking.OnLobbyMemberLeave, lobby, Friend);
    }

    public void Say(Lobby lobby, string text) => Tell(lobby, SteamMatchmaking.OnChatMessage, lobby, Friend, text);
    public void Invite() => Engine.Raise(SteamMatchmaking.OnLobbyInvite, Friend, Current.Value);
    public void Accept(SteamAccount inviter) => Engine.Raise(SteamFriends.OnGameLobbyJoinRequested, inviter.Current.Value, inviter.Id);

    public void StartGameServer()
    {
        if (Current.Value.IsOwnedBy(Id)) Tell(Current.Value, SteamMatchmaking.OnLobbyGameCreated, Current.Value, 0u, (ushort)0, Id);
    }

    // Steam's callbacks reach the local user for the lobbies it is in.
    static void Tell(Lobby lobby, Delegate handlers, params object[] args)
    {
        if (lobby.Has(Local.Id)) Engine.Raise(handlers, args);
    }
}
