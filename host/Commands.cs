using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// The typed commands, one a line (the README lists them). Run returns what to print; an unknown
/// command or name gives an error line and the loop goes on. Input is handled in a frame, as the
/// engine's event system does, so the screen after it shows the frame's outcome.
/// </summary>
public class Commands
{
    private readonly Scene scene;

    public bool Quit { get; private set; }

    public Commands(Scene scene)
    {
        this.scene = scene;
    }

    public string Run(string line)
    {
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        var rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click" when rest == "Ad":
                    return AfterInput(ClickAd(), "clicked Ad");
                case "click" when words.Length >= 2:
                    return AfterInput(UiDriver.Click(rest), "clicked " + rest);
                case "type" when words.Length >= 2:
                    var text = rest.Substring(words[1].Length).Trim();
                    return AfterInput(UiDriver.Type(words[1], text), $"typed \"{text}\" into {words[1]}");
                case "toggle" when words.Length == 3 && (words[2] == "on" || words[2] == "off"):
                    return AfterInput(UiDriver.Toggle(words[1], words[2] == "on"), $"{words[1]} {words[2]}");
                case "slide" when words.Length == 3:
                    return AfterInput(UiDriver.Slide(words[1], Number(words[2])), $"{words[1]} = {words[2]}");
                case "tap" when words.Length == 1:
                    EngineLoop.Tap();
                    EngineLoop.Frame();
                    return "tapped";
                case "wait" when words.Length == 2:
                    EngineLoop.Run(Number(words[1]));
                    return $"waited {words[1]} s (time {Time.time.ToString("0.00", CultureInfo.InvariantCulture)})";
                case "screen" when words.Length == 1:
                    return UiDriver.Screen() + View() + StoreModel() + Lobby() + Racers();
                case "menu" when words.Length >= 3:
                    return Menu(words[1], rest.Substring(words[1].Length).Trim());
                case "quit" when words.Length == 1:
                    Quit = true;
                    return "bye";
                default:
                    return "error: unknown command: " + line.Trim();
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return $"error: {e.GetType().Name}: {e.Message}";
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>After input that was taken, one frame runs; an error is returned as it is.</summary>
    private static string AfterInput(string error, string done)
    {
        if (error != null)
        {
            return error;
        }
        EngineLoop.Frame();
        return done;
    }

    /// <summary>The viewer's click on the ad network's view of the rewarded ad that shows.</summary>
    private static string ClickAd()
    {
        var ad = (RewardedAd)SerializedFields.Get(AdManager.instance, "_rewardedAd");
        if (!ad.IsShowing)
        {
            return "no ad shows";
        }
        ad.Click();
        return null;
    }

    /// <summary>The level tools' path methods, which the editor offers beside the [ContextMenu] items.</summary>
    private static readonly string[] LevelTools = { "CalculatePaths", "CalculateJumpPath", "ResetPath" };

    /// <summary>
    /// Runs a [ContextMenu] item of any component of a live object, as the editor does, or one of
    /// the level tools' path methods; nothing else.
    /// </summary>
    private static string Menu(string objectName, string item)
    {
        bool found = false;
        foreach (var component in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (component.gameObject.name != objectName)
            {
                continue;
            }
            found = true;
            var method = component.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetParameters().Length == 0
                    && (m.GetCustomAttribute<ContextMenu>()?.menuItem == item || m.IsPublic && m.Name == item && LevelTools.Contains(item)));
            if (method != null)
            {
                method.Invoke(component, null);
                return $"ran {component.GetType().Name}.{method.Name} on {objectName}";
            }
        }
        return found ? $"error: {objectName} has no menu item {item}" : $"error: no live object named {objectName}";
    }

