/*
 * A ScriptableObject asset that maps textures to colors for lookup by texture.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
public class MaterialColorPair : ScriptableObject
{
    public List<MatColorPair> colors;
    public Color GetColorOfTexture(Texture texture)
    {
        // Linear search in list order, so with duplicate textures the first entry wins; a texture
        // with no entry gets red.
        foreach (MatColorPair colorPair in colors)
        {
            if (colorPair.texture == texture)
            {
                return colorPair.color;
            }
        }

        return Color.red;
    }
}

[System.Serializable]
public class MatColorPair
{
    public Texture texture;
    public Color color;
}
