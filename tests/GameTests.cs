/*
 * Drives the example end to end: each test boots the program, feeds it text actions through
 * Program.Act, and checks the screen text from Program.Look or scene objects found by name. Tests
 * that need a second player start another process of the same assembly under its own STEAM_NAME
 * and read the lobby id from its output. Parallel runs are disabled because the program,
 * BootstrapManager and SceneManager keep static state that every test shares.
 */
using System.Diagnostics;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each job through the example's scenes and a player's actions
public class GameTests
{
    /// <summary>
    /// The local persona name, which the expected lobby title and player list are built from.
    /// </summary>
    private static readonly string me = SteamFriends.GetPersonaName();

    /// <summary>
    /// Boots the example, applies the actions in the given order and returns the final screen; with
    /// no actions it returns the screen right after boot.
    /// </summary>
    private static string Play(params string[] actions)
    {
        Program.Boot();
        foreach (string action in actions) Program.Act(action);
        return Program.Look();
    }

    /// <summary>
    /// Looks up a scene object by its exact name, such as "Tile 3 3" or "Piece 1(Clone)", and
    /// returns its component of type T.
    /// </summary>
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    // the other player: a second run of the example, and so another Steam id; returns its "lobby: <id>" line
    private static string RunExample(string steamName, string action, out Process example)
    {
        // Runs the test assembly itself under dotnet so the example's own entry point runs in a
        // child process, with both streams redirected so it can be scripted.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["STEAM_NAME"] = steamName;
        example = Process.Start(start);
        // The trailing look makes the child print its screen, which carries the lobby line.
        example.StandardInput.WriteLine(action + "\nlook");
        string line;
        // Skips output until the "lobby: " line; callers strip that 7-character prefix with
        // Substring(7) to get the id.
        while (!(line = example.StandardOutput.ReadLine()).StartsWith("lobby: ")) { }
        return line;
    }

    [Fact]
    public void TheMainMenuOpensWithMusic()
    {
        Assert.StartsWith("screens: Menu Screen\n", Play());
        Assert.True(Find<AudioSource>("MainMenuManager").isPlaying);
    }

    [Fact]
    public void HostingALobbyShowsItsTitleIdAndHost()
    {
        string screen = Play("create");
        // Creating a lobby sets the static id to a nonzero value.
        Assert.NotEqual(0UL, BootstrapManager.publicLobbyId);
        Assert.Contains($"Start Game\nTurn Text: \nLobby Title: {me}'s lobby\nLobby ID: {BootstrapManager.publicLobbyId}\nPlayer List: {me}\n", screen);
    }

    [Fact]
    public void JoiningALobbyByIdMakesThePlayerTheSecond()
    {
        string lobbyLine = RunExample("Host", "create", out Process host);
        // Joining an id that no process hosts leaves the player on the menu.
        Assert.Contains("screens: Menu Screen\n", Play("join", "join 1"));
        Program.Act("join " + lobbyLine.Substring(7));
        Assert.Contains($"buttons: Exit\nTurn Text: \nLobby Title: Host's lobby\nLobby ID: {lobbyLine.Substring(7)}\nPlayer List: Host, {me}\n", Program.Look());
        // Loading the game scene and running one frame shows which camera the second player gets:
        // cam2, not cam1.
        SceneManager.LoadScene("gameScene");
        EngineHost.RunFrame();
        Assert.Equal((false, true), (GameObject.Find("cam1") != null, GameObject.Find("cam2") != null));
        host.StandardInput.Close();
    }

    [Fact]
    public void AJoinersNameReachesTheHostsList()
    {
        Play("create");
        RunExample("Guest", "join " + BootstrapManager.publicLobbyId, out Process guest);
        // The test reports the guest's name to the host itself; the list then places it after the
        // host.
        BootstrapNetworkManager.PlayerJoined("Guest");
        Assert.Contains($"Player List: {me}, Guest\n", Program.Look());
        guest.StandardInput.Close();
    }

    [Fact]
    public void StartingTheGameLoadsTheGameScene()
    {
        Assert.StartsWith("screens: \nbuttons: Exit, Start\n", Play("create", "start"));
        Assert.NotNull(Object.FindObjectOfType<Board>());
    }

