/*
 * Singleton that applies themes from a list to materials and chooses which of three background
 * planes is shown. Start applies the new or the old theme set, depending on a FirebaseController
 * flag, then applies the remote background type. ChangeTheme and ChangeNewTheme share one index
 * that advances after each call and wraps around each list, so repeated calls step through themes
 * in order. Materials are edited in place, so every renderer using them changes together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public GameObject bgPlaneTileTexture;
    public GameObject bgPlaneOneColor;
    public GameObject bgPlaneGradinet;


    public List<LevelTheme> themes;
    private int themeIndex = 0;

    //old theme
    public Material sideMaterial;
    public Material groundMaterial;
    public Material bgMaterialTileTexture;
    public Material bgMaterialOneColor;
    public Material bgMaterialGradient;

    //new theme
    public List<LevelNewTheme> newThemes;
    public Material newGroundMaterial;
    public Material newSideLineMaterial;
    public Material newCapsuleMaterial;
    public Material newBgMaterialTileTexture;
    public Material newBgMaterialOneColor;
    public Material newBgMaterialGradient;
    public int fakeIndex = 0;

    public static ThemeManager instance;
    /// <summary>
    /// Set when a background type outside 0..2 picked a random plane; Awake clears it.
    /// </summary>
    public bool randomBG;
    
    //arrows
    public List<Sprite> greenArrows;
    public List<Sprite> blueArrows;
    public List<Sprite> redArrows;

    private void Awake()
    {
        instance = this;
        randomBG = false;
    }

    public void ChangeBackgroundType(int type)
    {
        // The custom background setting turns this method off, which leaves
        // SettingsManager.ChangeBG in charge of the planes.
        if(SettingsManager.instance != null && SettingsManager.instance.useCustomBG)
            return;
        
        if (type == 0)
        {
            bgPlaneTileTexture.SetActive(true);
            bgPlaneOneColor.SetActive(false);
            bgPlaneGradinet.SetActive(false);
        }
        else if (type == 1)
        {
            bgPlaneTileTexture.SetActive(false);
            bgPlaneOneColor.SetActive(true);
            bgPlaneGradinet.SetActive(false);
        }
        else if (type == 2)
        {
            bgPlaneTileTexture.SetActive(false);
            bgPlaneOneColor.SetActive(false);
            bgPlaneGradinet.SetActive(true);
        }
        else
        {
            randomBG = true;
            var bgType = Random.Range(0, 3);
            bgPlaneTileTexture.SetActive(bgType==0);
            bgPlaneOneColor.SetActive(bgType==1);
            bgPlaneGradinet.SetActive(bgType==2);
        }
    }

    private void Start()
    {
        if (FirebaseController.NewTheme)
        {
            ChangeNewTheme();
        }
        else
        {
            ChangeTheme();  
        }
        
        ChangeBackgroundType(FirebaseController.BackgroundType);
    }

    public void ChangeTheme()
    {
        // Modulo wraps the shared index: with 4 themes, index 5 uses theme 1. An empty list makes
        // the modulo throw.
        var theme = themes[themeIndex % themes.Count];
        
        sideMaterial.mainTexture = theme.sideTexture;
        groundMaterial.mainTexture = theme.groundTexture;
        bgMaterialTileTexture.mainTexture = theme.bgTexture;

        // The one-color background sets all four color stops to the same color.
        bgMaterialOneColor.SetColor("_OverTopColor", theme.onlyOneColor);
        bgMaterialOneColor.SetColor("_GradientTopColor", theme.onlyOneColor);
        bgMaterialOneColor.SetColor("_GradientBottomColor", theme.onlyOneColor);
        bgMaterialOneColor.SetColor("_BelowBottomColor", theme.onlyOneColor);
        
        // The top color also fills above the gradient, and the bottom color fills below it.
        bgMaterialGradient.SetColor("_OverTopColor", theme.gradientTopColor);
        bgMaterialGradient.SetColor("_GradientTopColor", theme.gradientTopColor);
        bgMaterialGradient.SetColor("_GradientBottomColor", theme.gradientBottomColor);
        bgMaterialGradient.SetColor("_BelowBottomColor", theme.gradientBottomColor);
        themeIndex++;
    }

    public void ChangeNewTheme()
    {
        var theme = newThemes[themeIndex % newThemes.Count];
        
        // New themes set flat colors on ground, side lines and capsules instead of textures; only
        // the tiled background still takes a texture.
        newGroundMaterial.color = theme.groundColor;
        newSideLineMaterial.color = theme.sideLineColor;
        newCapsuleMaterial.color = theme.capsuleColor;
        newBgMaterialTileTexture.mainTexture = theme.bgTexture;
        
        newBgMaterialOneColor.SetColor("_OverTopColor", theme.onlyOneColor);
        newBgMaterialOneColor.SetColor("_GradientTopColor", theme.onlyOneColor);
        newBgMaterialOneColor.SetColor("_GradientBottomColor", theme.onlyOneColor);
        newBgMaterialOneColor.SetColor("_BelowBottomColor", theme.onlyOneColor);
        
        newBgMaterialGradient.SetColor("_OverTopColor", theme.gradientTopColor);
        newBgMaterialGradient.SetColor("_GradientTopColor", theme.gradientTopColor);
        newBgMaterialGradient.SetColor("_GradientBottomColor", theme.gradientBottomColor);
        newBgMaterialGradient.SetColor("_BelowBottomColor", theme.gradientBottomColor);
        // This index is shared with ChangeTheme, so switching theme sets continues from the same
        // position.
        themeIndex++;
    }
}
