/*
 * Builds the whole game scene in code and returns a Scene that holds the objects tests and
 * commands use. Build makes the managers, shirt textures and themes first. It then makes two level
 * prefabs under an inactive holder, five racers and a parked simulation runner, the camera, the
 * store preview, the lobby and the UI canvas. It adds the GameManager last, with its fields
 * pointing at all of these. BuildLevel lays one lap along x from a table of sections, where each
 * section lays its own ground and returns its length. Small helpers make named blank objects,
 * trigger and ground boxes, UI elements, and one-pixel textures and sprites.
 */
using System;
using System.Collections.Generic;
using GameUI;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the tests and the commands reach in the built scene.
/// </summary>
public class Scene
{
    public GameManager GameManager;
    public UiManagerNew Ui;
    /// <summary>
    /// Always the same object as Players[0]; Build sets it right after the racer loop.
    /// </summary>
    public Controller Player;
    /// <summary>
    /// Holds the four AI racers, which are Players[1] to Players[4] in the same order. The parked
    /// simulation runner is in neither list.
    /// </summary>
    public List<Controller> Ais = new List<Controller>();
    /// <summary>GameManager.players: the player first, then the AI runners.</summary>
    public List<Controller> Players = new List<Controller>();
    public StoreManager Store;
    public StoreModelScript StoreModel;
    public ThemeManager Theme;
    public RankingManager Ranking;
    /// <summary>
    /// The main camera sits 20 back along z, tagged MainCamera, and follows the player through
    /// CameraFollower.
    /// </summary>
    public Camera Camera;
    public Light Light;
    /// <summary>
    /// Lies at y -50, off the track. UiManagerNew also gets it as searchPlatform.
    /// </summary>
    public GameObject LobbyPlatform;
    /// <summary>
    /// Starts inactive. Its Rate button calls Ui.GoToStorePage and its Later button hides it again.
    /// </summary>
    public GameObject RateUsPanel;
    /// <summary>Shirt textures: the three store shirts first, then the AI runners' own.</summary>
    public List<Texture> Shirts = new List<Texture>();
}

