/*
 * Runs the shared open and close animation for pop-up dialogs. Show and Hide record the current
 * position, scale and alpha as the base values, pick the animation and set the Opening or Closing
 * state. HandleUpdate then advances progress every frame while the dialog is on stage and eases
 * the dialog between off-screen, shrunk or transparent values and that base. When progress reaches
 * 1 it raises DialogOpened or DialogClosed and returns to Idle. Show can also add an optional
 * dimming layer behind the content, which fades with the same progress and is removed when closing
 * finishes.
 */
using UnityEngine;

public class Dialog : FContainer {

    public string dialogId;

    /// <summary>
    /// Idle between animations; Opening or Closing picks the direction of every animation case and
    /// decides which event fires on completion.
    /// </summary>
    protected DialogStates _state = DialogStates.Idle;

    /// <summary>
    /// Base values are captured again by each Show and Hide call: Opening animates toward them,
    /// Closing animates away from them.
    /// </summary>
    protected float _baseX;
    protected float _baseY;
    protected float _baseScale;
    protected float _baseAlpha;
    protected float _width;
    protected float _height;

    protected DialogAnimations _animation;
    /// <summary>
    /// Progress gained per second of frame time; at 2.5 a full animation takes 0.4 seconds.
    /// </summary>
    public float animationSpeed = 2.5f;
    /// <summary>
    /// Clamped to the range 0 to 1; reset to 0 by Show and Hide and left at 1 once an animation
    /// completes.
    /// </summary>
    protected float _progress;

    protected object _lastPressedButtonData;

    protected Color _darkenColor = Color.black;
    protected float _darkenAlpha = 0.8f;
    protected bool _darkenBackground;
    /// <summary>
    /// Picks the dimming layer's type in Show: an FButton when clicks should be consumed, a plain
    /// FSprite otherwise.
    /// </summary>
    protected bool _darkenConsumesClicks = true;
    /// <summary>
    /// Created fresh by each Show that dims, then removed and set to null when a close animation
    /// completes.
    /// </summary>
    protected FNode _darkener;

    public delegate void DialogEventHandler (Dialog dialog);
    public event DialogEventHandler DialogOpened;
    public event DialogEventHandler DialogClosed;

    public Dialog (string dialogId) {

        this.dialogId = dialogId;

    }

    public virtual void Close() { }

    public override void HandleAddedToStage() {

        Futile.instance.SignalUpdate += HandleUpdate;
        base.HandleAddedToStage();

    }

    public override void HandleRemovedFromStage() {

        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();

    }

    /// <summary>
    /// Only scales down, never up; e.g. content 800 tall on a 640-tall screen gives scale 0.8. Call
    /// it before Show, because Show captures the current scale as the base that grow animations
    /// return to.
    /// </summary>
    protected void FitToScreen(float height) {

        if (height > Futile.screen.height) {
            scale = Futile.screen.height / height;
        }

    }

    /// <summary>
    /// Must run before Hide on a dimming dialog, because only Show creates the dimming layer that
    /// the Closing branch of HandleUpdate fades.
    /// </summary>
    public virtual void Show(DialogAnimations animation) {

        if (_darkenBackground) {

            if (_darkenConsumesClicks) {
                FButton darkenBG = new FButton("Blank");
                // The layer is a child of this dialog and moves and scales with it, so it is made
                // three screen widths by five screen heights to reach past the screen edges around
                // the dialog.
                darkenBG.sprite.width = Futile.screen.width * 3;
                darkenBG.sprite.height = Futile.screen.height * 5;
                darkenBG.sprite.color = _darkenColor;
                _darkener = darkenBG;
            }
            else {
                FSprite darkenSprite = new FSprite("Blank");
                darkenSprite.width = Futile.screen.width * 3;
                darkenSprite.height = Futile.screen.height * 5;
                darkenSprite.color = _darkenColor;
                _darkener = darkenSprite;
            }

            _darkener.alpha = 0;

            AddChild(_darkener);
            // Moves the layer behind every child already added, so it dims only what lies behind
            // the dialog.
            _darkener.MoveToBack();

        }

        _animation = animation;

        _progress = 0;

        // Captured before x is parked below, so _baseX still holds the on-screen target.
        _baseX = x;
        _baseY = y;
        _baseScale = scale;
        _baseAlpha = alpha;

        _state = DialogStates.Opening;

        // The dialog stays parked there until HandleUpdate writes x for the chosen animation.
        x = -Futile.screen.width * 10f;     // Outside the stage no matter what size it is

        SoundPlayer.instance.PlaySoundDelayed("Dialog_Open", 0.25f);

    }

    /// <summary>
    /// Captures the current, already opened values as the base, so each close animation starts from
    /// where the dialog stands now.
    /// </summary>
    public virtual void Hide(DialogAnimations animation) {

        _animation = animation;
        _progress = 0;

        _baseX = x;
        _baseY = y;
        _baseScale = scale;
        _baseAlpha = alpha;

        _state = DialogStates.Closing;

        SoundPlayer.instance.PlaySoundDelayed("Dialog_Close", 0.25f);
    }

