/*
 * Lazily created singleton that keeps season and stage progress in PlayerPrefs and turns game
 * results into season events. Initialize must be called before it receives any game-finished or
 * loading-finished event. A win advances the stage and rolls over to the next season once the
 * stage count reaches the season's length. A loss resets the stage only after the player picks
 * Exit, and only when the season reward flag is on. Season-completed and failure callbacks wait
 * for a user action stored in GameManager.
 */
using System;
using DefaultNamespace.Bonus;
using UnityEngine;

public class SeasonManager
{
    private static SeasonManager _instance;
    public static SeasonManager Instance => _instance ?? (_instance = new SeasonManager());

    public static int CurrentSeason
    {
        get => PlayerPrefs.GetInt("CurrentSeason", 1);
        private set => PlayerPrefs.SetInt("CurrentSeason", value);
    }

    public static int CurrentStage
    {
        get => PlayerPrefs.GetInt("CurrentStage", 0);
        private set => PlayerPrefs.SetInt("CurrentStage", value);
    }

    /// <summary>
    /// Season length is GameManager's win count for the current season.
    /// </summary>
    public int StageCountInCurrentSeason => GameManager.Instance.GetWinCount(CurrentSeason);
    
    public Action<int> OnSeasonCompleted; //season
    public Action<int> OnStageCompleted; //stage
    public Action<int> OnSeasonFailed; //season
    public Action<GameManager.GameMode, int> OnGameFinishProcessed; //gameMode, rank

    public GameFinishState GameFinishState;

    public void Initialize()
    {
        GameManager.GameFinishedEvent += OnGameFinished;
        GameManager.LoadingFinishedEvent += OnGameLoaded;
    }


    private void OnGameLoaded()
    {
        // Carries progress left past the end of a season into the next one. Example: stage 7 with
        // 5 stages becomes stage 2 of the next season. Each pass re-reads the length for the new
        // season and fires season completed.
        while (CurrentStage >= StageCountInCurrentSeason)
        {
            CurrentStage -= StageCountInCurrentSeason;
            CurrentSeason++;
            FinishSeason();
        }
    }

    private void FinishSeason()
    {
        OnSeasonCompleted?.Invoke(CurrentSeason);
    }

    private void FailSeason()
    {
        if (!FirebaseController.SeasonRewardedStatus)
            return; //no reward, no fail
        
        CurrentStage = 0;
        OnSeasonFailed?.Invoke(CurrentSeason);
    }

    private void CompleteStage()
    {
        CurrentStage++;
        OnStageCompleted?.Invoke(CurrentStage);
    }

    private void OnGameFinished(GameManager.GameMode gameMode, int rank)
    {
        if (GameManager.Instance.IsInBonusMode())
            return;
        if (rank == 1)
        {
            //won
            CompleteStage();
            // This is checked after CompleteStage has incremented the stage, so with 5 stages the
            // fifth win completes the season.
            GameFinishState = CurrentStage >= StageCountInCurrentSeason ? GameFinishState.SeasonCompleted : GameFinishState.StageCompleted;

            if (GameFinishState == GameFinishState.SeasonCompleted)
            {
                AnalyticsManager.instance.CompletedLevel(SeasonManager.CurrentSeason);
            }

            // Progress is reset before the user acts, so FinishSeason later reports the season
            // number that has already been incremented.
            if (GameFinishState == GameFinishState.SeasonCompleted)
            {
                CurrentStage = 0;
                CurrentSeason++;
            }
            
            // Only a completed season needs a follow-up; after a plain stage win the user action
            // is just consumed.
            WaitForUserAction(userAction =>
            {
                if (GameFinishState == GameFinishState.SeasonCompleted)
                {
                    if (userAction == UserActionOnFinish.CompleteSeason || userAction == UserActionOnFinish.Exit)
                    {
                        FinishSeason(); 
                    }
                }
            });
        }
        else
        {
            //failed
            GameFinishState = GameFinishState.Failed;
            WaitForUserAction(userAction =>
            {
                if (userAction == UserActionOnFinish.Exit)
                {
                    FailSeason(); 
                }
            });
        }

        OnGameFinishProcessed?.Invoke(gameMode, rank);
    }

    private void WaitForUserAction(Action<UserActionOnFinish> callback)
    {
        // Polls until GameManager holds a user action and passes it to the callback. It then
        // resets the action to Nothing, so the next wait does not fire on a stale value.
        BasicCoroutineHandler.Instance.WaitUntil(() => GameManager.Instance.UserActionOnFinish != UserActionOnFinish.Nothing, () =>
        {
            callback(GameManager.Instance.UserActionOnFinish);
            GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.Nothing);
        });
    }
}
