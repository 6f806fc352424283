/// <summary>
/// Shares a text through the platform's share sheet, with the sharing indicator over everything
/// while the sheet is open.
/// </summary>
public class SocialManager
{
    private static SocialManager _instance;

    public bool areSocialFeaturesAvailable = true;
    public SocialStates state = SocialStates.Idle;

    private SharingProgressIndicator _progressIndicator;

    public static SocialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SocialManager();
            }
            return _instance;
        }
    }

    public void Share(string text)
    {
        this._progressIndicator = new SharingProgressIndicator();
        MmmFingersMain.stageTransition.AddChild(this._progressIndicator);
        Go.to(this._progressIndicator, 0.2f, new TweenConfig().floatProp("alpha", 1.0f));

        ShareSheet.Open(text);
        this.state = SocialStates.Sharing;
    }

    /// <summary>
    /// Called every frame while sharing; once the sheet has closed the indicator fades out and
    /// the state is Idle again.
    /// </summary>
    public void Update(float time)
    {
        if (this.state == SocialStates.Sharing && !ShareSheet.isOpen)
        {
            Go.to(this._progressIndicator, 0.2f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
            this._progressIndicator = null;
            this.state = SocialStates.Idle;
        }
    }
}
