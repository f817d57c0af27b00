/// <summary>
/// What the user chose on the finish screen; Nothing while no choice is made.
/// </summary>
public enum UserActionOnFinish
{
    Nothing,
    Exit,
    TryAgain,
    NextLevel,
    CompleteSeason
}
