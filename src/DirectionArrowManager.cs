/*
 * Picks one of three theme arrow sprite lists at random on start and gives each listed arrow the
 * sprite matching its direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectionArrowManager : MonoBehaviour
{
    public List<DirectionArrow> arrows;
    private void Start()
    {
        // Integer Random.Range excludes the max, so num is 0, 1 or 2.
        var num = Random.Range(0, 3);

        var selection = new List<Sprite>();
        if (num == 0)
            selection = ThemeManager.instance.greenArrows;
        else if (num == 1)
            selection = ThemeManager.instance.blueArrows;
        else
            selection = ThemeManager.instance.redArrows;

        for (int i = 0; i < arrows.Count; i++)
        {
            // The direction's integer value indexes the list, so each sprite list must follow the
            // enum's order.
            arrows[i].SetArrowSprite(selection[(int)arrows[i].direction]);
        }
    }
}
