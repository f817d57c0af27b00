/*
 * Serializable theme data for a level. The old theme uses textures for the sides and ground. The
 * new theme uses flat colors for ground, side lines and capsules.
 */
using UnityEngine;

[System.Serializable]
public class LevelTheme
{
    public Texture sideTexture;
    public Texture groundTexture;
    public Texture bgTexture;

    public Color onlyOneColor;
    public Color gradientTopColor;
    public Color gradientBottomColor;
}

[System.Serializable]
public class LevelNewTheme
{
    public Color groundColor;
    public Color sideLineColor;
    public Color capsuleColor;
    public Texture bgTexture;

    public Color onlyOneColor;
    public Color gradientTopColor;
    public Color gradientBottomColor;
}
