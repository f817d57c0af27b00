/// <summary>
/// Three end results of a game: failed, stage completed or season completed.
/// </summary>
public enum GameFinishState
{
    Failed,
    StageCompleted,
    SeasonCompleted
}
