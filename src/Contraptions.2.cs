using UnityEngine;

using Random = UnityEngine.Random;

public class ContraptionSet
{
    /// <summary>
    /// The pools are never created in this constructor and must be assigned before any pattern
    /// calls GetObject.
    /// </summary>
    public ObjectPool<Path> paths;
    public ObjectPool<Saw> saws;
    public ObjectPool<Blade> blades;
    public ObjectPool<Block> blocks;

    public ContraptionSet()
    {
    }
}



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
        // The marker stays at a fixed game height, scrolled by the camera offset.
        y = gameY - offsetY;
    }
}

public class DemoHand : FContainer
{
	/// <summary>
	/// This field is never added to the display; width and height report its size, which matches
	/// the hand sprite that is added.
	/// </summary>
	private FSprite _hand = new FSprite("Hand");

	public DemoHand()
	{
		FSprite shadow = new FSprite("Hand_Shadow");
		shadow.x = 4;
		shadow.y = - 4;
		shadow.alpha = 0.5f;
		AddChild(shadow);

		FSprite hand = new FSprite("Hand");
		AddChild(hand);
	}

	public float width
	{
		get { return _hand.width; }
	}

	public float height
	{
		get { return _hand.height; }
	}
}
