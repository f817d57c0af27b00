namespace GameUI
{
    /// <summary>
    /// The member names are part of the PlayerPrefs keys (see PlayerPrefKeys), so keep them.
    /// </summary>
    public enum StoreItemType
    {
        Tshirt,
        Animation,
        Character
    }
}
