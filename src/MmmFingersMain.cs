using Noodle;
using UnityEngine;

/// <summary>
/// The behaviour Unity runs: sets Futile up with the game's stages, moves between pages through
/// transitions and drives the current page every frame.
/// </summary>
public class MmmFingersMain : MonoBehaviour
{
    public static MmmFingersMain instance;
    public static float time;

    public static FStage stageBackground;
    public static FStage stageMonster;
    public static FStage stageGui;
    public static FStage stageTransition;

    public static FShader backgroundShader;

    private Page _currentPage;
    private Transition _transition;

    /// <summary>
    /// The stages are drawn in this order: the background, Futile's own stage with the pages, the
    /// monster, the gui and the transitions on top.
    /// </summary>
    private void Start()
    {
        instance = this;

        Futile.instance.Init();

        stageBackground = new FStage("Background");
        Futile.AddStageAtIndex(stageBackground, 0);

        stageMonster = new FStage("Monster");
        Futile.AddStage(stageMonster);

        stageGui = new FStage("Gui");
        Futile.AddStage(stageGui);

        stageTransition = new FStage("Transition");
        Futile.AddStage(stageTransition);

        backgroundShader = FShader.Basic;

        // The loading page unloads this atlas when it leaves.
        Futile.atlasManager.LoadAtlas("Atlases/Loading");

        Stats.instance.ResetSession();

        // The saved graphics quality applies from the start, as the settings dialog applies it.
        bool lowQuality = Settings.instance.qualityLevel == QualityLevel.Low;
        QualitySettings.SetQualityLevel(lowQuality ? 0 : 2, true);
        Application.targetFrameRate = lowQuality ? 45 : 60;

        this.GoToPage(PageTypes.LoadingPage);
    }

    /// <summary>
    /// While a transition runs it alone is updated; the page it brings gets its updates once it
    /// has begun. The message bar is updated with the page, so not before the loading page's first
    /// update has loaded the fonts it is built with.
    /// </summary>
    private void Update()
    {
        time = Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            NoodleBackHandler.HandleBackKey();
        }

        if (this._transition != null)
        {
            this._transition.Update(time);

            if (this._transition.done)
            {
                this._transition.RemoveFromContainer();
                this._transition = null;
            }
        }
        else
        {
            this._currentPage.HandleUpdate();

            MessageBar.instance.Update(time);
        }
    }

    /// <summary>
    /// The transition adds the new page to Futile's stage, starts and begins it, and destroys the
    /// page it replaces.
    /// </summary>
    public void GoToPage(PageTypes pageType)
    {
        Page page = null;
        Transition transition = null;

        switch (pageType)
        {
            case PageTypes.LoadingPage:
                page = new LoadingPage();
                transition = new TransitionInstant(this._currentPage, page);
                break;
            case PageTypes.GamePage:
                page = new PageGame();
                transition = new TransitionCrossFade(this._currentPage, page, Color.black);
                break;
        }

        this._currentPage = page;
        this._transition = transition;
        stageTransition.AddChild(this._transition);
    }

    /// <summary>
    /// A white screen that fades out over a third of a second.
    /// </summary>
    public void Flash()
    {
        FSprite flash = new FSprite(Futile.whiteElement);
        flash.width = Futile.screen.width;
        flash.height = Futile.screen.height;
        stageTransition.AddChild(flash);

        Go.to(flash, 0.3f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
    }

    /// <summary>
    /// Leaving the app during play counts as letting go; coming back starts a new session.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            PageGame pageGame = this._currentPage as PageGame;
            if (pageGame != null)
            {
                pageGame.Pause();
            }
        }
        else
        {
            Stats.instance.ResetSession();
        }
    }
}
