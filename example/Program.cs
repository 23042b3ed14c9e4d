// The example plays the engine's part, as Unity is not rebuilt: it builds the two scenes on the stand-ins
// in stubs/ as the scene files would, then turns a player's actions, one a line, into clicks, input and frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FishNet.Component.Spawning;
using FishNet.Managing;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game with no engine: Boot builds the main menu and runs its first frame, then each
/// input line goes to Act, and every action ends with one frame.
/// </summary>
public static class Program
{
    /// <summary>
    /// Holds the objects to switch on once the current scene build is done; their Awake waits until
    /// then, when all fields set by reflection are in place.
    /// </summary>
    private static readonly List<GameObject> loading = new List<GameObject>();
    /// <summary>
    /// Maps each action word to its button, so Act and Click can press buttons by name; Button
    /// fills it while the main menu is built.
    /// </summary>
    private static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Kept so that Look can tell which of the two screens is active.
    /// </summary>
    private static GameObject menuScreen, lobbyScreen;
    /// <summary>
    /// Holds the lobby id field that the join action writes into before it presses Join.
    /// </summary>
    private static TMP_InputField lobbyInput;

    public static void Main()
    {
        Boot();
        // Reads until standard input ends, which ReadLine signals with null.
        for (string line; (line = System.Console.ReadLine()) != null;) Act(line);
    }

    public static void Boot()
    {
        // Emptying GameObject.all leaves Find and FindObjectsOfType seeing only objects made after
        // this point.
        EngineHost.Clear();
        SceneManager.Register("mainMenu", BuildMainMenu);
        SceneManager.Register("gameScene", BuildGameScene);
        SceneManager.LoadScene("mainMenu");
        EngineHost.RunFrame();
    }

    public static void Act(string line)
    {
        // A count of 2 keeps any spaces in the argument, so "axis Mouse X 0.5" gives "axis" and
        // "Mouse X 0.5".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        // A failed parse or handler is printed as its type and message, and the frame still runs.
        try
        {
            switch (words[0])
            {
                // The argument is the lobby id. For example, "join 123456789" puts 123456789 in
                // the field before the click.
                case "join": lobbyInput.text = rest; Click("join"); break;
                // These actions take no argument, and Click refuses a button whose screen is
                // hidden.
                case "create": case "start": case "board": case "exit": Click(words[0]); break;
                case "click":
                    // Find matches only active objects, so a hidden object is reported as not on
                    // screen.
                    GameObject clicked = GameObject.Find(rest);
                    if (clicked == null) System.Console.WriteLine($"{rest} is not on screen");
                    else clicked.SendMessage("OnMouseDown");
                    break;
                // Parsing makes the key match what Input reads: "down 01" stores "down 1". The
                // press lasts only for the frame that follows.
                case "down": case "up": Input.state[$"{words[0]} {int.Parse(rest)}"] = 1; break;
                // The split is at the last space so axis names can hold spaces: "Mouse X 0.5" sets
                // "Mouse X" to 0.5. With no space, LastIndexOf gives -1 and the range throws,
                // which the catch prints.
                case "axis": Input.state[rest[..rest.LastIndexOf(' ')]] = float.Parse(rest[(rest.LastIndexOf(' ') + 1)..]); break;
                // This is the axis that Input.mouseScrollDelta reads.
                case "scroll": Input.state["Mouse ScrollWheel"] = float.Parse(rest); break;
                case "look": System.Console.WriteLine(Look()); break;
            }
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine($"{e.GetType().Name}: {e.Message}");
        }
        // Every line, even an unknown word or a failed action, advances one frame, and that frame
        // then clears the input just written.
        EngineHost.RunFrame();
    }

    // a click reaches a button only while it is on screen
    private static void Click(string action)
    {
        // activeInHierarchy is false when the button or any parent is inactive, so a button on a
        // hidden screen is refused.
        if (buttons[action].gameObject.activeInHierarchy) buttons[action].onClick.Invoke();
        else System.Console.WriteLine($"{buttons[action].name} is not on screen");
    }

    public static string Look()
    {
        // Only active objects are listed, since the Find calls skip inactive ones.
        List<string> lines = new List<string>
        {
            "screens: " + string.Join(", ", new[] { menuScreen, lobbyScreen }.Where(s => s.activeInHierarchy).Select(s => s.name)),
            "buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name)),
        };
        // Line breaks become commas so each text stays on one line of the report.
        lines.AddRange(Object.FindObjectsOfType<TextMeshProUGUI>().Select(t => $"{t.name}: {t.text.Trim().Replace("\n", ", ")}"));
        // This prints 0 before any lobby is entered and after leaving one.
        lines.Add($"lobby: {BootstrapManager.publicLobbyId}");
        lines.AddRange(Object.FindObjectsOfType<Camera>().Select(c => $"camera {c.name}: at {c.transform.position}, turned {c.transform.rotation.eulerAngles}"));
        // When GetOccupying gives null, the ?. leaves the tile name empty.
        lines.AddRange(Object.FindObjectsOfType<GamePiece>().Select(p => $"piece {p.name} on {p.GetOccupying()?.name}"));
        return string.Join("\n", lines);
    }

