namespace GameUI
{
    /// <summary>
    /// The loading panel of the bonus level; it adds nothing to UiPanelBase.
    /// </summary>
    public class BonusLoadingUi : UiPanelBase
    {
    }
}
