// Stand-in for Facepunch.Steamworks' lobbies (Steamworks.Data), kept in memory by id.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Steamworks.Data;

public struct Lobby
{
    internal static Dictionary<ulong, LobbyData> all = new();
    public SteamId Id;

    LobbyData Data => all[Id];
    internal bool Has(SteamId member) => all.TryGetValue(Id, out var data) && data.Members.Any(m => m.Id == member);
    public Friend Owner => Data.Members[0];
    public IEnumerable<Friend> Members => Data.Members.ToList();
    public int MemberCount => Data.Members.Count;
    public bool IsOwnedBy(SteamId id) => Owner.Id == id;
    public void Join() => SteamAccount.Local.Join(this);
    public void Leave() => SteamAccount.Local.Leave(this);
    public void SendChatString(string message) => SteamAccount.Local.Say(this, message);
    public void SetPublic() => Data.Public = true;
    public void SetJoinable(bool joinable) => Data.Joinable = joinable;
    public void SetData(string key, string value) => Data.Values[key] = value;
    public string GetData(string key) => Data.Values.GetValueOrDefault(key, "");
    /// <summary>
    /// Member data here shares the lobby's key table under the member's id followed by the key,
    /// unlike Steam, which keeps it apart from lobby data.
    /// </summary>
    public void SetMemberData(string key, string value) => Data.Values[SteamClient.SteamId + key] = value;
    public string GetMemberData(Friend member, string key) => Data.Values.GetValueOrDefault(member.Id + key, "");
}

class LobbyData
{
    public List<Friend> Members = new();
    public int MaxMembers;
    public bool Public, Joinable = true;
    public Dictionary<string, string> Values = new();
}

public struct LobbyQuery
{
    public Task<Lobby[]> RequestAsync()
    {
        var found = Lobby.all.Where(l => l.Value.Public && l.Value.Joinable && l.Value.Members.Count < l.Value.MaxMembers).Select(l => new Lobby { Id = l.Key }).ToArray();
        return Task.FromResult(found.Length > 0 ? found : null);
    }
}
