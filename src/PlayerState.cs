/// <summary>
/// Nine player states: ground, air, zipline, ladder, pole, rope, swing and climbing.
/// </summary>
public enum PlayerState
{
    OnGround,
    OnAir,
    OnZipline,
    OnLadder,
    OnPole,
    OnRope,
    OnSwing,
    ClimbingUp,
    ClimbingDown
}
