/*
 * Runs the in-game store. Each ItemTypeData ties a tab button to a container of StoreItemScript
 * entries, sorts them and finds a default. StoreManager switches tabs, previews items on a model,
 * and buys items with gold. Ownership and the item in use for each type are kept in PlayerPrefs:
 * purchases as a string of underscore-wrapped ids, and the in-use item as an int id that falls
 * back to the type's DefaultItemId. InitializeStore must run before the other calls, since it
 * builds every type's Items list and makes the first selection that UpdateUi and the buy button
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameUI;
using PolyAndCode.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI
{
    [Serializable]
    public class ItemTypeData
    {
        public StoreItemType type;
        public EventTrigger tab;
        public GameObject itemContainer;
        [NonSerialized]
        public List<StoreItemScript> Items;
        [NonSerialized]
        public int DefaultItemId;

        /// <summary>
        /// Builds Items for one type. Each listener captures its own tabIndex, so each tab selects
        /// its own index. The container must hold at least one StoreItemScript, because
        /// Items[defaultIndex] is read without a check.
        /// </summary>
        public void Initialize(int tabIndex)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerClick,
            };
            entry.callback.AddListener((eventData) => { StoreManager.Instance.SelectTab(tabIndex); });
            tab.triggers.Add(entry);

            //                Sort List
            Items = itemContainer.GetComponentsInChildren<StoreItemScript>().ToList();
            // OrderBy is stable, so sorting by price and then by not-purchased puts owned items
            // first (false sorts before true) while keeping price order inside each group. For
            // example, unowned 50, owned 100, unowned 20 and free 0 become 0, 100, 20, 50.
            Items = Items.OrderBy(itemScript => itemScript.price).ToList()
                .OrderBy(itemScript => !StoreManager.IsItemPurchased(itemScript)).ToList();

            // The first item flagged defaultItem, or the first sorted item when none is flagged,
            // is moved to the front.
            var defaultIndex = Items.FindIndex(itemScript => itemScript.defaultItem);
            if (defaultIndex == -1)
            {
                defaultIndex = 0;
            }

            var item = Items[defaultIndex];
            Items.RemoveAt(defaultIndex);
            Items.Insert(0, item);

            // Sibling order is set to match the list, so the layout shows the sorted order.
            // DefaultItemId stays 0 when no item is flagged, and the last flagged item wins if
            // several are flagged.
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].transform.SetSiblingIndex(i);
                if (Items[i].defaultItem)
                {
                    DefaultItemId = Items[i].itemId;
                }
            }
        }
    }
}

namespace GameUI
{
    public class StoreManager : MonoBehaviour
    {
        public List<ItemTypeData> typeDatas;

        public Color selectedTabColor;
        public Color unselectedTabColor;
        
        public Vector2 selectedTabSize;
        public Vector2 unselectedTabSize;

        public StoreModelScript storeModel;
        public Button buyButton;
        public TextMeshProUGUI buyButtonPriceText;
        public Button coinRewardButton;

        private StoreItemScript _selectedStoreItem;

        public static StoreManager Instance { get; private set; }

        private void Awake()
        {
            // Keeps a single instance; a later duplicate destroys its own GameObject.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void InitializeStore()
        {
            // Every type must be initialized before SelectTab, which reads Items and
            // DefaultItemId.
            for (int i = 0; i < typeDatas.Count; i++)
            {
                typeDatas[i].Initialize(i);
            }
            SelectTab(0);
            
            //Events
            buyButton.onClick.AddListener(() =>
            {
                // Gold is checked here at click time because PurchaseItem does not check it. Each
                // InitializeStore call adds another listener, so it should run once.
                if (GameManager.Instance.GoldCount >= _selectedStoreItem.price)
                {
                    PurchaseItem(_selectedStoreItem);
                }
            });

            coinRewardButton.onClick.AddListener(() =>
            {
                AnalyticsManager.instance.FreeGoldButtonClicked();
                // The 75 gold is granted only in the rewarded-ad completion callback, not when the
                // button is pressed.
                AdManager.instance.showRewarded(() =>
                {
                    GameManager.Instance.GoldCount += 75;
                    AnalyticsManager.instance.FreeGoldButtonCompleted();
                });
            });
        }

        private void OnEnable()
        {
            // The reward button starts visible only when an ad is ready; AdManager_OnRewardedReady
            // shows it later.
            if (storeModel)
            {
                coinRewardButton.gameObject.SetActive(AdManager.instance.isRewardedReady());
                storeModel.gameObject.SetActive(true);
            }

            // Paired with the removals in OnDisable, so a disabled store stops reacting to gold
            // and ad events.
            GameManager.GoldCountChanged += GameManager_GoldCountChanged;
            AdManager.OnRewardedReady += AdManager_OnRewardedReady;
        }

        private void OnDisable()
        {
            if (storeModel)
                storeModel.gameObject.SetActive(false);
            GameManager.GoldCountChanged -= GameManager_GoldCountChanged;
            AdManager.OnRewardedReady -= AdManager_OnRewardedReady;
        }

        private void GameManager_GoldCountChanged(int goldCount)
        {
            UpdateUi();
        }

        #region SCROLLS

        public void SelectTab(int tabIndex)
        {
            // The preview is reset to the saved character and T-shirt with no animation, so a
            // preview from the previous tab does not linger.
            storeModel.SetActiveCharacter(CharacterInUse());
            var texture = GetItemWithData(StoreItemType.Tshirt, ItemIdInUse(StoreItemType.Tshirt)).tshirtTexture;
            storeModel.SetCharacterTexture(texture);
            storeModel.StopAnimation();
            for (int i = 0; i < typeDatas.Count; i++)
            {
                var tab = typeDatas[i].tab;
                var container = typeDatas[i].itemContainer;

                var isSelected = i == tabIndex;

                if (isSelected)
                {
                    //set items
                    var itemList = typeDatas[i].Items;
                    var itemIdInUse = ItemIdInUse(typeDatas[i].type);
                    foreach (var storeItemScript in itemList)
                    {
                        if (itemIdInUse == storeItemScript.itemId)
                        {
                            // The in-use item goes through OnItemClicked, which previews and marks
                            // it selected and hides the buy button when it is owned.
                            OnItemClicked(storeItemScript);
                        }
                        storeItemScript.UpdateUi();
                    }
                }
                
                tab.GetComponent<Image>().color = isSelected ? selectedTabColor : unselectedTabColor;
                tab.GetComponent<RectTransform>().sizeDelta = isSelected ? selectedTabSize : unselectedTabSize;

                container.SetActive(isSelected);
                
                //scroll container fix
                var rectTransform = container.transform.GetChild(0).GetComponent<RectTransform>();
                var top = rectTransform.offsetMax.y;
                rectTransform.offsetMax = Vector2.zero;
                rectTransform.offsetMin += Vector2.down * top;
            }
        }

        public void OnItemClicked(StoreItemScript storeItem)
        {
            //select item
            var isItemPurchased = IsItemPurchased(storeItem);
            // Owned items become the item in use as soon as they are clicked; unowned ones are
            // only previewed, and the buy button is shown.
            if (isItemPurchased)
            {
                UseItem(storeItem);
            }

            buyButton.gameObject.SetActive(!isItemPurchased);
            SelectItem(storeItem);
        }

        private static void UseItem(StoreItemScript storeItem)
        {
            // One int key per item type, so each type keeps its own in-use id.
            PlayerPrefs.SetInt(PlayerPrefKeys.StoreItemInUse(storeItem.itemType), storeItem.itemId);
        }

        public Texture TshirtInUse()
        {
            return GetItemWithData(StoreItemType.Tshirt, ItemIdInUse(StoreItemType.Tshirt)).tshirtTexture;
        }

        public int AnimationInUse()
        {
            return GetItemWithData(StoreItemType.Animation, ItemIdInUse(StoreItemType.Animation)).animationClipId;
        }

        public int CharacterInUse()
        {
            return GetItemWithData(StoreItemType.Character, ItemIdInUse(StoreItemType.Character)).characterPrefabId;
        }

        public static int ItemIdInUse(StoreItemType itemType)
        {
            // Static but reads Instance, so the manager must be awake and the type must be present
            // in typeDatas. With no saved value, the type's DefaultItemId is returned.
            var itemIdInUse = Instance.typeDatas.Find(itemTypeData => itemTypeData.type == itemType).DefaultItemId;
            return PlayerPrefs.GetInt(PlayerPrefKeys.StoreItemInUse(itemType), itemIdInUse);
        }


        private void SelectItem(StoreItemScript storeItemScript)
        {
            // Previews by type; only these three types are handled, and any other value throws.
            switch (storeItemScript.itemType)
            {
                case StoreItemType.Tshirt:
                    storeModel.SetCharacterTexture(storeItemScript.tshirtTexture);
                    break;
                case StoreItemType.Animation:
                    storeModel.PlayAnimation(storeItemScript.animationClipId);
                    break;
                case StoreItemType.Character:
                    storeModel.SetActiveCharacter(storeItemScript.characterPrefabId);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            var typeData = typeDatas.Find(data => data.type == storeItemScript.itemType);
            foreach (var itemScript in typeData.Items)
            {
                // Only the item whose id matches the clicked one is marked selected among that
                // type's items.
                itemScript.ItemSelected(itemScript.itemId == storeItemScript.itemId);
            }

            // Stored for the buy button and UpdateUi, which read its price and type.
            _selectedStoreItem = storeItemScript;
            UpdateBuyButton();
        }
        #endregion
        
        #region ITEMS

        public StoreItemScript GetItemWithData(StoreItemType itemType, int itemId)
        {
            // Returns null when no item of the type has the id. TshirtInUse, AnimationInUse,
            // CharacterInUse and SelectTab then fail on the member access, so saved ids must match
            // existing items.
            return typeDatas.Find(typeData => typeData.type == itemType).Items.Find(itemScript => itemScript.itemId == itemId);
        }
        
        #endregion

        public static bool IsItemPurchased(StoreItemScript itemScript)
        {
            // Free items and the flagged default always count as owned, without any saved record.
            if (itemScript.price == 0 || itemScript.defaultItem)
            {
                return true;
            }

            var purchasedItems = PlayerPrefs.GetString(PlayerPrefKeys.PurchasedStoreItems(itemScript.itemType));
            // Ids are stored wrapped in underscores, for example "_3__17_". Searching for "_3_"
            // matches id 3 but not 13 or 31, because the underscores bound the digits.
            return purchasedItems.Contains($"_{itemScript.itemId}_");
        }

        public void PurchaseItem(StoreItemScript storeItem)
        {
            // The bought item is put in use at once, and the type's entries and the buy button are
            // refreshed.
            GameManager.Instance.GoldCount -= storeItem.price;
            var purchasedItems = PlayerPrefs.GetString(PlayerPrefKeys.PurchasedStoreItems(storeItem.itemType));
            purchasedItems += $"_{storeItem.itemId}_";
            PlayerPrefs.SetString(PlayerPrefKeys.PurchasedStoreItems(storeItem.itemType), purchasedItems);

            buyButton.gameObject.SetActive(false);
            UseItem(storeItem);
            UpdateUi();
        }

        private void UpdateUi()
        {
            // Needs _selectedStoreItem to be set, since it picks the type to refresh from that
            // item; while enabled, it runs on every gold change.
            var typeData = typeDatas.Find(data => data.type == _selectedStoreItem.itemType);
            foreach (var itemScript in typeData.Items)
            {
                itemScript.UpdateUi();
            }
            UpdateBuyButton();
        }

        private void UpdateBuyButton()
        {
            var price = _selectedStoreItem.price;
            buyButtonPriceText.text = price.ToString();
            // When the player cannot afford the price, the button is disabled rather than hidden.
            buyButton.interactable = price <= GameManager.Instance.GoldCount;
        }

        private void AdManager_OnRewardedReady()
        {
            coinRewardButton.gameObject.SetActive(true);
        }
    }

    [Serializable]
    public class ColorData
    {
        public Sprite icon;
        public Sprite smallIcon;
        public Color color;
    }
}
