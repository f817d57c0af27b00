/// <summary>
/// The int value indexes the arrow sprite lists of ThemeManager (see DirectionArrowManager), so
/// the lists follow this order.
/// </summary>
public enum ArrowDirection
{
    Right,
    Left,
    Up,
    Down
}
