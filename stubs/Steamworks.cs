// Stand-in for Steamworks, the Steam client's lobbies and sign-in, not rebuilt: lobbies are small text files
// in one folder under the system temp directory, one per lobby id, so that a second run can join the first's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong steamID) { m_SteamID = steamID; }
        public override string ToString() => m_SteamID.ToString();
    }

    public enum EResult { k_EResultOK = 1 }

    public enum ELobbyType { k_ELobbyTypeFriendsOnly = 1 }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_EChatRoomEnterResponse;
    }

    public class Callback<T>
    {
        internal static Action<T> handler;

        /// <summary>
        /// Only one handler per callback type is kept, and each Create replaces the last, whereas
        /// Steamworks.NET keeps every created callback.
        /// </summary>
        public static Callback<T> Create(Action<T> func)
        {
            handler = func;
            return new Callback<T>();
        }
    }

    public static class SteamAPI
    {
        private static readonly Queue<Action> queued = new Queue<Action>();

        /// <summary>
        /// This always returns true, while SteamAPI.Init returns false when the Steam client is not
        /// running.
        /// </summary>
        public static bool Init() => true;

        public static void RunCallbacks()
        {
            while (queued.Count > 0) queued.Dequeue()();
        }

        internal static void Post<T>(T callback) => queued.Enqueue(() => Callback<T>.handler?.Invoke(callback));
    }

    public static class SteamUser
    {
        /// <summary>
        /// The id differs by process id, so two runs on one machine count as two members; Steam
        /// gives the signed-in account's id.
        /// </summary>
        public static CSteamID GetSteamID() => new CSteamID(76561197960265728UL + (ulong)Environment.ProcessId);
    }

    public static class SteamFriends
    {
        /// <summary>
        /// The name comes from STEAM_NAME or the system user name, not from a Steam profile.
        /// </summary>
        public static string GetPersonaName() => Environment.GetEnvironmentVariable("STEAM_NAME") ?? Environment.UserName;
    }

    // a lobby file holds lines key=value: "max", "members" (ids joined by commas), lobby data, and "<member id>:<key>" member data
    public static class SteamMatchmaking
    {
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "steam-lobbies");
        private static readonly HashSet<ulong> joined = new HashSet<ulong>();

        // as the Steam client does, a process that ends leaves its lobbies
        static SteamMatchmaking()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
            {
                foreach (ulong lobby in joined.ToList()) LeaveLobby(new CSteamID(lobby));
            };
        }

        private static string PathOf(CSteamID lobby) => Path.Combine(folder, lobby.m_SteamID.ToString());

        private static Dictionary<string, string> Read(CSteamID lobby) => File.Exists(PathOf(lobby))
            ? File.ReadAllLines(PathOf(lobby)).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : null;

        private static void Write(CSteamID lobby, Dictionary<string, string> data) =>
            File.WriteAllLines(PathOf(lobby), data.Select(pair => pair.Key + "=" + pair.Value));

        private static List<string> Members(CSteamID lobby) =>
            (Read(lobby)?["members"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

        private static void Set(CSteamID lobby, string key, string value)
        {
            Dictionary<string, string> data = Read(lobby);
            data[key] = value;
            Write(lobby, data);
        }

        public static void CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            Directory.CreateDirectory(folder);
            // The lobby is made locally with a random id and entered at once, and both callbacks
            // are posted for the next RunCallbacks; no Steam server is asked.
            CSteamID lobby = new CSteamID((ulong)System.Random.Shared.NextInt64(100000000, 1000000000));
            Write(lobby, new Dictionary<string, string> { ["max"] = cMaxMembers.ToString(), ["members"] = "" });
            SteamAPI.Post(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lobby.m_SteamID });
            JoinLobby(lobby);
        }

        // the response: 1 entered, 2 no such lobby, 4 full
        public static void JoinLobby(CSteamID steamIDLobby)
        {
            Dictionary<string, string> data = Read(steamIDLobby);
            List<string> members = Members(steamIDLobby);
            string me = SteamUser.GetSteamID().ToString();
            uint response = data == null ? 2u : members.Contains(me) || members.Count < int.Parse(data["max"]) ? 1u : 4u;
            if (response == 1 && joined.Add(steamIDLobby.m_SteamID)) Set(steamIDLobby, "members", string.Join(",", members.Append(me)));
            SteamAPI.Post(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = response });
        }

        // the last member to leave deletes the lobby
        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            joined.Remove(steamIDLobby.m_SteamID);
            List<string> members = Members(steamIDLobby);
            members.Remove(SteamUser.GetSteamID().ToString());
            if (members.Count == 0) File.Delete(PathOf(steamIDLobby));
            else Set(steamIDLobby, "members", string.Join(",", members));
        }

        public static void SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue) => Set(steamIDLobby, pchKey, pchValue);

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) =>
            Read(steamIDLobby)?.GetValueOrDefault(pchKey) ?? "";

        public static void SetLobbyMemberData(CSteamID steamIDLobby, string pchKey, string pchValue) =>
            Set(steamIDLobby, SteamUser.GetSteamID() + ":" + pchKey, pchValue);

        public static string GetLobbyMemberData(CSteamID steamIDLobby, CSteamID steamIDUser, string pchKey) =>
            Read(steamIDLobby)?.GetValueOrDefault(steamIDUser + ":" + pchKey) ?? "";

        public static int GetNumLobbyMembers(CSteamID steamIDLobby) => Members(steamIDLobby).Count;

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember) =>
            new CSteamID(ulong.Parse(Members(steamIDLobby)[iMember]));
    }
}
