/*
 * xUnit tests of menus, the store, settings, ads, themes and the bonus level, driven through
 * TestGame and UiDriver on a fresh scene. Private fields are read with SerializedFields.Get.
 * UiDriver's Click, Type, Toggle and Slide return null when the action went through, and a message
 * such as "BuyButton is not interactable" or "FreeGoldButton is hidden" when it did not. The
 * asserts rely on that. Store purchases are checked through the change in GameManager.GoldCount,
 * and persistence through prefs files passed to TestGame.Start. Each test ends with
 * EngineLoop.Errors empty.
 */
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using GameUI;
using TMPro;
using UnityEngine;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Reads the runner's private "characters" list. Single throws unless exactly one character
    /// object is active, so this fails fast if a swap leaves none or two.
    /// </summary>
    private static CharacterBase Active(Controller runner) =>
        ((List<CharacterBase>)SerializedFields.Get(runner, "characters")).Single(c => c.gameObject.activeSelf);

    private static GameObject Crown(Controller runner) => (GameObject)SerializedFields.Get(Active(runner), "crown");

    /// <summary>
    /// Looks a store item up by its object name and returns its use label, such as "Use" or "Item
    /// in Use".
    /// </summary>
    private static string Use(string item) => Object.FindObjectsOfType<StoreItemScript>().Single(i => i.name == item).useText.text;


    /// <summary>
    /// Uses the GameManager's lapCount instead of a fixed three, then runs 3 s so the win has been
    /// handled.
    /// </summary>
    private static void Win(Controller player)
    {
        for (var lap = 0; lap < GameManager.Instance.lapCount; lap++) TestGame.FinishLap(player);
        EngineLoop.Run(3f);
    }

    [Fact]
    public void StartUpAppliesTheFirstThemeOneBackgroundAndArrowsOfOneColour()
    {
        var t = TestGame.Start().Theme;
        Assert.Same(t.themes[0].groundTexture, t.groundMaterial.mainTexture);
        Assert.Same(t.themes[0].bgTexture, t.bgMaterialTileTexture.mainTexture);
        // Exactly one of the three background planes may be active at start-up.
        Assert.Single(new[] { t.bgPlaneTileTexture, t.bgPlaneOneColor, t.bgPlaneGradinet }, p => p.activeSelf);
        var arrows = Object.FindObjectsOfType<DirectionArrow>();
        // The arrows must cover three distinct directions. Every arrow's sprite must come from the
        // same colour list, indexed by its direction.
        Assert.Equal(3, arrows.Select(a => a.direction).Distinct().Count());
        Assert.Contains(new[] { t.greenArrows, t.blueArrows, t.redArrows },
            list => arrows.All(a => a.GetComponent<SpriteRenderer>().sprite == list[(int)a.direction]));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NicknameIsSavedShownInTheLobbyAndOverTheRunnerAndKeptAfterARestart()
    {
        var prefs = TestGame.NewPrefsFile();
        var s = TestGame.Start(prefs);
        Assert.Null(UiDriver.Type("NicknameInput", "Ann"));
        TestGame.Play();
        Assert.Equal("Ann", s.LobbyPlatform.GetComponentsInChildren<SearchingPlayer>(true)[0].playerName.text);
        Assert.Equal("Ann", ((TextMeshPro)SerializedFields.Get(s.Player, "nameField")).text);
        Assert.Empty(EngineLoop.Errors);
        TestGame.Start(prefs);
        Assert.True(TestGame.Shows("input NicknameInput: \"Ann\""));
    }

    [Fact]
    public void StoreTabsPreviewItemsEquipOwnedOnesAndBuyOnlyWhenGoldCovers()
    {
        var s = TestGame.Start();
        TestGame.Click("StoreButton");
        Assert.False(s.Camera.enabled);
        // Opening the store turns the main camera off. Previewing a shirt puts its texture on the
        // model even though it cannot be bought yet.
        TestGame.Click("Tshirt_Blue");
        Assert.Same(s.Shirts[2], s.StoreModel.material.mainTexture);
        Assert.Equal("BuyButton is not interactable", UiDriver.Click("BuyButton"));
        TestGame.Click("CharacterTab");
        // Switching tabs puts the equipped shirt's texture back on the preview.
        Assert.Same(s.Shirts[0], s.StoreModel.material.mainTexture);
        TestGame.Click("Character_Robot");
        Assert.Equal(new[] { 2 }, s.StoreModel.characters.Where(c => c.gameObject.activeSelf).Select(c => c.id));
        TestGame.Click("AnimationTab");
        TestGame.Click("Dance_Spin");
        var anim = s.StoreModel.characters[0].GetAnim();
        // Both values are compared in one tuple, with the float boxed, so a single assert covers
        // the state and the DanceType parameter (1 for Dance_Spin).
        Assert.Equal(("Dance Tree", (object)1f), (anim.CurrentState, (object)anim.GetFloat("DanceType")));
        // With 49 gold the purchase is refused and gold is unchanged; with 60 it goes through and
        // leaves 10, so the item costs 50.
        GameManager.Instance.GoldCount = 49;
        Assert.NotNull(UiDriver.Click("BuyButton"));
        Assert.Equal(49, GameManager.Instance.GoldCount);
        Assert.NotNull(UiDriver.Click("Character_Robot"));
        GameManager.Instance.GoldCount = 60;
        TestGame.Click("BuyButton");
        Assert.Equal(10, GameManager.Instance.GoldCount);
        Assert.Equal("Item in Use", Use("Dance_Spin"));
        Assert.Equal("Use", Use("Dance_Wave"));
        // An item already owned is equipped by clicking it, which also hides the buy button.
        TestGame.Click("Dance_Wave");
        Assert.Equal("Item in Use", Use("Dance_Wave"));
        Assert.False(s.Store.buyButton.gameObject.activeSelf);
        // The Tshirt items are remapped so that prefab id = 2 - itemId: item 0 uses prefab 2, item
        // 1 prefab 1, item 2 prefab 0. The equipped shirt must then show prefab 2 in the tab's
        // preview.
        foreach (var item in s.Store.typeDatas[2].Items) item.characterPrefabId = 2 - item.itemId;
        TestGame.Click("TshirtTab"); // the tab's preview shows the equipped item's character prefab
        Assert.Equal(new[] { 2 }, s.StoreModel.characters.Where(c => c.gameObject.activeSelf).Select(c => c.id));
        TestGame.Click("CloseStoreButton");
        Assert.True(s.Camera.enabled && TestGame.Shows("button PlayButton (pressable)"));
        Assert.False(s.StoreModel.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheRunnerWearsTheEquippedShirtCharacterAndDance()
    {
        var s = TestGame.Start();
        GameManager.Instance.GoldCount = 300;
        TestGame.Click("StoreButton");
        // Only names with an underscore are items and get bought; the tabs are just clicked. The
        // three purchases take 300 down to 50, 250 in all.
        foreach (var item in new[] { "Tshirt_Red", "AnimationTab", "Dance_Robot", "CharacterTab", "Character_Ninja" })
        {
            TestGame.Click(item);
            if (item.Contains('_')) TestGame.Click("BuyButton");
        }
        Assert.Equal(50, GameManager.Instance.GoldCount);
        TestGame.Click("CloseStoreButton");
        TestGame.Play();
        // In the race the runner wears the red shirt (Shirts[1]) and the Ninja character (id 1).
        // After the win it plays the Robot dance, DanceType 2, through the "Dance" trigger.
        Assert.Same(s.Shirts[1], ((Material)SerializedFields.Get(s.Player, "playerMaterial")).mainTexture);
        Assert.Equal(1, Active(s.Player).id);
        Win(s.Player);
        Assert.Equal(2f, Active(s.Player).GetAnim().GetFloat("DanceType"));
        Assert.Equal("Dance", Active(s.Player).GetAnim().LastTrigger);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FreeGoldAppearsWithAReadyAdAndAddsSeventyFiveOnceTheVideoEnds()
    {
        TestGame.Start();
        TestGame.Click("StoreButton");
        // The button stays hidden until the ad has loaded, which it has after 1.1 s.
        Assert.Equal("FreeGoldButton is hidden", UiDriver.Click("FreeGoldButton"));
        EngineLoop.Run(1.1f);
        Adjust.TrackedTokens.Clear();
        // Two quick clicks, yet no gold and no tracking token after 2.8 s. Only a click on the ad
        // itself records the click token. After the video the gold is 75, not 150, so the reward
        // is paid once.
        TestGame.Click("FreeGoldButton");
        TestGame.Click("FreeGoldButton");
        EngineLoop.Run(2.8f);
        Assert.Equal(0, GameManager.Instance.GoldCount);
        Assert.Empty(Adjust.TrackedTokens);
        ((RewardedAd)SerializedFields.Get(AdManager.instance, "_rewardedAd")).Click(); // the viewer clicks the ad
        Assert.Equal(new[] { "REWARDED_CLICK_EVENT_TOKEN" }, Adjust.TrackedTokens);
        EngineLoop.Run(5f);
        Assert.Equal(75, GameManager.Instance.GoldCount);
        Assert.True(TestGame.Shows("text MenuGoldText: \"75\""));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SettingsTogglesDriveModePropsShadowsIndicatorAndEliminationNotice()
    {
        var s = TestGame.Start();
        TestGame.Click("SettingsButton");
        // All three toggles are switched on before Play: soft shadows, battle royale with five
        // runners, and the level's props shown.
        foreach (var name in new[] { "GameModeToggle", "PropsToggle", "ShadowToggle" }) Assert.Null(UiDriver.Toggle(name, true));
        Assert.Equal(LightShadows.Soft, s.Light.shadows);
        TestGame.Play();
        Assert.Equal(GameManager.GameMode.battleRoyale, GameManager.Instance.gameMode);
        Assert.Equal(5, GameManager.Instance.GetActivePlayers().Count);
        Assert.True(Object.FindObjectOfType<Level>().props.activeSelf);
        EngineLoop.Run(0.5f);
        // No crown and no elimination notice until their toggles are switched on mid-race; after
        // 0.5 s exactly one runner wears a crown.
        Assert.DoesNotContain(s.Players, p => Crown(p).activeSelf);
        Assert.False(s.Ui.gamePlayUi.eliminateGo.activeSelf);
        Assert.Null(UiDriver.Toggle("IndicatorToggle", true));
        Assert.Null(UiDriver.Toggle("EliminatePlayerToggle", true));
        EngineLoop.Run(0.5f);
        Assert.Single(s.Players, p => Crown(p).activeSelf);
        Assert.EndsWith("will be eliminated", s.Ui.gamePlayUi.eliminateText.text);
        Assert.Null(UiDriver.Toggle("ShadowToggle", false));
        Assert.Equal(LightShadows.None, s.Light.shadows);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SettingsCameraThemeBackgroundOnePlayerAndAiLevel()
    {
        var s = TestGame.Start();
        var t = s.Theme;
        // FirebaseController.NewTheme is static and outlives this test, so the finally sets it
        // back to false whether or not an assert fails.
        try
        {
            TestGame.Click("SettingsButton");
            // The AI level starts at 5 here; the one-player win later raises it to 6.
            Assert.True(TestGame.Shows("text AiLevelText: \"AI Level: 5\""));
            // After one frame, a slider value of 30 shows in the label and puts the camera at z =
            // -30.
            Assert.Null(UiDriver.Slide("CameraSlider", 30));
            EngineLoop.Frame();
            Assert.True(TestGame.Shows("text DistanceText: \"Camera distance: 30\""));
            Assert.Equal(-30f, s.Camera.transform.position.z);
            TestGame.Click("ChangeThemeButton");
            Assert.Same(t.themes[1].groundTexture, t.groundMaterial.mainTexture);
            Assert.Null(UiDriver.Toggle("OldThemeToggle", false));
            TestGame.Click("ChangeThemeButton");
            Assert.Equal(t.newThemes[0].groundColor, t.newGroundMaterial.color);
            var planes = new[] { t.bgPlaneTileTexture, t.bgPlaneOneColor, t.bgPlaneGradinet };
            // Click i makes only plane i % 3 active, so the fourth click (i = 3) comes back to the
            // tile-texture plane.
            for (var i = 0; i < 4; i++)
            {
                TestGame.Click("ChangeBGButton");
                Assert.Equal(Enumerable.Range(0, 3).Select(p => p == i % 3), planes.Select(p => p.activeSelf));
            }
            Assert.Null(UiDriver.Toggle("CustomBGToggle", true));
            // With the custom-background toggle on, asking for type 2 must leave the tile-texture
            // plane active.
            t.ChangeBackgroundType(2);
            Assert.True(t.bgPlaneTileTexture.activeSelf);
            // With one player only the player runs, and a win still counts toward the AI level.
            Assert.Null(UiDriver.Toggle("OnePlayerToggle", true));
            TestGame.Play();
            Assert.Single(GameManager.Instance.GetActivePlayers());
            Win(s.Player);
            TestGame.Click("MainMenuButton");
            TestGame.Click("SettingsCloseButton");
            TestGame.Click("SettingsButton");
            Assert.True(TestGame.Shows("text AiLevelText: \"AI Level: 6\""));
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            FirebaseController.NewTheme = false;
        }
    }

    [Fact]
    public void RateUsPanelShowsAfterThreeGamesAndOpensTheStorePage()
    {
        var s = TestGame.Start();
        TestGame.Play();
        // The panel stays hidden through the first two wins and appears after the third; the next
        // match between wins runs 4 s so each race has started.
        for (var game = 1; game <= 3; game++)
        {
            Assert.False(s.RateUsPanel.activeSelf);
            Win(s.Player);
            if (game < 3)
            {
                TestGame.Click("NextMatchButton");
                EngineLoop.Run(4f);
            }
        }
        Assert.True(s.RateUsPanel.activeSelf);
        Application.LastOpenedUrl = null;
        // Clearing LastOpenedUrl first ensures the asserted store URL was opened by this click.
        TestGame.Click("RateUsButton");
        Assert.Equal("https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID", Application.LastOpenedUrl);
        TestGame.Click("RateUsCloseButton");
        Assert.False(s.RateUsPanel.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BonusLevelAfterACompletedSeasonIsRunAloneOnTheBonusCoinsAndOfferedOnce()
    {
        var prefs = TestGame.NewPrefsFile();
        // FilePath is set before SetInt so the season 2 value lands in the fresh file that Start
        // then reads, which opens on the bonus level.
        PlayerPrefs.FilePath = prefs;
        PlayerPrefs.SetInt("CurrentSeason", 2);
        var s = TestGame.Start(prefs);
        Assert.True(TestGame.Shows("text BonusLevelTitle: \"Bonus Level\""));
        Assert.False(TestGame.Shows("CurrentSeasonText"));
        TestGame.Play();
        Assert.Equal(new[] { s.Player }, GameManager.Instance.GetActivePlayers());
        var level = Object.FindObjectOfType<Level>();
        Assert.True(level.bonusGoldPath.activeSelf && !level.normalGoldPath.activeSelf);
        EngineLoop.Run(2f);
        // Coins picked up become inactive, so the count of inactive bonus coins after 2 s is what
        // the player collected. The bonus screen and the gold must both show that count.
        var coins = level.bonusGoldPath.GetComponentsInChildren<Coin>(true).Count(c => !c.gameObject.activeSelf);
        Assert.True(coins > 0);
        Win(s.Player);
        Assert.True(TestGame.Shows($"text BonusCoinText: \"{coins}\""));
        Assert.Equal(coins, GameManager.Instance.GoldCount);
        // Leaving the bonus screen returns to the normal season menu. The bonus is not offered
        // again, and the next race has five runners on the normal coin path.
        TestGame.Click("BonusMenuButton");
        Assert.True(TestGame.Shows("button PlayButton (pressable)"));
        Assert.False(TestGame.Shows("BonusLevelTitle") || TestGame.Shows("BonusCoinText"));
        Assert.True(TestGame.Shows("text CurrentSeasonText: \"2\""));
        TestGame.Play();
        Assert.Equal(5, GameManager.Instance.GetActivePlayers().Count);
        Assert.True(Object.FindObjectOfType<Level>().normalGoldPath.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }
}
