/*
 * Holds an arrow's direction and sets the sprite on its SpriteRenderer when asked.
 */
using UnityEngine;

public class DirectionArrow : MonoBehaviour
{
    public ArrowDirection direction;
    private SpriteRenderer _renderer;

    private void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }
    public void SetArrowSprite(Sprite arrowAprite)
    {
        // A manager's Start may call this before this Start runs, so the renderer is fetched on
        // demand.
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }
        _renderer.sprite = arrowAprite;
    }
}
