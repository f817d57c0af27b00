/*
 * One clickable store entry. It shows its price, lock and use state from StoreManager's saved
 * purchase and in-use data. Clicks go to StoreManager.Instance, which calls ItemSelected and
 * UpdateUi back on the entries.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI
{
    public class StoreItemScript : MonoBehaviour, IPointerClickHandler
    {
        public int itemId;
        public StoreItemType itemType;
        public int price;

        public Image background;
        public Image itemTexture;
        [HideInInspector]
        public Texture tshirtTexture;
        [HideInInspector]
        public int animationClipId;
        [HideInInspector]
        public int characterPrefabId;

        public Sprite selectedItemSprite;
        public Sprite unselectedItemSprite;
        public TextMeshProUGUI useText;
        public GameObject pricePanel;
        public TextMeshProUGUI priceText;
        public GameObject lockedPanel;
        public GameObject lockIcon;
        public bool defaultItem = false;

        public void UpdateUi()
        {
            var isItemPurchased = StoreManager.IsItemPurchased(this);
            // Owned items count as affordable, so the lock icon appears only on unowned items the
            // player cannot yet pay for.
            var isPlayerRichEnough = GameManager.Instance.GoldCount >= price || isItemPurchased;
            var useString = StoreManager.ItemIdInUse(itemType) == itemId ? "Item in Use" : "Use";
            
            useText.text = useString;
            priceText.text = price.ToString();
            // Owned items show the use label; unowned items show the price and locked panels
            // instead, so only one of these sets is visible.
            useText.gameObject.SetActive(isItemPurchased);
            pricePanel.SetActive(!isItemPurchased);
            lockedPanel.SetActive(!isItemPurchased);
            lockIcon.SetActive(!isPlayerRichEnough);
        }

        public void ItemSelected(bool value)
        {
            useText.text = StoreManager.ItemIdInUse(itemType) == itemId ? "Item in Use" : "Use";
            useText.gameObject.SetActive(StoreManager.IsItemPurchased(this));
            background.sprite = value ? selectedItemSprite : unselectedItemSprite;
        }

        public void ItemPurchased()
        {
            // Hides only the price panel; the locked panel and the use label keep their current
            // state.
            pricePanel.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            StoreManager.Instance.OnItemClicked(this);
        }
    }
}
