/// <summary>
/// Animates a pointing hand that rises from below the screen to a target, presses down, and then
/// drifts around it while touch rings pulse. Reset hides it in Waiting, and Show starts the
/// sequence: Delay, then Appearing, then Dropping, then Idle. Update advances the current state
/// each frame and always refreshes the rings. The children are the shadow, three rings and the
/// hand, added in that order so the hand draws on top. The hand is offset from the shadow by
/// _shadowDist, which shrinks during Dropping.
/// </summary>
public class TutorialHand : FContainer {
    private enum TutorialHandStates {
        Waiting = 0,
        Delay = 1,
        Appearing = 2,
        Dropping = 3,
        Idle = 4,
    }
    private float _progress;
    private float _startX;
    private float _startY;
    private float _endX;
    private float _endY;
    private float _destX;
    private float _destY;
    private float _shadowDist;
    private FSprite _shadow;
    private FSprite _hand;
    private FSprite[] _handTouches;
    private float _handTouchesProgress;
    private float _touchAlpha;
    private TutorialHandStates _state;
    public TutorialHand(float pointAtX, float pointAtY) {
        _shadowDist = 15f;
        _shadow = new FSprite("Hand_Shadow");
        _shadow.alpha = 0.5f;
        AddChild(_shadow);
        _touchAlpha = 0f;
        _handTouches = new FSprite[3];
        for (int i = 0; i < _handTouches.Length; i++) {
            _handTouches[i] = new FSprite("Ring");
            _handTouches[i].color = UnityEngine.Color.black;
            _handTouches[i].x = -6f;
            // Rings sit near the fingertip, relative to the shadow sprite.
            _handTouches[i].y = _shadow.height * 0.4f;
            AddChild(_handTouches[i]);
        }
        UpdateTouches();
        _hand = new FSprite("Hand");
        AddChild(_hand);
        _startX = pointAtX;
        // Starts below the bottom edge by 0.6 of the hand height plus the shadow gap, so the hand
        // begins out of sight.
        _startY = -Futile.screen.halfHeight - _hand.height * 0.6f - _shadowDist;
        _endX = pointAtX;
        _endY = pointAtY;
        // Reset reads _hand, so it must run after the hand is created.
        Reset();
        ListenForUpdate(Update);
    }
    public void Reset() {
        _shadowDist = 15f;
        // Places the hand up and left of the shadow by the shadow gap, which looks like the hand
        // is lifted.
        _hand.x = -_shadowDist;
        _hand.y = _shadowDist;
        x = _startX;
        y = _startY;
        _state = TutorialHandStates.Waiting;
        _progress = 0f;
        alpha = 0f;
        _touchAlpha = 0f;
        UpdateTouches();
    }
    public void Show() {
        alpha = 1f;
        _state = TutorialHandStates.Delay;
    }
    private void UpdateTouches() {
        // Ring phase cycles through 0 to 1, advancing 0.5 per unit of time.
        _handTouchesProgress += MmmFingersMain.time * 0.5f;
        if (_handTouchesProgress > 1f) {
            _handTouchesProgress--;
        }
        float ringAlpha = 0f;
        float ringScale = 0f;
        float ringProgress = 0f;
        float touchAlpha = _touchAlpha;
        for (int i = 0; i < _handTouches.Length; i++) {
            // The three rings are staggered by a third of a cycle. With phase 0.8, the rings sit
            // at 0.8, 0.1333 and 0.4666.
            ringProgress = _handTouchesProgress + i * 0.3333f;
            if (ringProgress > 1f) {
                ringProgress--;
            }
            // Each ring grows from 0 to 2 scale over its cycle. Its alpha rises during the first
            // half and falls during the second, then is scaled by _touchAlpha so the rings show
            // only once the hand has pressed.
            ringScale = NMMath.Lerp(0f, 1f, NMMath.EaseInSine(ringProgress));
            if (ringProgress < 0.5f) {
                ringAlpha = NMMath.EaseOutQuint(ringProgress * 2f);
            } else {
                ringAlpha = 1f - NMMath.EaseInQuart((ringProgress - 0.5f) * 2f);
            }
            _handTouches[i].alpha = ringAlpha * touchAlpha;
            _handTouches[i].scale = ringScale * 2f;
        }
    }
    public void Update() {
        switch (_state) {
        case TutorialHandStates.Waiting:
            break;
        case TutorialHandStates.Delay:
            // Delay lasts half a unit of time, Appearing one unit with an elastic ease onto the
            // target, and Dropping a fifth of a unit.
            _progress += MmmFingersMain.time * 2f;
            if (_progress >= 1f) {
                _state = TutorialHandStates.Appearing;
                _progress = 0f;
            }
            break;
        case TutorialHandStates.Appearing:
            _progress += MmmFingersMain.time * 1f;
            x = NMMath.Lerp_ease(_startX, _endX, _progress, EaseMethods.easeMethodOutElastic);
            y = NMMath.Lerp_ease(_startY, _endY, _progress, EaseMethods.easeMethodOutElastic);
            if (_progress >= 1f) {
                _state = TutorialHandStates.Dropping;
                _progress = 0f;
            }
            break;
        case TutorialHandStates.Dropping:
            _progress += MmmFingersMain.time * 5f;
            // The shadow gap closes from 15 to 3, so the hand seems to touch down while the rings
            // fade in.
            _shadowDist = NMMath.Lerp(15f, 3f, _progress);
            _touchAlpha = NMMath.Lerp_ease(0f, 1f, _progress, EaseMethods.easeMethodInQuint);
            _hand.x = -_shadowDist;
            _hand.y = _shadowDist;
            if (_progress >= 1f) {
                _state = TutorialHandStates.Idle;
                _progress = 0f;
            }
            break;
        case TutorialHandStates.Idle:
            _progress += MmmFingersMain.time * 2f;
            // Idle drifts around the target, up to 40 across and 25 vertically, with the vertical
            // motion at half the frequency.
            x = _endX + UnityEngine.Mathf.Sin(_progress) * 40f;
            y = _endY + UnityEngine.Mathf.Sin(_progress * 0.5f) * 25f;
            break;
        }
        UpdateTouches();
    }
    public float height {
        get {
            return _hand.height;
        }
    }
}
