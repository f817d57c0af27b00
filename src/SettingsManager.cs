/*
 * Singleton behind a settings panel. Each method takes a toggle, slider or button value and writes
 * it into a public flag, or straight into GameManager, ThemeManager, the main camera or a
 * FirebaseController setting. Most toggles only store a bool for other code to read. Shadows, game
 * mode, player count, camera distance, theme and background act immediately. Enabling the panel
 * refreshes the AI level label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance;

    public bool useCustomMap;
    public TextMeshProUGUI distanceText;
    public bool useCustomTheme = false;
    public bool useProps = false;
    public bool useCustomBG = false;
    public bool showEliminatePlayer = false;
    public bool showShadow = false;
    public bool showIndicator = false;

    public TextMeshProUGUI aiLevelText;
    
    private int bgIndex = 0;
    public bool isOnePlayer = false;

    private void OnEnable()
    {
        aiLevelText.text = $"AI Level: {AILevels.Instance().CurrentAILevel}";
    }

    private void Awake()
    {
        instance = this;
    }

    public void ChangeCustomMapStatus(bool isOn)
    {
        useCustomMap = isOn;
    }

    public void ChangeCameraDistance(float value)
    {
        distanceText.text = "Camera distance: " + value;
        // Assumes the main camera carries a CameraFollower.
        Camera.main.gameObject.GetComponent<CameraFollower>().ChangeZDistance(value);
    }
    
    public void ChangeCustomThemeStatus(bool isOn)
    {
        useCustomTheme = isOn;
    }
    
    public void ChangeCustomBGStatus(bool isOn)
    {
        useCustomBG = isOn;
    }
    
    public void ChangeUsePropsStatus(bool isOn)
    {
        useProps = isOn;
    }
    
    public void ChangeEliminatePlayerStatus(bool isOn)
    {
        showEliminatePlayer = isOn;
    }
    
    public void ChangeShadowStatus(bool isOn)
    {
        showShadow = isOn;
        // Acts on the shared light right away: soft shadows when on, none when off.
        GameManager.Instance.lightSource.shadows = isOn ? LightShadows.Soft : LightShadows.None;
    }
    
    /// <summary>
    /// On selects battle royale and off selects fixed lap. The default mode is set to match.
    /// </summary>
    public void ChangeGameMode(bool isOn)
    {
        if (isOn)
        {
            GameManager.Instance.gameMode = GameManager.GameMode.battleRoyale;
            GameManager.Instance.defaultGameMode = GameManager.Instance.gameMode;
        }
        else
        {
            GameManager.Instance.gameMode = GameManager.GameMode.fixedLap;
            GameManager.Instance.defaultGameMode = GameManager.Instance.gameMode;
        }
    }
    
    public void ChangeOldTheme(bool isOn)
    {
        // The toggle is inverted: on selects the old theme.
        FirebaseController.NewTheme = !isOn;
    }
    
    public void ChangeIndicatorStatus(bool isOn)
    {
        showIndicator = isOn;
    }
    
    public void ChangeTheme()
    {
        // Follows the current theme flag. Both branches advance ThemeManager's shared theme index.
        if (FirebaseController.NewTheme)
        {
            ThemeManager.instance.ChangeNewTheme();
        }
        else
        {
            ThemeManager.instance.ChangeTheme();
        }
        
    }

    /// <summary>
    /// Unlike ThemeManager.ChangeBackgroundType, this ignores useCustomBG and always switches
    /// planes.
    /// </summary>
    public void ChangeBG()
    {
        // Cycles tile texture, one color and gradient on successive presses: bgIndex 0, 1 and 2
        // show those, and 3 wraps back to tile.
        var index = bgIndex % 3;
        if (index == 0)
        {
            ThemeManager.instance.bgPlaneTileTexture.SetActive(true);
            ThemeManager.instance.bgPlaneOneColor.SetActive(false);
            ThemeManager.instance.bgPlaneGradinet.SetActive(false);
        }
        else if (index == 1)
        {
            ThemeManager.instance.bgPlaneTileTexture.SetActive(false);
            ThemeManager.instance.bgPlaneOneColor.SetActive(true);
            ThemeManager.instance.bgPlaneGradinet.SetActive(false);
        }
        else if (index == 2)
        {
            ThemeManager.instance.bgPlaneTileTexture.SetActive(false);
            ThemeManager.instance.bgPlaneOneColor.SetActive(false);
            ThemeManager.instance.bgPlaneGradinet.SetActive(true);
        }
        
        bgIndex++;
    }

    public void OnePlayerToggle(bool isOn)
    {
        isOnePlayer = isOn;

        if (isOn)
        {
            // One active player also makes RankingManager hide its first row on the next reset.
            GameManager.Instance.activePlayerCount = 1;
        }
        else
        {
            // Turning single player off restores 5 players for fixed lap, or the remote battle
            // royale count otherwise. It reads the current mode, so change the mode first.
            if (GameManager.Instance.gameMode == GameManager.GameMode.fixedLap)
            {
                GameManager.Instance.activePlayerCount = 5;
            }
            else
            {
                GameManager.Instance.activePlayerCount = FirebaseController.BattleRoyalePlayerCount;
            }
        }
    }
}
