public enum PageTypes
{
    LoadingPage,
    GamePage
}

/// <summary>
/// A full-screen page on Futile's stage; the transitions call Start when they add it, Begin when it
/// has arrived and Destroy when it leaves.
/// </summary>
public class Page : FContainer
{
    private PageTypes _pageType;

    public Page(PageTypes pageType)
    {
        this._pageType = pageType;
    }

    public virtual void Start()
    {
    }

    public virtual void Begin()
    {
    }

    public virtual void Destroy()
    {
        this.RemoveFromContainer();
    }

    public virtual void HandleUpdate()
    {
    }

    /// <summary>
    /// The page spans the screen, so its edges lie half a screen above and below its origin.
    /// </summary>
    public float topY
    {
        get { return Futile.screen.halfHeight; }
    }

    public float bottomY
    {
        get { return -Futile.screen.halfHeight; }
    }
}
