/// <summary>
/// Draws a Hand sprite over a half-transparent shadow offset 4 right and 4 down; width and height
/// come from a separate Hand sprite.
/// </summary>
public class DemoHand : FContainer
{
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
