/*
 * Holds a level's scene references and keeps player ranks current while a race runs. Start takes
 * the active players from GameManager, hands them and the finish position to the NavMeshManager,
 * and subscribes to the game start and finish events that switch isGamePlaying; OnDestroy
 * unsubscribes. While playing and outside bonus mode, Update asks the NavMeshManager to recompute
 * ranks each frame. SetGoldType shows at most one of the two gold paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    public List<Controller> players = new List<Controller>();
    public GameObject startPosition;
    public Transform finishPosition;

    public Vector3 startDirection;
    public NavMeshManager navMesh;
    public GameObject props;

    public bool isGamePlaying = false;
    public GameObject normalGoldPath, bonusGoldPath;

    void Start()
    {
        // The list set in the inspector is replaced by GameManager's active players.
        players = GameManager.Instance.GetActivePlayers();

        navMesh.InitNavNesh(players, finishPosition.position);
        GameManager.GameStartedEvent += OnGameStarted;
        GameManager.GameFinishedEvent += GameManager_GameFinishedEvent;
    }

    private void GameManager_GameFinishedEvent(GameManager.GameMode arg1, int arg2)
    {
        isGamePlaying = false;
    }

    void OnGameStarted(Level obj)
    {
        isGamePlaying = true;

    }


    private void OnEnable()
    {
        // Props are hidden first and only shown again when a SettingsManager exists and its
        // useProps is true, so without a SettingsManager they stay hidden.
        if (props != null)
            props.SetActive(false);
        if (props != null && SettingsManager.instance != null)
            props.gameObject.SetActive(SettingsManager.instance.useProps);

    }
   

    // Update is called once per frame
    void Update()
    {
        // In bonus mode ranks stay as they were last computed.
        if (!isGamePlaying || GameManager.Instance.IsInBonusMode()) return;
        UpdateRanks();
    }

    IEnumerator SlowUpdate()
    {
        while (isGamePlaying)
        {
            UpdateRanks();
            yield return new WaitForSeconds(.2f);
        }
    }

    void UpdateRanks()
    {
        navMesh.UpdateRanks();
    }


    public Vector3 GetStartPosition()
    {
        return startPosition.transform.position;
    }


    private void OnDestroy()
    {
        isGamePlaying = false;
        // The events are static, so unsubscribing keeps them from calling into a destroyed level.
        GameManager.GameStartedEvent -= OnGameStarted;
        GameManager.GameFinishedEvent -= GameManager_GameFinishedEvent;

    }

    public void SetGoldType(LevelGoldType type)
    {
        // Every case sets both paths and skips any that is unassigned; for example, Bonus turns
        // the normal path off and the bonus path on.
        switch (type)
        {
            case LevelGoldType.None:
                if (normalGoldPath != null)
                    normalGoldPath.SetActive(false);
                if (bonusGoldPath != null)
                    bonusGoldPath.SetActive(false);
                break;
            case LevelGoldType.Normal:
                if (normalGoldPath != null)
                    normalGoldPath.SetActive(true);
                if (bonusGoldPath != null)
                    bonusGoldPath.SetActive(false);
                break;
            case LevelGoldType.Bonus:
                if (normalGoldPath != null)
                    normalGoldPath.SetActive(false);
                if (bonusGoldPath != null)
                    bonusGoldPath.SetActive(true);
                break;
            default:
                break;
        }
    }
}

[Serializable]
public class LevelPlayerInfo
{
    /// <summary>
    /// Stores a level id together with its battle and classic lap counts.
    /// </summary>
    public LevelPlayerInfo(int id, int battleLap, int classicLap)
    {
        this.levelID = id;
        this.battleLap = battleLap;
        this.classicLap = classicLap;
    }

    public int levelID;
    public int battleLap;
    public int classicLap;
}