    // objects are made inactive, filled, then activated together as a scene loads; prefabs stay inactive
    private static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        // A new object starts active, so it is switched off at once. Otherwise components added
        // next would wake before their fields are set.
        GameObject made = new GameObject(name) { tag = tag };
        made.SetActive(false);
        // A null parent leaves the object at the root.
        made.transform.SetParent(parent?.transform);
        if (active) loading.Add(made);
        return made;
    }

    /// <summary>
    /// The component is added while its object is inactive, so Awake waits for FinishLoading.
    /// Private fields are reached too. A field name that T does not declare makes GetField give
    /// null, and SetValue then throws.
    /// </summary>
    private static T Add<T>(GameObject target, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = target.AddComponent<T>();
        foreach ((string field, object value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    private static void FinishLoading()
    {
        // Objects switch on in the order they were made, parents before the children made under
        // them; each SetActive wakes that object's components.
        foreach (GameObject made in loading) made.SetActive(true);
        // Clearing the list lets the next scene build start empty.
        loading.Clear();
    }

    /// <summary>
    /// An action built a second time replaces the earlier button in the map.
    /// </summary>
    private static Button Button(string action, string name, GameObject parent = null, bool active = true) =>
        buttons[action] = Add<Button>(Make(name, parent, active));

    private static TextMeshProUGUI Text(string name, GameObject parent = null) => Add<TextMeshProUGUI>(Make(name, parent));

    /// <summary>
    /// The player and the two pieces are inactive prefabs that are only copied, while the network
    /// objects, camera and both screens wake together at the end.
    /// </summary>
    private static void BuildMainMenu()
    {
        GameObject player = Make("Player", active: false);
        Add<CharacterController>(player);
        // The turn text and Exit button are active root objects, while the board Start button is
        // made inactive.
        Add<PlayerController>(player, ("turn_text", Text("Turn Text")),
            ("exit_button", Button("exit", "Exit")), ("start_button", Button("board", "Start", active: false)));
        GameObject[] pieces = new GameObject[2];
        // This makes "Piece 1" with playerTeam 1 and "Piece 2" with playerTeam 2.
        for (int i = 0; i < 2; i++) Add<GamePiece>(pieces[i] = Make($"Piece {i + 1}", active: false), ("playerTeam", i + 1));

        GameObject network = Make("NetworkManager");
        // The spawner sits beside the NetworkManager, and ClientManager.StartConnection finds it
        // with FindObjectOfType.
        Add<PlayerSpawner>(network, ("_playerPrefab", player));
        Add<BootstrapManager>(Make("BootstrapManager"), ("_networkManager", Add<NetworkManager>(network)));
        Add<BootstrapNetworkManager>(Make("BootstrapNetworkManager"));
        // The MainMenuCamera tag is what Camera.main looks up.
        Add<Camera>(Make("Main Camera", tag: "MainCamera"));

        menuScreen = Make("Menu Screen");
        lobbyScreen = Make("Lobby Screen");
        GameObject managerObject = Make("MainMenuManager");
        Add<AudioSource>(managerObject);
        MainMenuManager menu = Add<MainMenuManager>(managerObject, ("player1_piece", pieces[0]), ("player2_piece", pieces[1]),
            ("menuScreen", menuScreen), ("lobbyScreen", lobbyScreen), ("lobbyInput", lobbyInput = Add<TMP_InputField>(Make("Lobby Input", menuScreen))),
            ("lobbyTitle", Text("Lobby Title", lobbyScreen)), ("lobbyIDText", Text("Lobby ID", lobbyScreen)),
            ("playerListText", Text("Player List", lobbyScreen)), ("startGameButton", Button("start", "Start Game", lobbyScreen)));
        // These listeners are added after MainMenuManager exists, since they call its methods.
        Button("create", "Create Lobby", menuScreen).onClick.AddListener(menu.CreateLobby);
        Button("join", "Join", menuScreen).onClick.AddListener(menu.JoinLobby);
        // The Start Game button was made inside the Add call above, so it is reached through the
        // map.
        buttons["start"].onClick.AddListener(menu.StartGame);
        FinishLoading();
    }

    private static void BuildGameScene()
    {
        GameObject tile = Make("Tile", active: false);
        Add<Tile>(tile);
        Add<Board>(Make("Board"), ("_tilePrefab", tile), ("_scaleFactor", 1), ("input", new Vector3(-3.75f, 0, -3f)), ("Roatation", 30f));
        Add<GameManager>(Make("GameManager"));
        // This object has no components; only its tag and position mark it.
        Make("FocusPoint", tag: "FocusPoint");
        // The cameras are kept out of loading, so they stay off, and are skipped by Look and
        // RunFrame, until something activates them.
        GameObject[] cams = { Make("cam1", active: false), Make("cam2", active: false) };
        foreach (GameObject cam in cams)
        {
            Add<Camera>(cam);
            Add<OrbitCamera>(cam);
        }
        Add<CameraSwitch>(Make("CameraSwitch"), ("cam1", cams[0]), ("cam2", cams[1]));
        FinishLoading();
    }
}