/// <summary>
/// Builds the main scene in code, as the scene file would: every field is set between
/// EngineLoop.BeginScene and EndScene, so nothing wakes before its fields are filled. Art is
/// blank placeholders with names.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Every ground box goes on this layer. Each runner's groundLayerMask is 1 &lt;&lt; 8 = 256, so
    /// only these boxes count as ground for a runner.
    /// </summary>
    private const int GroundLayer = 8;
    /// <summary>
    /// Every runner, including the simulation runner, is put on this layer.
    /// </summary>
    private const int RunnerLayer = 9;
    /// <summary>
    /// The index into this array is the CharacterBase id. Every runner, lobby slot and store
    /// preview gets three models in this order, and the store's character items are named from it.
    /// </summary>
    private static readonly string[] CharacterNames = { "Runner", "Ninja", "Robot" };

    public static Scene Build()
    {
        EngineLoop.BeginScene();
        var s = new Scene();

        // Managers first: the UI's OnEnable (StoreManager) already asks AdManager.
        Obj("BasicCoroutineHandler").AddComponent<BasicCoroutineHandler>();
        Obj("AdManager").AddComponent<AdManager>();
        Obj("AnalyticsManager").AddComponent<AnalyticsManager>();
        Obj("CoinManager").AddComponent<CoinManager>();
        Obj("TimerUmit").AddComponent<TimerUmit>();
        // Shadows start off. The same Light is later handed to GameManager as lightSource.
        s.Light = Obj("Directional Light").AddComponent<Light>();
        s.Light.shadows = LightShadows.None;

        // Seven shirts. Index 0 to 2 become the store's T-shirt items (White, Red, Blue), and 3 to
        // 6 go to AI1 to AI4.
        string[] shirtNames = { "White", "Red", "Blue", "Green", "Yellow", "Orange", "Purple" };
        Color[] shirtColors =
        {
            Color.white, new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f),
            new Color(0.95f, 0.85f, 0.2f), new Color(1f, 0.55f, 0.1f), new Color(0.6f, 0.3f, 0.8f)
        };
        var pairs = new List<MatColorPair>();
        // Shirts[i] and pairs[i] line up by index, so pair i holds the texture and colour of the
        // same shirt. The loop needs shirtNames and shirtColors to have the same length.
        for (var i = 0; i < shirtNames.Length; i++)
        {
            s.Shirts.Add(Tex("Shirt_" + shirtNames[i]));
            pairs.Add(new MatColorPair { texture = s.Shirts[i], color = shirtColors[i] });
        }
        // AiSkinManager receives all seven texture and colour pairs and a characterCount of 3, the
        // number of character models each runner carries.
        var aiSkin = Obj("AiSkinManager").AddComponent<AiSkinManager>();
        aiSkin.materialColorPair = ScriptableObject.CreateInstance<MaterialColorPair>();
        aiSkin.materialColorPair.colors = pairs;
        SerializedFields.Set(aiSkin, "characterCount", CharacterNames.Length);

        // The theme is built before the levels because every level's ground boxes use
        // theme.groundMaterial.
        s.Theme = BuildTheme();

        // Prefabs wait under an inactive holder; Instantiate copies them into the scene active.
        var prefabs = Obj("Prefabs");
        prefabs.SetActive(false);
        // A single rope link is a 1 by 0.5 by 1 trigger box with a Rigidbody of mass 20 and drag 2
        // and a CharacterJoint. Its Rigidbody is handed to every Rope section as ropePrefab.
        var ropePart = Obj("RopePart", prefabs.transform, Vector3.zero);
        ropePart.transform.localScale = new Vector3(1, 0.5f, 1);
        var ropeBody = ropePart.AddComponent<Rigidbody>();
        ropeBody.mass = 20;
        ropeBody.drag = 2;
        ropePart.AddComponent<BoxCollider>().isTrigger = true;
        ropePart.AddComponent<CharacterJoint>();
        // Level1 uses the standard section order with no gaps. Level2 uses the alternate order
        // with 3 units of plain ground after each section.
        var levelPrefabs = new List<Level>
        {
            BuildLevel("Level1", prefabs.transform, ropeBody, s.Theme.groundMaterial, false),
            BuildLevel("Level2", prefabs.transform, ropeBody, s.Theme.groundMaterial, true)
        };

        // Racers: the player and four AI runners at the start line, and the simulation runner parked away.
        for (var i = 0; i < 5; i++)
        {
            // Worked through: i 0 is "Player" with Shirts[0] (White). i 1 to 4 are "AI1" to "AI4"
            // with Shirts[3] to Shirts[6] (Green, Yellow, Orange, Purple). The ids run 0 to 4, and
            // only ids above 0 get AIPlayerNew.
            var runner = Runner(i == 0 ? "Player" : "AI" + i, i, i > 0, Vector3.zero, s.Shirts[i == 0 ? 0 : i + 2]);
            s.Players.Add(runner);
            if (i > 0)
            {
                s.Ais.Add(runner);
            }
        }
        s.Player = s.Players[0];
        // The simulation runner gets id 5 and is parked at y -100, far below the track, whose
        // ground boxes reach down only to y -1. It is kept out of Players, so only
        // PhysicsSimulation holds it.
        var simulationPlayer = Runner("SimulationPlayer", 5, false, new Vector3(0, -100, 0), s.Shirts[0]);
        SerializedFields.Set(Obj("PhysicsSimulation").AddComponent<PhysicsSimulation>(), "simulationPlayer", simulationPlayer);

        // The camera's z of -20 matches the CameraFollower's zDistance of 20 and the settings
        // slider's starting value.
        var cameraGo = Obj("Main Camera", null, new Vector3(0, 2, -20));
        cameraGo.tag = "MainCamera";
        s.Camera = cameraGo.AddComponent<Camera>();
        SerializedFields.Set(cameraGo.AddComponent<CameraFollower>(), ("target", s.Player), ("offset", new Vector3(0, 2, 0)), ("zDistance", 20f));

        // The store's preview model, seen by the store camera.
        var modelMaterial = new Material { name = "StoreModelMaterial" };
        s.StoreModel = Obj("StoreModel", null, new Vector3(100, -50, 0)).AddComponent<StoreModelScript>();
        s.StoreModel.material = modelMaterial;
        s.StoreModel.characters = new List<CharacterBase>();
        for (var i = 0; i < CharacterNames.Length; i++)
        {
            s.StoreModel.characters.Add(Character(s.StoreModel.transform, i, modelMaterial));
        }

        // The lobby reads each runner's material, so it must be built after the racers. Its slots
        // go to the search screen.
        var searchSlots = BuildLobby(s);
        BuildUi(s, searchSlots);

        // Sits at (200, -50, 0), clear of everything else, with a single Animator on a child named
        // Model.
        var animTest = Obj("AnimTest", null, new Vector3(200, -50, 0)).AddComponent<AnimTest>();
        Obj("Model", animTest.transform, Vector3.zero).AddComponent<Animator>();
        animTest.testTime = 0.5f;

        // GameManager last: every other object is awake before it.
        s.GameManager = Obj("GameManager").AddComponent<GameManager>();
        // players is the same list object as s.Players. activePlayerCount 5 equals the number of
        // racers in it. levelPrefabs are the two inactive level objects made above.
        SerializedFields.Set(s.GameManager,
            ("levelPrefabs", levelPrefabs),
            ("levelPlayerInfos", new List<LevelPlayerInfo> { new LevelPlayerInfo(0, 4, 3), new LevelPlayerInfo(1, 4, 3) }),
            ("seasonWinCounts", new List<int> { 3, 4, 5 }),
            ("players", s.Players),
            ("developmentMode", false),
            ("rateUsGameInterval", 3),
            ("lightSource", s.Light),
            ("gameMode", GameManager.GameMode.fixedLap),
            ("defaultGameMode", GameManager.GameMode.fixedLap),
            ("activePlayerCount", 5),
            ("lapCount", 3),
            ("showMapPopup", false));

        // Closes the scene that BeginScene opened; nothing after this point adds objects.
        EngineLoop.EndScene();
        return s;
    }

    private static ThemeManager BuildTheme()
    {
        // Makes two old-style themes with tiled textures and two new-style themes with plain
        // colours, each with its own background colours. Each style gets its own set of materials.
        var theme = Obj("ThemeManager").AddComponent<ThemeManager>();
        theme.themes = new List<LevelTheme>
        {
            new LevelTheme { sideTexture = Tex("Side_Grass"), groundTexture = Tex("Ground_Grass"), bgTexture = Tex("Bg_Clouds"),
                onlyOneColor = new Color(0.5f, 0.8f, 1f), gradientTopColor = new Color(0.3f, 0.6f, 1f), gradientBottomColor = new Color(0.8f, 0.9f, 1f) },
            new LevelTheme { sideTexture = Tex("Side_Sand"), groundTexture = Tex("Ground_Sand"), bgTexture = Tex("Bg_Dunes"),
                onlyOneColor = new Color(1f, 0.8f, 0.5f), gradientTopColor = new Color(1f, 0.6f, 0.3f), gradientBottomColor = new Color(1f, 0.9f, 0.7f) }
        };
        theme.newThemes = new List<LevelNewTheme>
        {
            new LevelNewTheme { groundColor = new Color(0.3f, 0.7f, 0.3f), sideLineColor = new Color(0.2f, 0.5f, 0.2f), capsuleColor = new Color(0.9f, 0.9f, 0.9f),
                bgTexture = Tex("NewBg_Hills"), onlyOneColor = new Color(0.6f, 0.85f, 1f), gradientTopColor = new Color(0.4f, 0.7f, 1f), gradientBottomColor = new Color(0.9f, 0.95f, 1f) },
            new LevelNewTheme { groundColor = new Color(0.6f, 0.4f, 0.8f), sideLineColor = new Color(0.4f, 0.2f, 0.6f), capsuleColor = new Color(1f, 0.8f, 0.3f),
                bgTexture = Tex("NewBg_Night"), onlyOneColor = new Color(0.2f, 0.2f, 0.4f), gradientTopColor = new Color(0.1f, 0.1f, 0.3f), gradientBottomColor = new Color(0.4f, 0.3f, 0.6f) }
        };
        theme.sideMaterial = Mat("SideMaterial");
        theme.groundMaterial = Mat("GroundMaterial");
        theme.bgMaterialTileTexture = Mat("BgTileMaterial");
        theme.bgMaterialOneColor = Mat("BgOneColorMaterial");
        theme.bgMaterialGradient = Mat("BgGradientMaterial");
        theme.newGroundMaterial = Mat("NewGroundMaterial");
        theme.newSideLineMaterial = Mat("NewSideLineMaterial");
        theme.newCapsuleMaterial = Mat("NewCapsuleMaterial");
        theme.newBgMaterialTileTexture = Mat("NewBgTileMaterial");
        theme.newBgMaterialOneColor = Mat("NewBgOneColorMaterial");
        theme.newBgMaterialGradient = Mat("NewBgGradientMaterial");
        // The three background planes have no parent and sit at z 50, behind the track in the z 0
        // plane. They use the old-style background materials.
        theme.bgPlaneTileTexture = Plane("BgTile", theme.bgMaterialTileTexture);
        theme.bgPlaneOneColor = Plane("BgOneColor", theme.bgMaterialOneColor);
        theme.bgPlaneGradinet = Plane("BgGradient", theme.bgMaterialGradient);
        // Each colour gets one sprite per ArrowDirection value, named like ArrowGreen_Right.
        theme.greenArrows = ArrowSprites("Green");
        theme.blueArrows = ArrowSprites("Blue");
        theme.redArrows = ArrowSprites("Red");
        return theme;
    }

    // ---------------------------------------------------------------- racers

    private static Controller Runner(string name, int id, bool ai, Vector3 position, Texture shirt)
    {
        // Builds a racer with no parent at a world position, with all movement components. Only AI
        // racers also get AIPlayerNew.
        var go = Obj(name, null, position);
        go.layer = RunnerLayer;
        var body = go.AddComponent<Rigidbody>();
        body.mass = 1;
        // The Rigidbody applies no gravity of its own. Freezing z keeps the runner in the z 0
        // plane the track is laid in.
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezePositionZ;
        var capsule = go.AddComponent<CapsuleCollider>();
        // A capsule centred 1 up with height 2 spans y 0 to 2 above the object's origin. The
        // origin is therefore at the feet, and a runner at y 0 stands on a ground top at 0.
        capsule.center = new Vector3(0, 1, 0);
        capsule.height = 2;
        capsule.radius = 0.5f;
        var controller = go.AddComponent<Controller>();
        go.AddComponent<StateManager>();
        go.AddComponent<JumpManager>();
        go.AddComponent<CollisionManager>();
        go.AddComponent<ZiplineControl>();
        go.AddComponent<PoleControl>();
        go.AddComponent<LadderControl>();
        go.AddComponent<RopeControl>();
        go.AddComponent<SwingControl>();
        if (ai)
        {
            go.AddComponent<AIPlayerNew>();
        }

        // Each runner gets its own material carrying its shirt texture. All three of its models
        // share it, and BuildLobby reads it back through playerMaterial.
        var material = new Material { name = name + "Material", mainTexture = shirt };
        var characters = new List<CharacterBase>();
        for (var i = 0; i < CharacterNames.Length; i++)
        {
            characters.Add(Character(go.transform, i, material));
        }
        // DieFx starts inactive, 1 above the feet. Its ParticleSystem is added when the
        // controller's fields are set.
        var dieFx = Obj("DieFx", go.transform, new Vector3(0, 1, 0));
        dieFx.SetActive(false);
        // The name label floats 3 above the feet and shows the runner's object name.
        var nameField = Obj("Name", go.transform, new Vector3(0, 3, 0)).AddComponent<TextMeshPro>();
        nameField.text = name;

        controller.playerID = id;
        controller.groundLayerMask = 1 << GroundLayer;
        // Every runner, including the simulation runner, gets the same tuning values; only the
        // name, material, models and effects differ.
        SerializedFields.Set(controller,
            ("characters", characters), ("playerMaterial", material), ("dieFx", dieFx.AddComponent<ParticleSystem>()),
            ("nameField", nameField), ("playerName", name),
            ("moveSpeed", 9.5f), ("gravity", 30f), ("climbGravity", 5f), ("jumpPower", 12f),
            ("doubleJumpPower", 0.8f), ("fallmultiplier", 1f), ("zOffset", 0f));
        return controller;
    }

    /// <summary>A character model: animator, skinned mesh, effects, crown, skull and a rank label.</summary>
    private static CharacterBase Character(Transform parent, int id, Material material)
    {
        // id indexes CharacterNames, so it must be 0 to 2. The mesh uses sharedMaterial, so a
        // change to that material shows on every model that uses it.
        var go = Obj(CharacterNames[id], parent, Vector3.zero);
        go.AddComponent<Animator>();
        var character = go.AddComponent<CharacterBase>();
        character.id = id;
        Obj("Mesh", go.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = material;
        // The rank label's holder sits at 2.6, the same height as the crown and skull, above a
        // 2-tall runner.
        var rankHolder = Obj("RankHolder", go.transform, new Vector3(0, 2.6f, 0));
        var rank = Obj("Rank", rankHolder.transform, Vector3.zero).AddComponent<TextMeshPro>();
        // The rank label starts hidden, and so do StepFx and SlideFx through Hidden. Crown and
        // Skull start active.
        rank.gameObject.SetActive(false);
        SerializedFields.Set(character,
            ("stepFx", Hidden(Obj("StepFx", go.transform, Vector3.zero))),
            ("slideFx", Hidden(Obj("SlideFx", go.transform, Vector3.zero))),
            ("crown", Obj("Crown", go.transform, new Vector3(0, 2.6f, 0))),
            ("skull", Obj("Skull", go.transform, new Vector3(0, 2.6f, 0))),
            ("rankField", rank));
        return character;
    }

    /// <summary>The lobby platform, off the track, with one slot per runner.</summary>
    private static List<SearchingPlayer> BuildLobby(Scene s)
    {
        // Makes one slot per entry in Players, spaced 2.5 apart along z under the platform at y
        // -50. Five racers give z 0, 2.5, 5, 7.5 and 10.
        s.LobbyPlatform = Obj("LobbyPlatform", null, new Vector3(0, -50, 0));
        var slots = new List<SearchingPlayer>();
        for (var i = 0; i < s.Players.Count; i++)
        {
            var slot = Obj("LobbySlot" + (i + 1), s.LobbyPlatform.transform, new Vector3(0, 0, i * 2.5f)).AddComponent<SearchingPlayer>();
            slot.playerName = Obj("Name", slot.transform, new Vector3(0, 3, 0)).AddComponent<TextMeshPro>();
            slot.playerMotor = s.Players[i];
            // Reads back the runner's material so the slot's models wear the same shirt. The cast
            // needs Runner to have set playerMaterial already.
            var material = (Material)SerializedFields.Get(s.Players[i], "playerMaterial");
            for (var j = 0; j < CharacterNames.Length; j++)
            {
                slot.characters.Add(Character(slot.transform, j, material));
            }
            slot.playerNameColor = new Color(1f, 0.85f, 0.2f);
            slot.opponentNameColor = Color.white;
            slots.Add(slot);
        }
        return slots;
    }

    // ---------------------------------------------------------------- UI

    private static void BuildUi(Scene s, List<SearchingPlayer> searchSlots)
    {
        // Every screen below is a child of this one canvas. UiManagerNew is added to the same
        // object at the end.
        var canvasGo = Obj("Canvas");
        canvasGo.AddComponent<Canvas>();
        var canvas = canvasGo.transform;

        // Main menu, with the store inside it.
        var menu = Panel<MainMenuUi>("MainMenu", canvas);
        // Panel adds a CanvasGroup before the screen component, so every screen made through it
        // has one.
        menu.progressBarScript = ProgressBar("SeasonProgressBar", menu.transform);
        menu.goldText = Label("MenuGoldText", menu.transform, "0");
        menu.bonusLevelTitle = Label("BonusLevelTitle", menu.transform, "Bonus Level").gameObject;
        // mainPanel holds the nickname field and the Play, Store and Settings buttons. The popup
        // and the store are siblings of it.
        menu.mainPanel = Ui("MainPanel", menu.transform);
        var main = menu.mainPanel.transform;
        menu.nicknameInputField = Ui<TMP_InputField>("NicknameInput", main);
        menu.playButton = Btn("PlayButton", main, "Play");
        menu.openStoreButton = Btn("StoreButton", main, "Store");
        // This button gets its listener only after the settings panel exists.
        var settingsButton = Btn("SettingsButton", main, "Settings");
        // The map popup's Close button hides it, and it starts inactive.
        var popup = menu.popupPanel = Ui("MapPopup", menu.transform);
        Label("MapPopupText", popup.transform, "Season completed!");
        Btn("MapPopupCloseButton", popup.transform, "Close").onClick.AddListener(() => popup.SetActive(false));
        popup.SetActive(false);
        menu.storePanel = Ui("StorePanel", menu.transform);
        menu.closeStoreButton = Btn("CloseStoreButton", menu.storePanel.transform, "Close");
        s.Store = BuildStore(menu.storePanel, s);

        // The search screen's player list is the lobby slots, one per racer in Players order.
        var search = Panel<SearchUi>("Search", canvas);
        search.titleImage = Ui<Image>("TitleImage", search.transform);
        search.classicModeTitle = Spr("Title_Classic");
        search.battleRoyaleTitle = Spr("Title_BattleRoyale");
        search.tipText = Label("TipText", search.transform, "");
        search.loadingBar = Ui<Image>("LoadingBar", search.transform);
        Size(search.loadingBar, 500, 30);
        search.players = searchSlots;

        var play = Panel<GamePlayUi>("GamePlay", canvas);
        play.lapGo = Ui("LapPanel", play.transform);
        play.lapText = Label("LapText", play.lapGo.transform, "");
        play.eliminateGo = Ui("EliminatePanel", play.transform);
        play.eliminateText = Label("EliminateText", play.eliminateGo.transform, "");
        play.goldPanel = Ui("GameGoldPanel", play.transform);
        play.goldText = Label("GameGoldText", play.goldPanel.transform, "0");
        // One label per letter of FINAL goes into letters, in that order, each starting at scale
        // zero.
        var finalLap = play.finalLapTextAnim = Ui<FinalLapTextAnim>("FinalLapText", play.transform);
        finalLap.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        finalLap.letters = new List<Transform>();
        foreach (var letter in "FINAL")
        {
            var t = Label(letter.ToString(), finalLap.transform, letter.ToString()).transform;
            t.localScale = Vector3.zero; // shown only while the final-lap animation scales them up
            finalLap.letters.Add(t);
        }
        // Five ranking rows, one per racer. Each has a background Image and three named icons.
        s.Ranking = Ui<RankingManager>("Ranking", play.transform);
        s.Ranking.rankItems = new List<RankItem>();
        for (var i = 0; i < 5; i++)
        {
            var row = Ui<RankItem>("RankRow" + (i + 1), s.Ranking.transform);
            row.gameObject.AddComponent<Image>();
            row.playerName = Label("Name", row.transform, "");
            row.lastPlayerImage = Icon("LastPlayer", row.transform);
            row.eliminatedRed = Icon("EliminatedRed", row.transform);
            row.outlineGo = Icon("Outline", row.transform);
            s.Ranking.rankItems.Add(row);
        }

        var finish = Panel<FinishUi>("Finish", canvas);
        finish.progressBarScript = ProgressBar("FinishProgressBar", finish.transform);
        // The leaderboard stacks its rows vertically with 10 padding at the top and 5 between
        // rows.
        var board = Ui<VerticalLayoutGroup>("Leaderboard", finish.transform);
        board.padding = new RectOffset(0, 0, 10, 0);
        board.spacing = 5;
        finish.leaderBoardPanel = new LeaderboardPanel { leaderBoard = board.GetComponent<RectTransform>(), leaderBoardLayout = board };
        for (var i = 0; i < 5; i++)
        {
            // Five rows, each 500 by 60, matching the five racers.
            var row = Ui<LeaderboardItem>("LeaderboardRow" + (i + 1), board.transform);
            row.gameObject.AddComponent<Image>();
            Size(row, 500, 60);
            row.rankText = Label("RankText", row.transform, "");
            row.playerNameText = Label("NameText", row.transform, "");
            row.crownImage = Ui<Image>("Crown", row.transform);
            row.crownImage.sprite = Spr("Crown");
            row.firstPlayerBgColor = new Color(1f, 0.8f, 0.2f);
            row.defaultBgColor = Color.white;
            row.firstPlayerNameColor = Color.black;
            row.defaultNameColor = new Color(0.3f, 0.3f, 0.3f);
            finish.leaderBoardPanel.leaderBoardItems.Add(row);
        }
        finish.returnToMainMenuButton = Btn("MainMenuButton", finish.transform, "Main Menu");
        finish.tryAgainWithoutVideoButton = Btn("TryAgainButton", finish.transform, "Try Again");
        finish.tryAgainVideoButton = Btn("TryAgainVideoButton", finish.transform, "Try Again (Video)");
        finish.seasonCompletedButton = Btn("SeasonCompletedButton", finish.transform, "Season Completed");
        finish.nextMatchButton = Btn("NextMatchButton", finish.transform, "Next Match");
        finish.triangle = Ui<Image>("Triangle", finish.transform).rectTransform;

        // The bonus loading screen is a Panel with a CanvasGroup but starts inactive. The bonus
        // finish screen is a plain UI object with no CanvasGroup, hidden with SetActive.
        var bonusLoading = Panel<BonusLoadingUi>("BonusLoading", canvas);
        Label("BonusLoadingText", bonusLoading.transform, "Bonus Level");
        bonusLoading.gameObject.SetActive(false);
        var bonusFinish = Ui<BonusFinishUi>("BonusFinish", canvas);
        SerializedFields.Set(bonusFinish,
            ("coinText", Label("BonusCoinText", bonusFinish.transform, "0")),
            ("menuButton", Btn("BonusMenuButton", bonusFinish.transform, "Main Menu")));
        bonusFinish.gameObject.SetActive(false);

        var rateUs = s.RateUsPanel = Ui("RateUsPanel", canvas);
        Label("RateUsText", rateUs.transform, "Enjoying the game? Rate us!");
        // s.Ui is still null when this listener is added. The lambda reads it at click time, after
        // UiManagerNew has been assigned at the end of BuildUi.
        Btn("RateUsButton", rateUs.transform, "Rate").onClick.AddListener(() => s.Ui.GoToStorePage());
        Btn("RateUsCloseButton", rateUs.transform, "Later").onClick.AddListener(() => rateUs.SetActive(false));
        rateUs.SetActive(false);

        // The debug settings panel starts closed, so its OnEnable refreshes the AI level label on opening.
        var panel = Ui("SettingsPanel", canvas);
        // SettingsManager sits on the panel itself. Every toggle, the slider and the buttons below
        // call into it.
        var settings = panel.AddComponent<SettingsManager>();
        var p = panel.transform;
        settings.aiLevelText = Label("AiLevelText", p, "");
        // The starting text matches the slider's starting value of 20.
        settings.distanceText = Label("DistanceText", p, "Camera distance: 20");
        // Tog sets isOn before adding the listener, so building the toggles never calls the
        // settings methods.
        Tog("CustomMapToggle", p, false, settings.ChangeCustomMapStatus);
        Tog("CustomThemeToggle", p, false, settings.ChangeCustomThemeStatus);
        Tog("CustomBGToggle", p, false, settings.ChangeCustomBGStatus);
        Tog("PropsToggle", p, false, settings.ChangeUsePropsStatus);
        Tog("EliminatePlayerToggle", p, false, settings.ChangeEliminatePlayerStatus);
        Tog("ShadowToggle", p, false, settings.ChangeShadowStatus);
        Tog("GameModeToggle", p, false, settings.ChangeGameMode);
        // This toggle starts on exactly when FirebaseController.NewTheme is false.
        Tog("OldThemeToggle", p, !FirebaseController.NewTheme, settings.ChangeOldTheme);
        Tog("IndicatorToggle", p, false, settings.ChangeIndicatorStatus);
        Tog("OnePlayerToggle", p, false, settings.OnePlayerToggle);
        // The range is 10 to 40. The value is set before the listener is added, so
        // ChangeCameraDistance is not called during the build.
        var slider = Ui<Slider>("CameraSlider", p);
        slider.minValue = 10;
        slider.maxValue = 40;
        slider.value = 20;
        slider.onValueChanged.AddListener(settings.ChangeCameraDistance);
        Btn("ChangeThemeButton", p, "Change Theme").onClick.AddListener(settings.ChangeTheme);
        Btn("ChangeBGButton", p, "Change Background").onClick.AddListener(settings.ChangeBG);
        Btn("SettingsCloseButton", p, "Close").onClick.AddListener(() => panel.SetActive(false));
        // Opening the panel with SetActive(true) is what triggers its OnEnable refresh.
        settingsButton.onClick.AddListener(() => panel.SetActive(true));
        panel.SetActive(false);

        // Added last, so its Start (which shows the menu and may hide the stage bar for a bonus)
        // runs after the panels' own Start.
        var ui = s.Ui = canvasGo.AddComponent<UiManagerNew>();
        ui.searchPlatform = s.LobbyPlatform;
        ui.mainMenuUi = menu;
        ui.searchUi = search;
        ui.gamePlayUi = play;
        ui.finishUi = finish;
        ui.bonusLoadingUi = bonusLoading;
        ui.bonusFinishUi = bonusFinish;
        ui.rateusPanel = rateUs;
    }

    private static StoreManager BuildStore(GameObject storePanel, Scene s)
    {
        // The store object stays active at load so StoreManager wakes; MainMenuUi.Start closes it.
        var store = storePanel.AddComponent<StoreManager>();
        // The store shows its items on the shared preview model built in Build.
        store.storeModel = s.StoreModel;
        store.selectedTabColor = Color.white;
        store.unselectedTabColor = new Color(0.7f, 0.7f, 0.7f);
        store.selectedTabSize = new Vector2(300, 120);
        store.unselectedTabSize = new Vector2(280, 100);
        store.typeDatas = new List<ItemTypeData>();
        // Row t holds the items of StoreItemType t. Only items whose type is StoreItemType.Tshirt
        // get a shirt texture, so the T-shirt row must sit at that enum value.
        string[][] items =
        {
            new[] { "Tshirt_White", "Tshirt_Red", "Tshirt_Blue" },
            new[] { "Dance_Wave", "Dance_Spin", "Dance_Robot" },
            new[] { "Character_" + CharacterNames[0], "Character_" + CharacterNames[1], "Character_" + CharacterNames[2] }
        };
        // Prices depend only on position. The first item of every type costs 0 and is the default,
        // the second costs 50 and the third 150.
        int[] prices = { 0, 50, 150 };
        Sprite selected = Spr("ItemSelected"), unselected = Spr("ItemUnselected");
        for (var t = 0; t < items.Length; t++)
        {
            var type = (StoreItemType)t;
            // Each type gets a tab named from the enum value, such as TshirtTab, with an Image and
            // a label, plus an item container with a Content child that holds the items.
            var tab = Ui<EventTrigger>(type + "Tab", storePanel.transform);
            tab.gameObject.AddComponent<Image>();
            Label("Label", tab.transform, type.ToString());
            var container = Ui(type + "Items", storePanel.transform);
            var content = Ui("Content", container.transform).transform;
            for (var i = 0; i < items[t].Length; i++)
            {
                // Worked through: items[0][1], "Tshirt_Red", gets itemId 1, price 50, defaultItem
                // false, price text "50" and texture Shirts[1], which is Red.
                var item = Ui<StoreItemScript>(items[t][i], content);
                item.itemId = i;
                item.itemType = type;
                item.price = prices[i];
                item.defaultItem = i == 0;
                item.background = item.gameObject.AddComponent<Image>();
                item.itemTexture = Ui<Image>("Icon", item.transform);
                item.itemTexture.sprite = Spr(items[t][i]);
                item.selectedItemSprite = selected;
                item.unselectedItemSprite = unselected;
                item.useText = Label("UseText", item.transform, "Use");
                item.pricePanel = Ui("PricePanel", item.transform);
                item.priceText = Label("PriceText", item.pricePanel.transform, prices[i].ToString());
                item.lockedPanel = Ui("LockedPanel", item.transform);
                item.lockIcon = Ui("LockIcon", item.transform);
                item.tshirtTexture = type == StoreItemType.Tshirt ? s.Shirts[i] : null;
                // For every type, the animation clip id and the character prefab id both equal the
                // item's position 0 to 2.
                item.animationClipId = i;
                item.characterPrefabId = i;
            }
            store.typeDatas.Add(new ItemTypeData { type = type, tab = tab, itemContainer = container });
        }
        store.buyButton = Btn("BuyButton", storePanel.transform, "0");
        // This finds the Label that Btn created inside the button, which starts out reading "0".
        store.buyButtonPriceText = store.buyButton.GetComponentInChildren<TextMeshProUGUI>();
        store.coinRewardButton = Btn("FreeGoldButton", storePanel.transform, "+75");
        return store;
    }

    private static ProgressBarScript ProgressBar(string name, Transform parent)
    {
        // The bar has a 600 by 40 background, horizontal layouts for empty and filled parts, two
        // level labels and a linear fill curve from 0 to 1.
        var bar = Ui<ProgressBarScript>(name, parent);
        bar.progressBarBg = Ui<Image>("BarBg", bar.transform);
        Size(bar.progressBarBg, 600, 40);
        bar.emptyBarParent = Ui<HorizontalLayoutGroup>("EmptyBars", bar.transform).GetComponent<RectTransform>();
        bar.filledBarParent = Ui<HorizontalLayoutGroup>("FilledBars", bar.transform).GetComponent<RectTransform>();
        bar.progressBarPartSprite = Spr("ProgressBarPart");
        bar.currentLevelText = Label("CurrentSeasonText", bar.transform, "");
        bar.nextLevelText = Label("NextSeasonText", bar.transform, "");
        bar.fillBarAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        return bar;
    }

    // ---------------------------------------------------------------- levels

    /// <summary>
    /// One lap runs right along x in the z = 0 plane from the start (x 0) to the LevelFinish, which
    /// teleports back to the start. Ground boxes (layer 8) have their top at y 0 and lie under
    /// everything, so a runner that misses a platform still reaches the finish. Each section lays
    /// its own ground and returns its length; the second level takes another order and spacing.
    /// </summary>
    private static Level BuildLevel(string name, Transform holder, Rigidbody ropePrefab, Material groundMaterial, bool alternate)
    {
        // The level root goes under the inactive Prefabs holder, so the whole level stays inactive
        // until it is copied.
        var root = Obj(name, holder, Vector3.zero);
        var t = root.transform;
        var level = root.AddComponent<Level>();
        // StartPosition is at the root's origin, x 0. It is also where the finish teleports
        // runners and where the DistanceHelper starts.
        var start = level.startPosition = Obj("StartPosition", t, Vector3.zero);
        level.startDirection = Vector3.right;
        var nav = Obj("NavMesh", t, Vector3.zero);
        level.navMesh = nav.AddComponent<NavMeshManager>();
        level.navMesh.agent = nav.AddComponent<NavMeshAgent>();
        level.props = Obj("Props", t, Vector3.zero);
        Obj("Tree", level.props.transform, new Vector3(20, 0, 3));
        Obj("Rock", level.props.transform, new Vector3(60, 0, 3));
        var arrowManager = Obj("Arrows", t, Vector3.zero).AddComponent<DirectionArrowManager>();
        arrowManager.arrows = new List<DirectionArrow>();

        // Ground lays a box from x to x + length with its top at 0 and 1 of thickness. For
        // example, Ground(16, 16) is centred at (24, -0.5) and is 16 wide.
        void Ground(float x, float length) => GroundBox("Ground", t, x, x + length, 0, 1, groundMaterial);
        // Zone centres a w by h trigger at (x, y) in the level. For example, y 1.5 with h 3 spans
        // from the ground top at 0 up to 3.
        T Zone<T>(string n, float x, float y, float w, float h) where T : Component => Trigger<T>(n, t, new Vector3(x, y, 0), new Vector3(w, h, 1));
        void Arrow(ArrowDirection direction, float x, float y)
        {
            // Arrows sit at z 1, just in front of the runners' z 0 plane, and each joins the
            // manager's arrows list.
            var arrow = Obj("Arrow" + direction, arrowManager.transform, new Vector3(x, y, 1));
            arrow.AddComponent<SpriteRenderer>();
            arrow.AddComponent<DirectionArrow>().direction = direction;
            arrowManager.arrows.Add(arrow.GetComponent<DirectionArrow>());
        }

        // Run-up with the coin paths.
        GroundBox("Ground", t, -15, 16, 0, 1, groundMaterial);
        level.normalGoldPath = Obj("NormalGoldPath", t, Vector3.zero);
        level.bonusGoldPath = Obj("BonusGoldPath", t, Vector3.zero);
        // Normal coins sit at x 4, 6, 8, 10 and 12 at height 1. Bonus coins sit at x 3 to 14,
        // alternating between heights 1 and 2 through i % 2.
        for (var i = 0; i < 5; i++)
        {
            Trigger<Coin>("Coin", level.normalGoldPath.transform, new Vector3(4 + 2 * i, 1, 0), new Vector3(0.8f, 0.8f, 1));
        }
        for (var i = 0; i < 12; i++)
        {
            Trigger<Coin>("Coin", level.bonusGoldPath.transform, new Vector3(3 + i, 1 + i % 2, 0), new Vector3(0.8f, 0.8f, 1));
        }
        Arrow(ArrowDirection.Right, 2, 4);

        // Each entry takes the section's start x and returns the length of ground it laid. The
        // lengths in order are Trampoline 16, ForceArea 14, Flip 14, Slide 14, BreakForce 12,
        // Zipline 22, Ladder 22, Rope 14, Swing 16, DirectionCheck 14 and Teleport 14, which sum
        // to 172.
        var sections = new Dictionary<string, Func<float, float>>
        {
            ["Trampoline"] = x =>
            {
                Ground(x, 16);
                // The trigger is a child of a base at x + 3. Its local y of 0.25 and height of 0.5
                // make it span 0 to 0.5 above the ground, 2 wide.
                var trampoline = Trigger<Trampoline>("Trampoline", Obj("TrampolineBase", t, new Vector3(x + 3, 0, 0)).transform,
                    new Vector3(0, 0.25f, 0), new Vector3(2, 0.5f, 1));
                trampoline.jumpPower = 15;
                trampoline.jumpDirection = new Vector3(0.5f, 1, 0);
                trampoline.exitDirection = Vector3.right;
                return 16;
            },
            ["ForceArea"] = x =>
            {
                Ground(x, 14);
                // The optional zone spans x + 0.5 to x + 1.5. The force area spans x + 3 to x +
                // 13, both from 0 to 3 high.
                Zone<TriggerInfo>("OptionalZone", x + 1, 1.5f, 1, 3).isOptional = true;
                SerializedFields.Set(Zone<ForceArea>("ForceArea", x + 8, 1.5f, 10, 3), ("speedMultiplier", 1.3f), ("jumpMultiplier", 1.2f));
                return 14;
            },
            ["Flip"] = x =>
            {
                Ground(x, 2);
                // The double-jump zone sits on the 2-long ground just before the flip platform,
                // which runs from x + 2 to x + 12 before 2 more of plain ground.
                Zone<TriggerInfo>("DoubleJumpZone", x + 1, 1.5f, 1, 3).isDoubleJump = true;
                SerializedFields.Set(GroundBox("FlipPlatform", t, x + 2, x + 12, 0, 1, groundMaterial).AddComponent<FlipPlatform>(), "speedMultiplier", 1.2f);
                Ground(x + 12, 2);
                return 14;
            },
            ["Slide"] = x =>
            {
                Ground(x, 1);
                // The slide platform runs from x + 1 to x + 13, so it is 12 wide and centred at x
                // + 7. Its local ±6 markers therefore land on its two ends.
                var slide = GroundBox("SlidePlatform", t, x + 1, x + 13, 0, 1, groundMaterial).AddComponent<SlidePlatform>();
                slide.slideSpeedPower = 4.75f; // extra speed: half of a runner's 9.5
                slide.exitDirection = Vector3.right;
                // The ground box's centre is 0.5 under its top: these mark both ends on the surface.
                slide.distanceStartTransform = Obj("SlideStart", slide.transform, new Vector3(-6, 0.5f, 0)).transform;
                slide.distanceFinishTransform = Obj("SlideFinish", slide.transform, new Vector3(6, 0.5f, 0)).transform;
                Ground(x + 13, 1);
                return 14;
            },
            ["BreakForce"] = x =>
            {
                Ground(x, 12);
                // The jump zone at x + 2 sets no flag. The break force at x + 7 spans 0 to 3 high
                // and is given a breakDirection pointing back and up.
                Zone<TriggerInfo>("JumpZone", x + 2, 1.5f, 1, 3);
                SerializedFields.Set(Zone<BreakForce>("BreakForce", x + 7, 1.5f, 1, 3), "breakDirection", new Vector3(-3, 2, 0));
                return 12;
            },
            ["Zipline"] = x =>
            {
                Ground(x, 22);
                // The trigger lies under the line (4.5 down to 2.5), so a runner on the ground hangs on.
                var zipline = Zone<Zipline>("Zipline", x + 9.5f, 1.15f, 13, 2.3f);
                zipline.startPosition = Obj("ZiplineStart", t, new Vector3(x + 2, 4.5f, 0));
                zipline.finishPosition = Obj("ZiplineFinish", t, new Vector3(x + 17, 2.5f, 0));
                zipline.speedMultiplier = 1.5f;
                zipline.exitDirection = Vector3.right;
                return 22;
            },
            ["Ladder"] = x =>
            {
                Ground(x, 22);
                // Ladder from the ground 6 up and 2 right; its exit sits so that it is met with the
                // feet at 5.9, just above the upper platform (top 5.8); the pole at the platform's
                // end leads back down.
                var ladder = Zone<LadderPlatform>("Ladder", x + 3, 2.5f, 3, 5);
                ladder.startPosition = Obj("LadderStart", t, new Vector3(x + 2, 0, 0));
                ladder.finishPosition = Obj("LadderFinish", t, new Vector3(x + 4, 6, 0));
                ladder.ladderMultiplier = 0.6f;
                ladder.exitDirection = Vector3.right;
                Zone<LadderExit>("LadderExit", x + 4, 8.5f, 1.6f, 1.2f);
                // The upper platform is 0.5 thick, from x + 4.5 to x + 14, with its centre at y
                // 5.55.
                GroundBox("UpperPlatform", t, x + 4.5f, x + 14, 5.8f, 0.5f, groundMaterial);
                // The pole's pivot is its base.
                var pole = Trigger<PolePlatform>("Pole", t, new Vector3(x + 14.6f, 0, 0), new Vector3(0.5f, 6, 1));
                // Shifting the collider up 3 makes the 6-tall pole span y 0 to 6. Its x runs from
                // x + 14.35 to x + 14.85, just past the platform's end at x + 14.
                pole.GetComponent<BoxCollider>().center = new Vector3(0, 3, 0);
                pole.poleType = PolePlatform.PoleType.Fire;
                pole.downGravity = 6;
                pole.exitDirection = Vector3.right;
                SerializedFields.Set(pole, "exitForce", new Vector3(6, 4, 0));
                Arrow(ArrowDirection.Up, x + 1, 4);
                Arrow(ArrowDirection.Down, x + 16, 4);
                return 22;
            },
            ["Rope"] = x =>
            {
                Ground(x, 14);
                // RopeSpawn hangs the chain from just under rope_platform down towards RopeFinish.
                var spawn = Obj("RopeSpawn", t, new Vector3(x + 4, 0, 0)).AddComponent<RopeSpawn>();
                Obj("rope_platform", spawn.transform, new Vector3(0, 8, 0));
                // The rope trigger spans 0.5 to 7.5 above the spawn, between rope_platform at 8
                // and RopeFinish at 1. RopeExit spans x + 5 to x + 7 and 0 to 8 high.
                var rope = Trigger<Rope>("Rope", spawn.transform, new Vector3(0, 4, 0), new Vector3(0.3f, 7, 1));
                rope.gameObject.AddComponent<MeshRenderer>();
                rope.ropeMultiplier = 1;
                rope.exitDirection = Vector3.right;
                SerializedFields.Set(rope, "exitForce", new Vector3(8, 6, 0));
                SerializedFields.Set(spawn, ("ropeFinishPosition", Obj("RopeFinish", spawn.transform, new Vector3(0, 1, 0)).transform), ("ropePrefab", ropePrefab));
                Zone<RopeExit>("RopeExit", x + 6f, 4, 2, 8);
                return 14;
            },
            ["Swing"] = x =>
            {
                Ground(x, 16);
                var zone = Zone<TriggerInfo>("SwingZone", x + 2, 1.5f, 1, 3);
                zone.isSwing = true;
                zone.swingCooldownTime = 0.6f;
                // SwingRotate turns towards startEular first when startDirection is 1, so startEular
                // is the upper end.
                var rotate = Obj("SwingPivot", t, new Vector3(x + 6, 8, 0)).AddComponent<SwingRotate>();
                rotate.startEular = new Vector3(0, 0, 40);
                rotate.finishEular = new Vector3(0, 0, -40);
                rotate.speed = 60;
                rotate.speedCurve = AnimationCurve.Linear(-1, 1, 1, 1);
                rotate.startDirection = 1;
                var seat = Trigger<Swing>("Swing", rotate.transform, new Vector3(0, -6, 0), new Vector3(1.5f, 1, 1));
                seat.exitForce = new Vector3(8, 6, 0);
                seat.exitGravity = 30;
                seat.exitDirection = Vector3.right;
                return 16;
            },
            ["DirectionCheck"] = x =>
            {
                // A hanging wall (2.5 to 8 up): a runner on the ground passes under it, one that
                // jumps into it climbs and can wall-jump back left, where the direction check
                // turns it right again.
                Ground(x, 14);
                // The check spans x + 1.5 to x + 2.5 and 0 to 4 high. The wall box from x + 9 to x
                // + 10 has its top at 8 and is 5.5 thick, so it spans y 2.5 to 8.
                SerializedFields.Set(Zone<DirectionCheck>("DirectionCheck", x + 2, 2, 1, 4), "moveDirection", Vector3.right);
                GroundBox("Wall", t, x + 9, x + 10, 8, 5.5f, groundMaterial);
                return 14;
            },
            ["Teleport"] = x =>
            {
                Ground(x, 14);
                // Touching the zone at x + 3 moves the runner to the target at x + 10, on the
                // ground of the same section.
                SerializedFields.Set(Zone<Teleport>("Teleport", x + 3, 1.5f, 1, 3),
                    ("teleportPosition", Obj("TeleportTarget", t, new Vector3(x + 10, 0, 0)).transform), ("exitDirection", Vector3.right));
                return 14;
            }
        };
        // Every name must be a key of sections, or the lookup throws KeyNotFoundException. Both
        // orders use all eleven sections once.
        string[] order = alternate
            ? new[] { "Ladder", "Swing", "Zipline", "Rope", "BreakForce", "Trampoline", "Slide", "Flip", "ForceArea", "Teleport", "DirectionCheck" }
            : new[] { "Trampoline", "ForceArea", "Flip", "Slide", "BreakForce", "Zipline", "Ladder", "Rope", "Swing", "DirectionCheck", "Teleport" };
        // With gaps, each section is followed by 3 units of plain ground. Level1 ends at 16 + 172
        // = 188, and Level2 at 16 + 172 + 11 × 3 = 221.
        float gap = alternate ? 3 : 0;
        float end = 16;
        foreach (var section in order)
        {
            end += sections[section](end);
            if (gap > 0)
            {
                Ground(end, gap);
                end += gap;
            }
        }

        // The lap finish: a tall trigger that sends the runner back to the start.
        Ground(end, 14);
        var finish = Zone<LevelFinish>("LevelFinish", end + 2, 5, 1, 30);
        finish.finishDirection = Vector3.right;
        // The finish is set to teleport, sending the runner back to StartPosition facing right.
        SerializedFields.Set(finish, ("isTeleportFinish", true), ("teleportPosition", start.transform), ("teleportDirection", Vector3.right));
        // FinishPosition is on the ground under the finish trigger. The DistanceHelper gets it
        // together with StartPosition.
        level.finishPosition = Obj("FinishPosition", t, new Vector3(end + 2, 0, 0)).transform;
        Arrow(ArrowDirection.Right, end, 4);

        var helper = Obj("DistanceHelper", t, Vector3.zero).AddComponent<DistanceHelper>();
        helper.startPosition = start.transform;
        helper.finishPosition = level.finishPosition;
        return level;
    }

    // ---------------------------------------------------------------- helpers

    private static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default)
    {
        // SetParent with worldPositionStays false keeps the local values. With a null parent the
        // local position equals the world position.
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A trigger box on layer 0 centred on its object.</summary>
    private static T Trigger<T>(string name, Transform parent, Vector3 localPosition, Vector3 size) where T : Component
    {
        // The BoxCollider is added before T and sized in local units, and the object stays on the
        // default layer 0. Only the T component is returned.
        var go = Obj(name, parent, localPosition);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go.AddComponent<T>();
    }

    /// <summary>A solid box on the ground layer from x0 to x1 with its top at the given height.</summary>
    private static GameObject GroundBox(string name, Transform parent, float x0, float x1, float top, float thickness, Material material)
    {
        // Worked through: the Wall from x + 9 to x + 10 with top 8 and thickness 5.5 is centred at
        // (x + 9.5, 5.25). Every box is 4 deep in z, around the runners' z 0 plane.
        var go = Obj(name, parent, new Vector3((x0 + x1) / 2, top - thickness / 2, 0));
        go.layer = GroundLayer;
        go.AddComponent<BoxCollider>().size = new Vector3(x1 - x0, thickness, 4);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>An image with a placeholder sprite of its own name.</summary>
    private static GameObject Icon(string name, Transform parent)
    {
        var image = Ui<Image>(name, parent);
        image.sprite = Spr(name);
        return image.gameObject;
    }

    private static GameObject Plane(string name, Material material)
    {
        // Every background plane is made with no parent at (0, 0, 50).
        var go = Obj(name, null, new Vector3(0, 0, 50));
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    private static GameObject Ui(string name, Transform parent)
    {
        // Creating the object with a RectTransform from the start lets it be laid out under the
        // canvas. SetParent with false keeps its local values.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent).AddComponent<T>();
    }

    /// <summary>A screen panel; UiPanelBase hides and shows it through its CanvasGroup.</summary>
    private static T Panel<T>(string name, Transform parent) where T : Component
    {
        // The CanvasGroup is added before T, so it already exists when T is added.
        var go = Ui(name, parent);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    private static TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        var label = Ui<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    private static Button Btn(string name, Transform parent, string text)
    {
        // The Image gives the button a graphic, and a child Label shows its text. The Button
        // component is returned.
        var go = Ui(name, parent);
        go.AddComponent<Image>();
        Label("Label", go.transform, text);
        return go.AddComponent<Button>();
    }

    private static void Tog(string name, Transform parent, bool on, UnityAction<bool> changed)
    {
        var toggle = Ui<Toggle>(name, parent);
        // The label drops "Toggle" from the name, so CustomMapToggle reads CustomMap.
        Label("Label", toggle.transform, name.Replace("Toggle", ""));
        toggle.isOn = on;
        toggle.onValueChanged.AddListener(changed);
    }

    private static void Size(Component c, float width, float height)
    {
        // Works only on objects that have a RectTransform, such as those made by Ui.
        c.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    private static Texture2D Tex(string name)
    {
        // Every texture is a blank 1 by 1 texture carrying only its name.
        return new Texture2D(1, 1) { name = name };
    }

    private static Material Mat(string name)
    {
        return new Material { name = name };
    }

    private static Sprite Spr(string name)
    {
        // The sprite covers the whole 1 by 1 texture, with its pivot at the centre.
        var sprite = Sprite.Create(Tex(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>One sprite per ArrowDirection, in its order (Right, Left, Up, Down).</summary>
    private static List<Sprite> ArrowSprites(string colour)
    {
        var sprites = new List<Sprite>();
        // Enum.GetValues returns the values sorted by their underlying numbers, so the list
        // follows ArrowDirection's numeric order.
        foreach (ArrowDirection direction in Enum.GetValues(typeof(ArrowDirection)))
        {
            sprites.Add(Spr("Arrow" + colour + "_" + direction));
        }
        return sprites;
    }
}