    /// <summary>
    /// What the 3D view shows: the ground, the background plane, the props, the light's shadows,
    /// the camera distance and the direction arrows' colour set.
    /// </summary>
    private string View()
    {
        var theme = scene.Theme;
        var newTheme = FirebaseController.NewTheme;
        var ground = newTheme ? "colour " + Hex(theme.newGroundMaterial.color) : "texture " + Name(theme.groundMaterial.mainTexture);
        var background = "gradient";
        if (theme.bgPlaneTileTexture.activeSelf)
        {
            background = "tile " + Name((newTheme ? theme.newBgMaterialTileTexture : theme.bgMaterialTileTexture).mainTexture);
        }
        else if (theme.bgPlaneOneColor.activeSelf)
        {
            background = "one colour " + Hex((newTheme ? theme.newBgMaterialOneColor : theme.bgMaterialOneColor).GetColor("_GradientTopColor"));
        }
        var level = (Level)SerializedFields.Get(scene.GameManager, "currentLevel");
        var props = level != null && level.props.activeInHierarchy ? "on" : "off";
        var shadows = scene.Light.shadows == LightShadows.None ? "none" : "soft";
        var arrow = level?.GetComponentInChildren<SpriteRenderer>()?.sprite;
        var arrows = theme.greenArrows.Contains(arrow) ? "green" : theme.blueArrows.Contains(arrow) ? "blue" : theme.redArrows.Contains(arrow) ? "red" : "none";
        return $"view: ground {ground}; background {background}; props {props}; shadows {shadows}; camera z {OneDecimal(scene.Camera.transform.position.z)}; arrows {arrows}\n";
    }

    /// <summary>
    /// The store's preview model, while the store is open: the character shown, its shirt and the
    /// animation it plays.
    /// </summary>
    private string StoreModel()
    {
        if (!scene.Store.gameObject.activeInHierarchy)
        {
            return "";
        }
        var model = scene.StoreModel;
        var shown = model.characters.FirstOrDefault(c => c.gameObject.activeSelf);
        var anim = ((CharacterBase)SerializedFields.Get(model, "activeCharacter")).GetAnim();
        return $"store model: character {(shown != null ? shown.name : "none")} shirt {Name(model.material.mainTexture)} "
            + $"animation {anim.CurrentState} DanceType {anim.GetFloat("DanceType")}\n";
    }

    /// <summary>
    /// The lobby platform, while it shows: the names over the slots and the loading bar's width.
    /// </summary>
    private string Lobby()
    {
        if (!scene.LobbyPlatform.activeInHierarchy)
        {
            return "";
        }
        var names = scene.LobbyPlatform.GetComponentsInChildren<GameUI.SearchingPlayer>().Select(slot => slot.playerName.text);
        var bar = scene.Ui.searchUi.loadingBar.rectTransform.sizeDelta.x;
        return $"lobby: {string.Join(", ", names.Select(n => n.Length > 0 ? n : "..."))}; loading bar {OneDecimal(bar)}\n";
    }

    /// <summary>
    /// The racers taking part: name, position, state, lap, rank, character and shirt, and the marks
    /// over the runner.
    /// </summary>
    private string Racers()
    {
        var text = new StringBuilder();
        foreach (var racer in scene.Players.Where(p => p.PlayerIsActive()))
        {
            var p = racer.transform.position;
            var character = (CharacterBase)SerializedFields.Get(racer, "activeCharacter");
            var shirt = ((Material)SerializedFields.Get(racer, "playerMaterial")).mainTexture;
            text.Append($"racer {racer.GetPlayerName()}: pos ({OneDecimal(p.x)}, {OneDecimal(p.y)}) state {racer.GetState()} lap {racer.GetLapCount()} rank {racer.GetPlayerRank()}"
                + $" character {character.name} shirt {Name(shirt)}");
            // The active character carries the marks; a racer whose character is hidden is eliminated.
            if (!character.gameObject.activeSelf)
            {
                text.AppendLine(" eliminated");
                continue;
            }
            var marks = new List<string>();
            if (((GameObject)SerializedFields.Get(character, "crown")).activeSelf)
            {
                marks.Add("crown");
            }
            if (((GameObject)SerializedFields.Get(character, "skull")).activeSelf)
            {
                marks.Add("skull");
            }
            var rank = (TextMeshPro)SerializedFields.Get(character, "rankField");
            if (rank.gameObject.activeSelf)
            {
                marks.Add("rank label " + rank.text);
            }
            text.AppendLine(" marks " + (marks.Count > 0 ? string.Join(" ", marks) : "none"));
        }
        return text.ToString();
    }

    private static string Name(UnityEngine.Object asset)
    {
        return asset != null ? asset.name : "none";
    }

    private static string Hex(Color colour)
    {
        return "#" + ColorUtility.ToHtmlStringRGB(colour);
    }

    private static string OneDecimal(float value)
    {
        // Rounded first, so a value just under zero does not print as -0.0.
        return (MathF.Round(value * 10) / 10 + 0f).ToString("0.0", CultureInfo.InvariantCulture);
    }
}
