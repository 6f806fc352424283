/// <summary>
/// A button that grows its background to fit a wide label and shrinks slightly while pressed. When
/// a label is added, UpdateSprite checks whether the label text plus padding on both sides fits the
/// sprite; if not, it adds a nine-slice copy of the sprite that is wide enough, and uses that
/// copy's rect for touch hits. An update listener eases the sprite, the slice copy and the label
/// toward 0.9 scale while touched and back to 1 when released. It plays the button sound once per
/// press.
/// </summary>
public class FButtonScale : FButton {
    private bool _soundPlayed;
    private FSliceSprite _sliceSprite;
    private float _innerPaddingWhenScaled;
    public FButtonScale(string upElementName, float innerPaddingWhenScaled = 10f) : base(upElementName) {
        _innerPaddingWhenScaled = innerPaddingWhenScaled;
        ListenForUpdate(HandleUpdateScale);
    }
    private void UpdateSprite() {
        // Example: a label 120 wide with the default 10 padding needs 140, so a 100-wide sprite
        // gets a 140-wide slice sprite with 10-unit borders.
        if (_label.textRect.width + _innerPaddingWhenScaled * 2f > _sprite.width) {
            _sliceSprite = new FSliceSprite(_sprite.element, _label.textRect.width + _innerPaddingWhenScaled * 2f, _sprite.height, 10f, 10f, 10f, 10f);
            AddChild(_sliceSprite);
            _sliceSprite.MoveToBack();
            // _sprite is sent back after the slice sprite, so it ends up drawn behind it.
            _sprite.MoveToBack();
            _sprite.width = _sliceSprite.width;
            hitRect = _sliceSprite.textureRect;
        }
    }
    public override FLabel AddLabel(string fontName, string text, UnityEngine.Color color) {
        base.AddLabel(fontName, text, color);
        UpdateSprite();
        return _label;
    }
    public override FLabel AddLabel(string fontName, string text, FTextParams textParams, UnityEngine.Color color) {
        base.AddLabel(fontName, text, textParams, color);
        UpdateSprite();
        return _label;
    }
    /// <summary>
    /// Merge with rate 5 * fixedDeltaTime eases each scale part of the way each frame rather than
    /// snapping. The label copies the sprite's scale so text and background stay in step.
    /// </summary>
    private void HandleUpdateScale() {
        if (_isTouchDown) {
            sprite.scale = NMMath.Merge(sprite.scale, 0.9f, 5f * UnityEngine.Time.fixedDeltaTime);
            if (_sliceSprite != null) {
                _sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 0.9f, 5f * UnityEngine.Time.fixedDeltaTime);
            }
            if (label != null) {
                label.scale = sprite.scale;
            }
            // _soundPlayed limits the sound to the first frame of a press; release clears it for
            // the next press.
            if (!_soundPlayed) {
                SoundPlayer.instance.PlaySound("Button");
                _soundPlayed = true;
            }
        } else {
            sprite.scale = NMMath.Merge(sprite.scale, 1f, 5f * UnityEngine.Time.fixedDeltaTime);
            if (_sliceSprite != null) {
                _sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 1f, 5f * UnityEngine.Time.fixedDeltaTime);
            }
            if (label != null) {
                label.scale = sprite.scale;
            }
            _soundPlayed = false;
        }
    }
}
