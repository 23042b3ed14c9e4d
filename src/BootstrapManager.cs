/*
 * Links Steam lobbies to the FishNet network. Creating a lobby starts the server once Steam
 * reports success. Entering any lobby, the maker's own included, starts the client, records the
 * lobby id and tells MainMenuManager and BootstrapNetworkManager. Steam answers only through the
 * callbacks registered in Awake, and they are delivered only when Update pumps RunCallbacks each
 * frame. The last instance to wake is kept statically so that LeaveLobby can stop both
 * connections.
 */
using FishNet.Managing;
using Steamworks;
using UnityEngine;

public class BootstrapManager : MonoBehaviour
{
    private static BootstrapManager instance;

    [SerializeField] private NetworkManager _networkManager;

    public static ulong publicLobbyId;

    private void Awake()
    {
        instance = this;
        SteamAPI.Init();
        Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        Callback<LobbyEnter_t>.Create(OnLobbyEntered);
    }

    private void Update()
    {
        SteamAPI.RunCallbacks();
    }

    public static void CreateLobby()
    {
        // The lobby is friends-only with room for two members, and its result comes later through
        // OnLobbyCreated.
        SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, 2);
    }

    //the maker titles the lobby and starts the server
    private void OnLobbyCreated(LobbyCreated_t callback)
    {
        // A failed creation returns before the server starts, so no host ever exists for that
        // lobby.
        if (callback.m_eResult != EResult.k_EResultOK)
        {
            return;
        }
        SteamMatchmaking.SetLobbyData(new CSteamID(callback.m_ulSteamIDLobby), "name", SteamFriends.GetPersonaName() + "'s lobby");
        _networkManager.ServerManager.StartConnection();
    }

    public static void JoinByID(CSteamID steamID)
    {
        SteamMatchmaking.JoinLobby(steamID);
    }

    //a player in the lobby lists their name, starts the client and opens the lobby screen
    private void OnLobbyEntered(LobbyEnter_t callback)
    {
        // A response of 1 means the lobby was entered; any other value returns before any
        // connection starts or the menu is told.
        if (callback.m_EChatRoomEnterResponse != 1)
        {
            return;
        }
        CSteamID lobby = new CSteamID(callback.m_ulSteamIDLobby);
        publicLobbyId = callback.m_ulSteamIDLobby;
        SteamMatchmaking.SetLobbyMemberData(lobby, "name", SteamFriends.GetPersonaName());
        _networkManager.ClientManager.StartConnection();
        // The host flag passed on is whether this process's server was started, which is true only
        // for the lobby's maker.
        MainMenuManager.LobbyEntered(SteamMatchmaking.GetLobbyData(lobby, "name"), _networkManager.ServerManager.Started, SteamMatchmaking.GetNumLobbyMembers(lobby), lobby);
        BootstrapNetworkManager.PlayerJoined(SteamFriends.GetPersonaName());
    }

    public static void LeaveLobby()
    {
        SteamMatchmaking.LeaveLobby(new CSteamID(publicLobbyId));
        instance._networkManager.ClientManager.StopConnection();
        instance._networkManager.ServerManager.StopConnection(true);
        // Zero marks that no lobby is held, and Look prints that value.
        publicLobbyId = 0;
    }
}
