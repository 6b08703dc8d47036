/*
 * Builds in code the two scenes and the prefabs they use. Register maps the scene names "MainMenu"
 * and "Game" to builder methods. Each builder creates its camera first and then its objects,
 * wiring the references between their components by hand. The first camera ever created also
 * registers every prefab in Resources, so whichever scene loads first supplies them to later
 * Resources.Load and PhotonNetwork.InstantiateFor calls. Helper methods make plain objects,
 * objects with a RectTransform, buttons placed on a 1280 x 720 screen, and networked physics
 * bodies.
 */
using Assets.Scripts.CellComponents;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using Assets.Scripts.ScreenManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Builds in code what the Unity editor keeps in the scene and prefab files.
internal static class Scenes
{
    public static void Register()
    {
        // These names must match the strings given to Application.LoadLevel, such as "MainMenu" in
        // Main.
        Engine.AddScene("MainMenu", BuildMainMenu);
        Engine.AddScene("Game", BuildGame);
    }

    private static void RegisterPrefabs()
    {
        Resources.Add("Click", new AudioClip { name = "Click" });

        // Grid's LinePrefab comes from this "Line" prefab, loaded by name in BuildGame.
        var line = Prefab("Line");
        line.AddComponent<LineRenderer>();

        var leaderboardText = Prefab("LeaderboardText");
        leaderboardText.AddComponent<Text>();

        var group = Prefab("CellGroup");
        // PhotonNetwork.InstantiateFor reads the prefab's PhotonView to set its owner and id, so
        // every prefab sent through it needs one. The body prefabs below get theirs from AddBody.
        group.AddComponent<PhotonView>();
        group.AddComponent<CellGroup>();
        group.AddComponent<CellMergeEmbargoManager>();
        group.AddComponent<CellGroupInputController>();
        group.AddComponent<CellGroupGravity>();
        group.AddComponent<CellMerger>();
        group.AddComponent<CellGroupCamera>();

        // The cell has Visuals (holding Body and Fins), Name and Sensor children, and is tagged
        // "Cell".
        var cellObject = Prefab("Cell", "Cell");
        var visuals = Create("Visuals", cellObject);
        var body = Create("Body", visuals);
        var fins = Create("Fins", visuals);
        var name = Create("Name", cellObject);
        var sensorObject = Create("Sensor", cellObject);
        // The cell body has a drag of 5 and a solid collider, so cells push against each other.
        var cellBody = AddBody(cellObject, 5, false);
        var cellView = cellObject.AddComponent<PhotonTransformView>();
        var cell = cellObject.AddComponent<Cell>();
        cellObject.AddComponent<CellMassLeaker>();
        // These assignments stand in for references that would be serialized with the prefab, so
        // every Cell copy starts with them set.
        cell.Rigidbody2D = cellBody;
        cell.CircleCollider2D = cellObject.GetComponent<CircleCollider2D>();
        cell.PhotonTransformView = cellView;
        cell.Visuals = visuals.transform;
        cell.Body = body.AddComponent<SpriteRenderer>();
        cell.Fins = fins.AddComponent<SpriteRenderer>();
        cell.Name = name.AddComponent<Text>();
        sensorObject.AddComponent<CircleCollider2D>().isTrigger = true;
        cell.CellSensor = sensorObject.AddComponent<CellSensor>();
        // The sensor's trigger collider sits on a child, and Parent links it back to the cell that
        // owns it.
        cell.CellSensor.Parent = cell;

        var pelletObject = Prefab("Pellet", "Pellet");
        pelletObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        var pelletBody = AddBody(pelletObject, 0, true);
        // A pellet is a trigger with no drag and is kinematic, so physics never moves it.
        pelletBody.isKinematic = true;
        pelletObject.AddComponent<SpriteRenderer>();
        var pellet = pelletObject.AddComponent<Pellet>();
        pellet.Rigidbody2D = pelletBody;
        pellet.CircleCollider2D = pelletObject.GetComponent<CircleCollider2D>();

        var virusObject = Prefab("Virus", "Virus");
        var virusSensor = Create("Sensor", virusObject);
        var virusBody = AddBody(virusObject, 2, false);
        virusObject.AddComponent<SpriteRenderer>();
        var virusView = virusObject.AddComponent<PhotonTransformView>();
        var virus = virusObject.AddComponent<Virus>();
        virus.Rigidbody2D = virusBody;
        virus.CircleCollider2D = virusObject.GetComponent<CircleCollider2D>();
        virus.PhotonTransformView = virusView;
        virusSensor.AddComponent<CircleCollider2D>().isTrigger = true;
        // The virus body is solid, with a drag of 2, and its trigger sensor child holds a
        // reference back to the virus.
        virusSensor.AddComponent<VirusSensor>().Virus = virus;

        // Sized as a cell of the ejected area, 16.
        var cellPelletObject = Prefab("CellPellet", "CellPellet");
        // For an area of 16, the radius is sqrt(16 / pi), about 2.257, so the scale is a diameter
        // of about 4.51.
        float diameter = Mathf.Sqrt(16 / Mathf.PI) * 2;
        cellPelletObject.transform.localScale = new Vector3(diameter, diameter, 1);
        // The ejected pellet is a trigger that still moves with a drag of 2.
        var cellPelletBody = AddBody(cellPelletObject, 2, true);
        var cellPelletSprite = cellPelletObject.AddComponent<SpriteRenderer>();
        var cellPelletView = cellPelletObject.AddComponent<PhotonTransformView>();
        var cellPellet = cellPelletObject.AddComponent<CellPellet>();
        cellPellet.Rigidbody2D = cellPelletBody;
        cellPellet.CircleCollider2D = cellPelletObject.GetComponent<CircleCollider2D>();
        cellPellet.SpriteRenderer = cellPelletSprite;
        cellPellet.PhotonTransformView = cellPelletView;
    }