    [Fact]
    public void TheBoardIsEightRowsOfLinkedTilesEachInItsPlace()
    {
        Play("create", "start", "board");
        Tile[] tiles = Object.FindObjectsOfType<Tile>();
        // Tiles come back row by row: index i is named "Tile {i % 8} {i / 8}", so i = 10 gives
        // "Tile 2 1".
        Assert.Equal(Enumerable.Range(0, 64).Select(i => $"Tile {i % 8} {i / 8}"), tiles.Select(t => t.name));
        Assert.Equal(64, tiles.Select(t => t.transform.position.ToString()).Distinct().Count());
        // Expected reach: 3 tiles from the corner within 1, and 7 and 19 from an inner tile within
        // 1 and 2.
        Assert.Equal(new[] { 3, 7, 19 }, new[] { ("Tile 0 0", 1), ("Tile 3 3", 1), ("Tile 3 3", 2) }.Select(s => Find<Tile>(s.Item1).GetTilesWithin(s.Item2).Count));
        // Tile types of the first two rows, with a space before index 8 splitting row 0 from row
        // 1.
        Assert.Equal("11000001 11000011", string.Concat(tiles.Take(16).Select((t, i) => (i == 8 ? " " : "") + t.GetTileType())));
    }

    [Fact]
    public void ATurnPlacesChoosesAndMovesThePieceWithinItsRoll()
    {
        Play("create", "start", "board", "down 2", "up 2", "click Tile 0 0", "click Tile 1 0");
        GamePiece piece = Find<GamePiece>("Piece 1(Clone)");
        Program.Act("click Piece 1(Clone)");
        // Clicking the placed piece rolls its movement, from 1 to 6.
        Assert.InRange(piece.GetMovement(), 1, 6);
        // Tile 7 7 lies beyond any roll from Tile 0 0, so the piece stays put.
        Program.Act("click Tile 7 7");
        Assert.Equal("Tile 0 0", piece.GetOccupying().name);
        // A move within the roll ends the turn and passes it to Player 2.
        Program.Act("click Tile 1 0");
        Assert.Equal(Find<Tile>("Tile 1 0").transform.position, piece.transform.position);
        Assert.Contains("Turn Text: Player 2's turn\n", Program.Look());
        // On Player 2's turn, clicks leave Player 1's piece where it is.
        Program.Act("click Tile 1 0");
        Program.Act("click Tile 2 0");
        Assert.Equal("Tile 1 0", piece.GetOccupying().name);
    }

    [Fact]
    public void AMiddleDragShowsTheTurnAndTurnsThePlayer()
    {
        Assert.Contains("Turn Text: Player 1's turn\n", Play("create", "start", "down 2", "axis Mouse X 5"));
        // eulerAngles reports y in 0 to 360, so the expected yaw reads 350.
        Assert.Equal(350f, Camera.main.transform.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void TheCameraOrbitsWithinItsBoundsZoomsAndMovesItsFocus()
    {
        Play("create", "start", "down 1", "axis Mouse Y -100", "scroll 45");
        Transform cam = GameObject.Find("cam1").transform, focus = GameObject.Find("FocusPoint").transform;
        // A drag of -100 would pass the pitch bound; the camera stops at 60 degrees.
        Assert.Equal(60f, cam.rotation.eulerAngles.x, 2);
        // Scrolling 45 zooms in until the camera is 1 unit from its focus.
        Assert.Equal(1f, Vector3.Distance(cam.position, focus.position), 2);
        Program.Act("axis Horizontal 1");
        Assert.Equal(0.05f, focus.position.x, 3);
    }

    // the test stands in for the physics engine and for the network that spawns the other player's piece
    [Fact]
    public void AHardCollisionOnItsTurnTakesTheOtherPiecesOrigin()
    {
        Play("create", "start", "board", "click Tile 0 0");
        GamePiece mine = Find<GamePiece>("Piece 1(Clone)"), other = new GameObject("Piece 2").AddComponent<GamePiece>();
        Vector3 origin = other.transform.position = new Vector3(1, 0, 2);
        other.SaveOrigin();
        // Sends a collision with an upward 3 and a forward speed; 4.5 and 3.5 fall on either side
        // of what counts as hard.
        void Collide(float speed) => mine.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 3, speed), gameObject = other.gameObject });
        // Hard and on its turn: mine takes the other's saved origin (1, 0, 2).
        Collide(4.5f);
        other.transform.position = Vector3.zero;
        other.SaveOrigin();
        // Too soft, so the new origin at zero is not taken.
        Collide(3.5f);
        BootstrapNetworkManager.TakeTurn();
        // Hard but after the turn has passed, so nothing is taken and the first origin stands.
        Collide(4.5f);
        Assert.Equal((origin, new Quaternion(180, 0, 0, 0)), (mine.GetOriginPosition(), other.transform.rotation));
    }

    [Fact]
    public void LeavingTheLobbyShowsTheMenuAndLeavesIt()
    {
        Play("create", "start");
        // The id is kept first because leaving resets the static id to 0.
        CSteamID lobby = new CSteamID(BootstrapManager.publicLobbyId);
        Program.Act("exit");
        Assert.StartsWith("screens: Menu Screen\n", Program.Look());
        Assert.Equal((0, 0UL), (SteamMatchmaking.GetNumLobbyMembers(lobby), BootstrapManager.publicLobbyId));
    }
}
