/*
 * Page-to-page transitions driven by repeated Update calls with the frame time, with done
 * reporting when they have finished. The base class advances progress by the time given and fades
 * its own alpha along a curve. Slide variants add the new page at once and move both pages
 * vertically until progress reaches 1. The cross-fade swaps pages at the halfway point under a
 * colored overlay, and the instant one does everything in its first update. The new page gets
 * Start when it joins the stage and Begin at the end, and the old page is destroyed and detached.
 */
using UnityEngine;
using Minotro.Drawing;
using Minotro.Utility;

public class Transition : FContainer
{
    protected float _progress;
    protected bool _done;

    protected Page _fromPage;
    protected Page _toPage;

    protected FStage _addToStage;

    public Transition(Page fromPage, Page toPage)
    {
        this._fromPage = fromPage;
        this._toPage = toPage;

        this._addToStage = Futile.stage;
    }

    public virtual void Update(float time)
    {
        // Progress grows by the time passed, so a transition that ends at 1 runs for one unit of
        // time.
        this._progress += 1.0f * time;

        this.alpha = Mathf.Lerp(0.0f, 1.0f, NMMath.C_curve(this._progress));
    }

    public float progress
    {
        get { return this._progress; }
        set { this._progress = value; }
    }

    public Page pageFrom
    {
        get { return this._fromPage; }
    }

    public FStage addToStage
    {
        get { return this._addToStage; }
        set { this._addToStage = value; }
    }

    public bool done
    {
        get { return this._done; }
    }
}

public class TransitionSlide : Transition
{
    protected float _fromPageStartY;
    protected float _fromPageEndY;

    protected float _toPageStartY;
    protected float _toPageEndY;

    protected TransitionSlide(Page fromPage, Page toPage) : base(fromPage, toPage)
    {
    }

    public override void Update(float time)
    {
        base.Update(time);

        // Pages ease between their start and end y with a sine curve. Once progress reaches 1, the
        // new page is snapped to its end y and begun.
        if (this._progress < 1.0f)
        {
            if (this._fromPage != null)
            {
                this._fromPage.y = NMMath.Lerp_clamp_ease(this._fromPageStartY, this._fromPageEndY, this._progress, EaseMethods.easeMethodInOutSine);
            }

            this._toPage.y = NMMath.Lerp_clamp_ease(this._toPageStartY, this._toPageEndY, this._progress, EaseMethods.easeMethodInOutSine);
        }
        else
        {
            this._toPage.y = this._toPageEndY;
            this._toPage.Begin();

            this._done = true;
        }

        // The old page is released after the slide finishes. Clearing the field keeps later
        // updates from destroying it again.
        if (this._done && this._fromPage != null)
        {
            this._fromPage.Destroy();
            this._fromPage.RemoveFromContainer();
            this._fromPage = null;
        }
    }
}

public class TransitionSlideUp : TransitionSlide
{
    public TransitionSlideUp(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage)
    {
        this._addToStage.AddChild(this._toPage);

        this._addToStage.HandleFacetsChanged();

        if (moveNewPageToBottom)
        {
            this._toPage.MoveToBack();
        }

        this._toPage.Start();

        this._fromPageStartY = fromPage.y;
        // The old page's end y adds to a screen height two distances: how far its bottom reaches
        // below the screen and how far the new page's top reaches above it. The new page starts at
        // the negative of that value, so both pages travel the same distance.
        this._fromPageEndY = (Futile.screen.height + (-Futile.screen.halfHeight - this._fromPage.bottomY) + (this._toPage.topY - Futile.screen.halfHeight));

        this._toPageStartY = -this._fromPageEndY;
        this._toPageEndY = toPage.y;

        // The new page's end y is taken from its current y before the page is moved to its start
        // position.
        this._toPage.y = this._toPageStartY;
    }
}

public class TransitionSlideDown : TransitionSlide
{
    public TransitionSlideDown(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage)
    {
        this._addToStage.AddChild(this._toPage);

        this._addToStage.HandleFacetsChanged();

        if (moveNewPageToBottom)
        {
            this._toPage.MoveToBack();
        }

        this._toPage.Start();

        this._fromPageStartY = fromPage.y;
        // Mirrors the slide-up math: the old page goes down, and the new page starts above at the
        // negated distance.
        this._fromPageEndY = -Futile.screen.height - (-Futile.screen.halfHeight - this._toPage.bottomY) - (this._fromPage.topY - Futile.screen.halfHeight);

        this._toPageStartY = -this._fromPageEndY;
        this._toPageEndY = toPage.y;

        this._toPage.y = this._toPageStartY;
    }
}

public class TransitionCrossFade : Transition
{
    FSprite _overlay;

    public TransitionCrossFade(Page fromPage, Page toPage, Color color) : base(fromPage, toPage)
    {
        this._overlay = new FSprite(Futile.whiteElement);
        this._overlay.color = color;
        this._overlay.alpha = 0.0f;
        this._overlay.width = Futile.screen.width;
        this._overlay.height = Futile.screen.height;
        this.AddChild(this._overlay);
    }

    public override void Update(float time)
    {
        float oldProgress = this._progress;

        base.Update(time);

        // Crossing 0.5 in this update, rather than merely being past it, makes the page swap
        // happen once.
        if (oldProgress < 0.5f && this._progress >= 0.5f)
        {
            if (this._fromPage != null)
            {
                this._fromPage.Destroy();
                this._fromPage.RemoveFromContainer();
                this._fromPage = null;
            }

            this._addToStage.AddChild(this._toPage);
            this._toPage.Start();
        }

        if (this._progress >= 1.0f)
        {
            this._toPage.Begin();

            this._done = true;
        }

        // The overlay follows the same curve as the container alpha.
        this._overlay.alpha = Mathf.Lerp(0.0f, 1.0f, NMMath.C_curve(this._progress));
    }
}

public class TransitionInstant : Transition
{
    public TransitionInstant(Page fromPage, Page toPage) : base(fromPage, toPage)
    {
    }

    /// <summary>
    /// Does the whole swap on the first update and reports done at once.
    /// </summary>
    public override void Update(float time)
    {
        if (this._fromPage != null)
        {
            this._fromPage.Destroy();
            this._fromPage.RemoveFromContainer();
            this._fromPage = null;
        }

        this._addToStage.AddChild(this._toPage);
        this._toPage.Start();
        this._toPage.Begin();

        this._done = true;
    }
}
