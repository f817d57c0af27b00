using System;
using System.Collections;
using System.Collections.Generic;
using GameUI;
using UnityEngine;

/// <summary>
/// The game's flow: creates the level, starts the search and the race, follows the laps, ends the
/// game and acts on the user's choice on the finish screen.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameMode
    {
        fixedLap,
        battleRoyale
    }

    public static GameManager Instance;

    public static Action StartSearchingEvent;
    public static Action<Level> GameStartedEvent;
    public static Action<GameMode, int> GameFinishedEvent; //gameMode, rank
    public static Action<Level> LevelCreatedEvent;
    public static Action LoadingFinishedEvent;
    public static Action<int> GoldCountChanged;

    private const string LevelIndexKey = "LevelIndex";
    private const string PlayerNameKey = "PlayerName";
    private const string LastBonusSeasonKey = "LastBonusSeason";

    [SerializeField] private List<Level> levelPrefabs = new List<Level>();
    [SerializeField] private List<LevelPlayerInfo> levelPlayerInfos = new List<LevelPlayerInfo>();
    [SerializeField] private List<int> seasonWinCounts = new List<int>();
    [SerializeField] private List<Controller> players = new List<Controller>();
    [SerializeField] private bool developmentMode;
    [SerializeField] private int rateUsGameInterval = 3;

    public Light lightSource;
    public GameMode gameMode;
    public GameMode defaultGameMode;
    public int activePlayerCount;
    public int lapCount;
    public bool showMapPopup;

    private Level currentLevel;
    private bool isBonusMode;
    private bool isRaceRunning;
    private UserActionOnFinish userActionOnFinish;
    private readonly List<Controller> finishedPlayers = new List<Controller>();
    private readonly HashSet<Controller> eliminatedPlayers = new HashSet<Controller>();
    // Battle royale: lap number -> runners that completed it, in order.
    private readonly Dictionary<int, List<Controller>> lapFinishers = new Dictionary<int, List<Controller>>();

    public int GoldCount
    {
        get => PlayerPrefs.GetInt(PlayerPrefKeys.GoldCount, 0);
        set
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.GoldCount, value);
            GoldCountChanged?.Invoke(value);
        }
    }

    public UserActionOnFinish UserActionOnFinish => userActionOnFinish;

    private Controller PlayerRunner => players[0];

    private int LevelIndex
    {
        get => PlayerPrefs.GetInt(LevelIndexKey, 0);
        set => PlayerPrefs.SetInt(LevelIndexKey, value);
    }

    private void Awake()
    {
        Instance = this;
        Controller.LapFinishedEvent += OnLapFinished;
    }

    private void Start()
    {
        SeasonManager.Instance.Initialize();
        StartCoroutine(LoadGame());
    }

    private IEnumerator LoadGame()
    {
        // Controller sets its character at the end of the first frame; the runners need it.
        yield return null;
        CreateLevel();
        LoadingFinishedEvent?.Invoke();
    }

    private void OnDestroy()
    {
        Controller.LapFinishedEvent -= OnLapFinished;
        // The static events belong to this scene; a new scene's objects subscribe afresh.
        StartSearchingEvent = null;
        GameStartedEvent = null;
        GameFinishedEvent = null;
        LevelCreatedEvent = null;
        LoadingFinishedEvent = null;
        GoldCountChanged = null;
    }

    private void CreateLevel()
    {
        if (currentLevel != null)
            Destroy(currentLevel.gameObject);
        currentLevel = Instantiate(levelPrefabs[LevelIndex % levelPrefabs.Count]);
        currentLevel.SetGoldType(isBonusMode ? LevelGoldType.Bonus : LevelGoldType.Normal);
        for (int i = 0; i < players.Count; i++)
        {
            if (i < activePlayerCount)
            {
                players[i].SetActivePlayer();
                players[i].transform.position = currentLevel.GetStartPosition();
            }
            else
            {
                players[i].DeActivePlayer();
            }
        }
        // Controller.OnLevelCreated resets the active runners only, so SetActivePlayer comes first.
        LevelCreatedEvent?.Invoke(currentLevel);
    }

    public void StartSearching()
    {
        isBonusMode = ShouldGoBonusMode();
        if (isBonusMode)
            PlayerPrefs.SetInt(LastBonusSeasonKey, SeasonManager.CurrentSeason - 1);
        gameMode = defaultGameMode;

        if (isBonusMode || (SettingsManager.instance != null && SettingsManager.instance.isOnePlayer))
            activePlayerCount = 1;
        else
            activePlayerCount = gameMode == GameMode.fixedLap ? 5 : FirebaseController.BattleRoyalePlayerCount;

        var levelNo = LevelIndex % levelPrefabs.Count;
        var info = levelPlayerInfos.Find(i => i.levelID == levelNo);
        if (isBonusMode)
            lapCount = FirebaseController.LapCountOnBonus;
        else
            lapCount = gameMode == GameMode.fixedLap ? info.classicLap : info.battleLap;

        isRaceRunning = false;
        finishedPlayers.Clear();
        eliminatedPlayers.Clear();
        lapFinishers.Clear();

        // Raised before the level is made: Controller.OnSearchStarted re-picks the character, and
        // the level creation after it hides the inactive runners and resets the new character.
        userActionOnFinish = UserActionOnFinish.Nothing;
        StartSearchingEvent?.Invoke();

        CreateLevel();
        foreach (var runner in GetActivePlayers())
        {
            if (runner.isAIPlayer)
                runner.SetAIHardness(AILevels.Instance().CurrentAILevel);
        }
        RankingManager.Instance.ResetRanking();
    }

    public void StartGame()
    {
        isRaceRunning = true;
        GameStartedEvent?.Invoke(currentLevel);
        TimerUmit.instance.StartTimer();
    }

    private void OnLapFinished(Controller runner)
    {
        if (!isRaceRunning || !runner.PlayerIsActive() || finishedPlayers.Contains(runner) || eliminatedPlayers.Contains(runner))
            return;
        // A lone runner in battle royale has nobody to outlast, so it races the laps as in classic.
        if (!isBonusMode && gameMode == GameMode.battleRoyale && activePlayerCount > 1)
            BattleRoyaleLap(runner);
        else
            ClassicLap(runner);
    }

    private void ClassicLap(Controller runner)
    {
        if (runner.GetLapCount() < lapCount)
            return;
        finishedPlayers.Add(runner);
        var rank = finishedPlayers.Count;
        RankingManager.Instance.PlayerFinished(runner, rank);
        if (runner == PlayerRunner)
            EndGame(rank);
        else
            runner.FinishGame(rank == 1);
    }

    private void BattleRoyaleLap(Controller runner)
    {
        var lap = runner.GetLapCount();
        if (!lapFinishers.TryGetValue(lap, out var finishers))
            lapFinishers[lap] = finishers = new List<Controller>();
        finishers.Add(runner);
        // An elimination lowers the live count, so the lap after it may then be complete too.
        for (; lapFinishers.TryGetValue(lap, out finishers); lap++)
        {
            finishers.RemoveAll(eliminatedPlayers.Contains);
            var liveCount = GetLivePlayerCount();
            if (finishers.Count < liveCount)
                return;

            // The last live runner to complete this lap is out.
            runner = finishers[liveCount - 1];
            runner.Die();
            eliminatedPlayers.Add(runner);
            RankingManager.Instance.EliminatePlayer(); // reads the lowered live count
            finishedPlayers.Add(runner);
            if (runner == PlayerRunner)
            {
                EndGame(liveCount);
                return;
            }

            if (GetLivePlayerCount() == 1)
            {
                // The race ends as soon as the player is out, so the last one standing is the player.
                finishedPlayers.Add(GetActivePlayers().Find(p => !eliminatedPlayers.Contains(p)));
                EndGame(1);
                return;
            }
        }
    }

    private void EndGame(int rank)
    {
        isRaceRunning = false;
        // An eliminated player keeps its death effect; FinishRace would reset it away.
        if (!eliminatedPlayers.Contains(PlayerRunner))
            PlayerRunner.FinishRace(rank == 1);
        foreach (var runner in GetActivePlayers())
        {
            if (runner != PlayerRunner && runner.isGamePlaying)
                runner.FinishGame(false);
        }
        TimerUmit.instance.EndTimer();
        userActionOnFinish = UserActionOnFinish.Nothing;
        GameFinishedEvent?.Invoke(gameMode, rank);
        // UiManagerNew has counted this game in its own GameFinishedEvent handler by now.
        if (!isBonusMode && Values.GameCount % rateUsGameInterval == 0)
            UiManagerNew.Instance.ShowRateUsPanel();
    }

    public void SetUserActionOnFinish(UserActionOnFinish action)
    {
        switch (action)
        {
            case UserActionOnFinish.Exit:
                CreateLevel();
                UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
                break;
            case UserActionOnFinish.TryAgain:
                StartSearching();
                break;
            case UserActionOnFinish.NextLevel:
                LevelIndex++;
                StartSearching();
                break;
            case UserActionOnFinish.CompleteSeason:
                showMapPopup = true;
                CreateLevel();
                UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
                break;
        }
        // Stored after acting: StartSearching clears the action, and SeasonManager, which waits
        // for a non-Nothing action, must still see this one.
        userActionOnFinish = action;
    }

    public int GetWinCount(int season)
    {
        return seasonWinCounts[Mathf.Min(season, seasonWinCounts.Count) - 1];
    }

    public int GetLivePlayerCount()
    {
        return activePlayerCount - eliminatedPlayers.Count;
    }

    public List<Controller> GetActivePlayers()
    {
        return players.GetRange(0, activePlayerCount);
    }

    public int GetActivePlayerCount()
    {
        return activePlayerCount;
    }

    public List<Controller> GetFinishedPlayers()
    {
        return finishedPlayers;
    }

    public string GetPlayerName()
    {
        return PlayerPrefs.GetString(PlayerNameKey, "Player");
    }

    public void SavePlayerName(string playerName)
    {
        PlayerPrefs.SetString(PlayerNameKey, playerName);
    }

    public int GetCurrentLevelID()
    {
        return LevelIndex;
    }

    public GameMode GetCurrentGameMode()
    {
        return gameMode;
    }

    public bool IsInBonusMode()
    {
        return isBonusMode;
    }

    /// <summary>
    /// A bonus level follows each completed season once: true while the bonus of the season
    /// before the current one has not been played.
    /// </summary>
    public bool ShouldGoBonusMode()
    {
        return SeasonManager.CurrentSeason > 1 && PlayerPrefs.GetInt(LastBonusSeasonKey, 0) < SeasonManager.CurrentSeason - 1;
    }

    public bool DEVELOPMENT_MODE()
    {
        return developmentMode;
    }
}