    private static void BuildMainMenu()
    {
        // The camera comes first because creating it registers the prefabs that the later objects
        // may need.
        CreateCamera();
        Create("EventSystem").AddComponent<EventSystem>();

        var screen = Create("MainScreenManager");
        var manager = screen.AddComponent<MainScreenManager>();
        manager.NameInputField = Create("NameInputField", screen).AddComponent<InputField>();
        manager.StatusText = Create("StatusText", screen).AddComponent<Text>();
        // Commands find these buttons by their object names, so "click PlayButton" presses this
        // one.
        manager.PlayButton = CreateButton("PlayButton", screen, 640, 260, 240, 80);

        var panel = Create("PopcornPanelAd");
        var ad = panel.AddComponent<PopcornPanelAd>();
        ad.CloseButton = CreateButton("CloseButton", panel, 1000, 600, 80, 80);
        ad.AndroidLinkButton = CreateButton("AndroidLinkButton", panel, 640, 600, 300, 80);

        // This button has no parent and sits at the scene root, and its own PopcornLinkBtn
        // component gets the Button.
        var link = CreateButton("PopcornLinkBtn", null, 1180, 100, 160, 100);
        link.gameObject.AddComponent<PopcornLinkBtn>().Button = link;
    }

    private static void BuildGame()
    {
        // The GridOverlay sits on the main camera and is handed to GameManager at the end.
        var grid = CreateCamera().gameObject.AddComponent<GridOverlay>();
        Create("EventSystem").AddComponent<EventSystem>();

        var arena = Create("Arena").AddComponent<Arena>();
        // Create leaves the object at the origin, so the Area rectangle runs from -50 to 50 on
        // both axes.
        arena.Size = new Vector2(100, 100);

        var gridLines = Create("Grid").AddComponent<Grid>();
        // This load finds "Line" because CreateCamera above has already run RegisterPrefabs.
        gridLines.LinePrefab = Resources.Load<GameObject>("Line").GetComponent<LineRenderer>();
        gridLines.Arena = arena;

        var players = Create("Players");

        var managerObject = Create("GameManager");
        var registry = managerObject.AddComponent<PlayerCellGroupRegistry>();
        registry.PlayerCircleGroupParent = players.transform;
        managerObject.AddComponent<PlayerSpawner>().Arena = arena;
        var gameManager = managerObject.AddComponent<GameManager>();

        var pelletManager = Create("PelletManager").AddComponent<PelletManager>();
        pelletManager.Arena = arena;
        // The game keeps 100 pellets and 5 viruses in the arena.
        pelletManager.PelletCount = 100;

        var virusManager = Create("VirusManager").AddComponent<VirusManager>();
        virusManager.Arena = arena;
        virusManager.VirusCount = 5;

        var gameplay = CreateCanvas("GameplayCanvas");
        // No field here keeps the Split and Eject buttons; commands reach them by name.
        CreateButton("SplitButton", gameplay, 1180, 100, 160, 100);
        CreateButton("EjectButton", gameplay, 1180, 220, 160, 100);
        var back = CreateButton("BackButton", gameplay, 60, 680, 100, 60);
        var leaderboardObject = Create("Leaderboard", gameplay);
        var leaderboard = leaderboardObject.AddComponent<GameLeaderboard>();
        // Names and Scores are RectTransform children of the leaderboard that serve as its two
        // columns.
        leaderboard.Names = CreateCanvas("Names", leaderboardObject).GetComponent<RectTransform>();
        leaderboard.Scores = CreateCanvas("Scores", leaderboardObject).GetComponent<RectTransform>();
        leaderboard.LeaderboardTextPrefab = Resources.Load<GameObject>("LeaderboardText").GetComponent<Text>();
        leaderboard.PlayerCellGroupRegistry = registry;

        var joystickCanvas = CreateCanvas("JoystickCanvas");
        joystickCanvas.AddComponent<JoystickManager>().Joystick = Create("Joystick", joystickCanvas).AddComponent<UltimateJoystick>();

        var respawnCanvas = CreateCanvas("RespawnCanvas");
        var respawn = respawnCanvas.AddComponent<RespawnCanvasManager>();
        respawn.RespawnButton = CreateButton("RespawnButton", respawnCanvas, 520, 200, 200, 80);
        respawn.MenuButton = CreateButton("MenuButton", respawnCanvas, 760, 200, 200, 80);
        // The respawn canvas has its own NameInputField, separate from the one in the main menu.
        respawn.NameInputField = Create("NameInputField", respawnCanvas).AddComponent<InputField>();
        respawn.ScoreText = Create("ScoreText", respawnCanvas).AddComponent<Text>();

        // GameManager is wired last, once every object it refers to exists.
        gameManager.RespawnCanvasManager = respawn;
        gameManager.GameplayCanvas = gameplay.GetComponent<RectTransform>();
        gameManager.JoystickCanvas = joystickCanvas.GetComponent<RectTransform>();
        gameManager.BackButton = back;
        gameManager.Grid = grid;
        gameManager.Arena = arena;
    }

