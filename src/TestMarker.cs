/*
 * A red bar as wide as the screen that hangs from gameY, moved by the scroll offset.
 */
using UnityEngine;

public class TestMarker : FSprite
{
    public float gameY;

    public TestMarker() : base(Futile.whiteElement)
    {
        width = Futile.screen.width;
        height = 5;
        anchorY = 1;
        color = Color.red;
    }

    public void Update(float offsetY)
    {
        y = gameY - offsetY;
    }
}