    /// <summary>
    /// Subscribed to the frame signal only between HandleAddedToStage and HandleRemovedFromStage.
    /// </summary>
    public virtual void HandleUpdate() {

        if (_animation != DialogAnimations.None) {
            // With the default speed, a 0.1 second frame adds 0.25, so an animation ends after 0.4
            // seconds of frames.
            _progress += Time.deltaTime * animationSpeed;
            if (_progress >= 1f) {
                _progress = 1f;
            }
        }

        // One eased value drives both the chosen animation and the dimming layer, so the two stay
        // in step.
        float easeProgress = NMMath.EaseInOutBack(_progress);

        switch (_animation) {

            case DialogAnimations.Instant:

                // Jumps straight to the end, back from the off-screen park and with the dim layer
                // at its end alpha; the completion block below then fires Opened or Closed this
                // same frame.
                _progress = 1f;
                easeProgress = 1f;
                x = _baseX;
                y = _baseY;
                break;

            case DialogAnimations.SlideLeft:

                // Example: base x 0 on a screen 1024 wide gives x from -1024 up to 0 when opening,
                // and from 0 down to -1024 when closing.
                if (_state == DialogStates.Opening) {
                    x = NMMath.Lerp(_baseX - Futile.screen.width, _baseX, easeProgress);
                }
                else {
                    x = NMMath.Lerp(_baseX, _baseX - Futile.screen.width, easeProgress);
                }

                y = _baseY;

                break;

            case DialogAnimations.SlideRight:

                if (_state == DialogStates.Opening) {
                    x = NMMath.Lerp(_baseX + Futile.screen.width, _baseX, easeProgress);
                }
                else {
                    x = NMMath.Lerp(_baseX, _baseX + Futile.screen.width, easeProgress);
                }

                y = _baseY;

                break;

            case DialogAnimations.SlideUp:

                x = _baseX;

                if (_state == DialogStates.Opening) {
                    y = NMMath.Lerp(_baseY - Futile.screen.height, _baseY, easeProgress);
                }
                else {
                    y = NMMath.Lerp(_baseY, _baseY - Futile.screen.height, easeProgress);
                }


                break;

            case DialogAnimations.SlideDown:

                x = _baseX;

                if (_state == DialogStates.Opening) {
                    y = NMMath.Lerp(_baseY + Futile.screen.height, _baseY, easeProgress);
                }
                else {
                    y = NMMath.Lerp(_baseY, _baseY + Futile.screen.height, easeProgress);
                }

                break;

            case DialogAnimations.GrowShrink:

                x = _baseX;
                y = _baseY;

                if (_state == DialogStates.Opening) {
                    // Scale runs between 0 and the captured base scale, so any scale set before
                    // Show, such as by FitToScreen, is restored.
                    scale = NMMath.Lerp(0f, _baseScale, easeProgress);
                }
                else {
                    scale = NMMath.Lerp(_baseScale, 0f, easeProgress);
                }

                break;

            case DialogAnimations.GrowShrinkAlpha:

                x = _baseX;
                y = _baseY;

                if (_state == DialogStates.Opening) {
                    // Scale starts at 0.6 rather than 0, while alpha fades between 0 and the
                    // captured base alpha.
                    scale = NMMath.Lerp(0.6f, _baseScale, easeProgress);
                    alpha = NMMath.Lerp(0f, _baseAlpha, easeProgress);
                }
                else {
                    scale = NMMath.Lerp(_baseScale, 0.6f, easeProgress);
                    alpha = NMMath.Lerp(_baseAlpha, 0f, easeProgress);
                }

                break;

        }

        if (_darkenBackground) {

            switch (_state) {

                case DialogStates.Opening:

                    // Fades up to _darkenAlpha, 0.8 by default, while opening.
                    _darkener.alpha = NMMath.Lerp(0f, _darkenAlpha, easeProgress);
                    break;

                case DialogStates.Closing:

                    _darkener.alpha = NMMath.Lerp(_darkenAlpha, 0f, easeProgress);
                    break;

            }

        }

        // Completion needs an animation other than None, so the events fire once per Show or Hide
        // and then the state returns to Idle.
        if (_animation != DialogAnimations.None && _progress >= 1f) {
            switch (_state) {
                case DialogStates.Opening:
                    Opened();
                    break;
                case DialogStates.Closing:
                    // The layer is detached before Closed runs, so DialogClosed listeners see the
                    // dialog without it.
                    if (_darkener != null) {
                        _darkener.RemoveFromContainer();
                        _darkener = null;
                    }
                    Closed();
                    break;
            }

            // Setting None stops further progress, so later frames neither advance nor fire events
            // again until the next Show or Hide.
            _animation = DialogAnimations.None;
            _state = DialogStates.Idle;
        }

    }

    public virtual void StartShow() { }
    public virtual void StartRemove() { }

    public virtual void Opened() {
        if (DialogOpened != null) {
            DialogOpened(this);
        }
    }

    public virtual void Closed() {
        if (DialogClosed != null) {
            DialogClosed(this);
        }
    }

    /// <summary>
    /// Set by subclasses from the pressed button's data before they call Hide, so it is readable
    /// when DialogClosed fires.
    /// </summary>
    public object lastPressedButtonData {
        get { return _lastPressedButtonData; }
    }

}
