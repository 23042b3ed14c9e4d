/*
 * Runs the main menu and lobby screens. Awake stores the single instance behind the static
 * methods, so it must run before other code calls them. Creating, joining and leaving a lobby go
 * to BootstrapManager. LobbyEntered stores the player number, rebuilds the player list from each
 * Steam lobby member's "name" data and opens the lobby screen. StartGame hides the menus and has
 * BootstrapNetworkManager load "gameScene" while closing "mainMenu".
 */
using TMPro;
using UnityEngine;
using UnityEngine.Accessibility;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FishNet.Managing.Scened;
using FishNet.Connection;
using Steamworks;
using System;

public class MainMenuManager : MonoBehaviour
{
    private static MainMenuManager instance;

    /// <summary>
    /// Set in LobbyEntered; GetPlayerNum exposes it, and GetGamePiece returns player1_piece only
    /// when it is 1 and player2_piece for any other value.
    /// </summary>
    private int playerNum;
    /// <summary>
    /// Counts the names LobbyEntered wrote; AddPlayerToList reads it but never changes it.
    /// </summary>
    private int countedPlayers;

    private bool isHost;
    [SerializeField]
    private GameObject player1_piece;

    [SerializeField]
    private GameObject player2_piece;
    private AudioSource bigMusic;

    private PlayerController inPlayer;

    //Lobby Scene

    [Header("Screens")]
    [SerializeField]
    private GameObject menuScreen;
    [SerializeField]
    private GameObject lobbyScreen;


    [Header("Main Screen")]
    [SerializeField] private TMP_InputField lobbyInput;

    //Lobby Screen
    private CSteamID myLobby;

    [SerializeField] private TextMeshProUGUI lobbyTitle;
    [SerializeField] private TextMeshProUGUI lobbyIDText;
    [SerializeField] private TextMeshProUGUI playerListText;
    [SerializeField] private Button startGameButton;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Start needs an AudioSource on the same object; without one GetComponent returns null and
        // Play throws.
        menuScreen.SetActive(false);
        bigMusic = GetComponent<AudioSource>();
        bigMusic.Play();
        OpenMainMenu();
    }

    public void CreateLobby()
    {
        BootstrapManager.CreateLobby();
    }
    public void OpenMainMenu()
    {
        CloseAllScreens();
        menuScreen.SetActive(true);
    }

    public static int GetPlayerNum()
    {
        return instance.playerNum;
    }

    public static void SetPlayerController(PlayerController inPlayer)
    {
        instance.inPlayer = inPlayer;
    }

    public void OpenLobby()
    {
        CloseAllScreens();
        lobbyScreen.SetActive(true);
    }

    public static void LobbyEntered(string lobbyName, bool isHost, int playerNum, CSteamID myLobby)
    {
        instance.playerNum = playerNum;
        instance.isHost = (playerNum == 1);
        Debug.Log("Player number: " + playerNum.ToString());
        int numPlayers = SteamMatchmaking.GetNumLobbyMembers(myLobby);
        Debug.Log(string.Format("Player Nums: {0}", numPlayers));
        // Clearing the count and text lets a second LobbyEntered rebuild the list instead of
        // adding to an old one.
        instance.countedPlayers = 0;
        instance.playerListText.SetText("");

        // With two members named A and B, countedPlayers ends at 2 and the text is "\nA\nB",
        // starting with a newline.
        for (int i = 0; i < SteamMatchmaking.GetNumLobbyMembers(myLobby); i++)
        {
            instance.countedPlayers++;
            string name = SteamMatchmaking.GetLobbyMemberData(myLobby, SteamMatchmaking.GetLobbyMemberByIndex(myLobby, i), "name");
            instance.playerListText.SetText(instance.playerListText.text + "\n" + name);
            Debug.Log("NAME: " + name);
        }

        instance.lobbyTitle.text = lobbyName;
        // The start button follows the isHost argument, while the stored isHost field comes from
        // playerNum being 1.
        instance.startGameButton.gameObject.SetActive(isHost);
        instance.lobbyIDText.text = BootstrapManager.publicLobbyId.ToString();
        instance.myLobby = myLobby;
        instance.OpenLobby();
    }


    private void CloseAllScreens()
    {

        menuScreen.SetActive(false);
        lobbyScreen.SetActive(false);
    }

    public void JoinLobby()
    {
        // Convert.ToUInt64 throws on input that is not a whole number or is too large for 64 bits.
        BootstrapManager.JoinByID(new CSteamID(Convert.ToUInt64(lobbyInput.text)));
    }
    public static void LeaveLobby()
    {
        BootstrapManager.LeaveLobby();
        instance.OpenMainMenu();
    }

    public void StartGame()
    {
        CloseAllScreens();
        // inPlayer is set only once an owned PlayerController starts on this client, so StartGame
        // fails with a null reference before then; each call adds another listener.
        instance.inPlayer.exit_button.onClick.AddListener(LeaveLobby);
        string[] scenesToClose = { "mainMenu" };
        BootstrapNetworkManager.ChangeNetworkScene("gameScene", scenesToClose);
        instance.inPlayer.start_button.gameObject.SetActive(true);
    }

    public static GameObject GetGamePiece()
    {
        if(instance.playerNum == 1)
        {
            return instance.player1_piece;
        }
        else
        {
            return instance.player2_piece;
        }
    }
    public static void AddPlayerToList(string name)
    {
        // When countedPlayers has reached the member count, for example 2 of 2, the name is
        // skipped; it is appended only while fewer names were counted.
        if(instance.countedPlayers < SteamMatchmaking.GetNumLobbyMembers(instance.myLobby))
            instance.playerListText.SetText(instance.playerListText.text + "\n" + name);
    }
}
