/// <summary>
/// Builds PlayerPrefs key strings: one fixed gold count key and per store item type keys that embed
/// the enum value's name.
/// </summary>
public struct PlayerPrefKeys
{
    public const string GoldCount = "PlayerGoldCount";
	public static string PurchasedStoreItems(GameUI.StoreItemType itemType)
	{
		return string.Format("PurchasedStoreItems_{0}", itemType);
	}
	public static string StoreItemInUse(GameUI.StoreItemType itemType)
	{
		return string.Format("StoreItemInUse_{0}", itemType);
	}
}