    private static Camera CreateCamera()
    {
        var cameraObject = Create("Main Camera");
        // The MainCamera tag is what Camera.main looks for. At z -10 the camera looks along +z at
        // the 2D plane at z 0.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        var camera = cameraObject.AddComponent<Camera>();
        // The scripts' field initializers read GlobalConstants, which needs the main camera first.
        if (Resources.Load<GameObject>("Cell") == null)
        {
            // Checking for "Cell" registers the prefabs only once, when the first scene builds its
            // camera; a later scene's camera skips this.
            RegisterPrefabs();
        }
        return camera;
    }

    // An asset: out of the scene before it gets children or components.
    private static GameObject Prefab(string name, string tag = null)
    {
        var gameObject = new GameObject(name);
        // The prefab is kept under its own name, which Resources.Load and
        // PhotonNetwork.InstantiateFor look up.
        Resources.Add(name, gameObject);
        if (tag != null)
        {
            gameObject.tag = tag;
        }
        return gameObject;
    }

    private static GameObject Create(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    private static GameObject CreateCanvas(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        // CreateButton reads this RectTransform back right away, so every canvas object has one
        // from the start.
        gameObject.AddComponent<RectTransform>();
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    // A button centred on a point of the 1280 x 720 screen.
    private static Button CreateButton(string name, GameObject parent, float x, float y, float width, float height)
    {
        var rect = CreateCanvas(name, parent).GetComponent<RectTransform>();
        // The point is the button's centre: the respawn buttons at x 520 and 760, each 200 wide,
        // span 420 to 620 and 660 to 860.
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect.gameObject.AddComponent<Button>();
    }

    private static Rigidbody2D AddBody(GameObject gameObject, float drag, bool trigger)
    {
        // Every body also gets a PhotonView, so AddBody prefabs can be instantiated over the
        // network. drag sets the body's linear drag, and trigger decides whether the collider
        // blocks or only senses.
        gameObject.AddComponent<PhotonView>();
        var body = gameObject.AddComponent<Rigidbody2D>();
        body.drag = drag;
        gameObject.AddComponent<CircleCollider2D>().isTrigger = trigger;
        return body;
    }
}
