using UnityEngine;

/// <summary>
/// Scene singleton giving AI runners a random character and mapping shirt textures to colours.
/// </summary>
public class AiSkinManager : MonoBehaviour
{
    public static AiSkinManager instance;

    public MaterialColorPair materialColorPair;
    [SerializeField] private int characterCount;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The int Random.Range excludes its max, so the id is 0 to characterCount - 1.
    /// </summary>
    public int GetCharacterId()
    {
        return Random.Range(0, characterCount);
    }
}
