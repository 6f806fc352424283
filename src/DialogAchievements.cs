/*
 * Builds a scrollable achievements dialog. AchievementView lays out one row with a badge and
 * wrapped text, and greys out the row or shows progress for achievements that are hidden or not
 * yet complete. DialogAchievements stacks a header, a completion line and one row per achievement
 * in a vertical spacer behind a sliced background. When the content is taller than the screen, it
 * turns on single-touch dragging through a scroller, moves the dialog each frame and keeps the
 * header and close button pinned to the screen top. The close button hides the dialog and stores
 * the scroll position in a static field that the next instance reads.
 */
using UnityEngine;

public class AchievementView : FSpacer {

    private FSprite _badge;

    private FRadialWipeSprite _progress;
    private FLabel _progressLabel;

    private FLabelWrap _text;

    /// <summary>
    /// Positions are set by hand after a single layout pass, because automatic updates are turned
    /// off below.
    /// </summary>
    public AchievementView(Achievement achievement, float maxWidth, bool hidden) : base(FSpacerType.Horizontal, false) {

        marginTop = Defines.GUI_SPACING * 2f;
        marginBottom = Defines.GUI_SPACING * 2f;
        marginLeft = Defines.GUI_SPACING * 2f;
        marginRight = Defines.GUI_SPACING * 2f;
        spacing = Defines.GUI_SPACING;
        autoUpdate = false;

        // Badge //

        string badgeImageName = "Achievement_" + achievement.achievementId;

        // Achievements without their own atlas image fall back to the bronze medal image and log a
        // warning.
        if (!Futile.atlasManager.DoesContainElementWithName(badgeImageName)) {
            Debug.Log("WARNING: Unknown achievement image: " + badgeImageName);
            badgeImageName = "Medal_Bronze";
        }

        _badge = new FSprite(badgeImageName);
        AddChild(_badge);

        // Text //

        FTextParams textParams = new FTextParams ();
        textParams.lineHeightOffset = -7f;

        string description = LocalAchievements.instance.GetAchievementText(achievement.achievementId);

        // Hidden achievements still load their text, but show an empty description.
        if (hidden) {
            description = string.Empty;
        }

        // Wrap width leaves room for the badge plus three spacings.
        _text = new FLabelWrap("Font_Small", description, maxWidth - _badge.width - Defines.GUI_SPACING * 3f, textParams);
        _text.color = Defines.TEXT_COLOR;

        if (achievement.percentageReported < 100f) {
            _text.alpha = 0.7f;
        }

        _text.anchorX = 0f;

        AddChild(_text);

        // This layout pass yields the height the shadow uses; width is then forced to maxWidth and
        // the badge and text x values are set directly.
        UpdatePositions();

        width = maxWidth;
        // Puts the badge's left edge one spacing in from the row's left edge, and the text,
        // anchored at its left, one spacing past the badge's right edge.
        _badge.x = -width * 0.5f + _badge.width * 0.5f + Defines.GUI_SPACING;
        _text.x = _badge.x + _badge.width * 0.5f + Defines.GUI_SPACING;

        FSliceSprite shadow = new FSliceSprite ("Shadow", maxWidth, height, 10f, 10f, 10f, 10f);
        AddStaticChild(shadow);
        shadow.MoveToBack();

        // Shifts the text up by half the height difference, less one spacing; e.g. a badge 64 tall
        // and text 40 tall give 12 minus one spacing.
        if (_badge.height > _text.textRect.height) {
            _text.y = (_badge.height - _text.textRect.height) * 0.5f - Defines.GUI_SPACING;
        }

        // Hidden rows show a faint black badge with a question mark over it and no progress
        // overlay.
        if (hidden) {

            _badge.color = Color.black;
            _badge.alpha = 0.25f;

            FLabel questionMark = new FLabel("Font_Small", "?");
            questionMark.scale = 0.7f;
            questionMark.x = _badge.x;
            questionMark.y = _badge.y;
            AddStaticChild(questionMark);

        }
        else if (achievement.percentageReported < 100f) {

            _badge.color = Color.black;
            _badge.alpha = 0.25f;

            // Example: 37.6 percent reported gives a radial wipe filled to 0.376 of the badge
            // image, over the dimmed badge, and a label reading 38% because N0 rounds to no
            // decimals.
            float fraction = achievement.percentageReported / 100f;
            _progress = new FRadialWipeSprite(badgeImageName, true, 0, fraction);
            _progress.alpha = 0.6f;
            _progress.x = _badge.x;
            _progress.y = _badge.y;
            AddStaticChild(_progress);

            FLabel percentLabel = new FLabel("Font_Small", string.Format("{0}%", achievement.percentageReported.ToString("N0")));
            percentLabel.x = _badge.x;
            percentLabel.y = _badge.y;
            AddStaticChild(percentLabel);

        }

    }

}

public class DialogAchievements : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface {

    /// <summary>
    /// Static, so the scroll position carries over to later instances. float.MaxValue makes the
    /// first Min against boundsMax below pick boundsMax.
    /// </summary>
    private static float _lastScrollPositionAchievements = float.MaxValue;

    private FLabelShadow _header;
    private FSliceSprite _dialog;

    private FButtonScale _buttonClose;
    private FSprite _headerBar;
    /// <summary>
    /// Resting y of the close button; Update never lets the button rise above it.
    /// </summary>
    private float _maxButtonCloseY;

    private RXScroller _scroller;
    private float _scrollSpeed;

    private float _scrollStartX;
    private float _scrollStartY;
    private float _scrollPreviousY;

    private float _boundsMin;
    private float _boundsMax;

    public DialogAchievements () : base("DialogAchievements") {

        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;
        // With this false, Show builds the dimming layer as a plain FSprite instead of an FButton.
        _darkenConsumesClicks = false;

        // Spacer //

        FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
        spacer.spacing = Defines.GUI_SPACING;
        spacer.marginTop = Defines.GUI_SPACING * 2;
        spacer.marginBottom = Defines.GUI_SPACING * 2;
        spacer.marginLeft = Defines.GUI_SPACING * 2;
        spacer.marginRight = Defines.GUI_SPACING * 2;
        spacer.autoUpdate = false;
        AddChild(spacer);

        // Every row gets the screen width less eight spacings.
        float lineWidth = Futile.screen.width - 8f * Defines.GUI_SPACING;

        // Header //

        _header = Effects.CreateHeader(TextManager.GetInstance().GetText("ACHIEVEMENTS"));
        spacer.AddChild(_header);

        // Completion //

        string completion = string.Format(TextManager.GetInstance().GetText("STATS_TRAY_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1"));
        FLabel completionText = new FLabel("Font_Small", completion);
        completionText.color = Defines.TEXT_COLOR;
        Effects.ScaleToFitWidth(completionText, lineWidth);
        spacer.AddChild(completionText);

        // Achievements //

        AddAchievementToSpacer(spacer, lineWidth, Achievements.Give_Me_A_Hand);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Bronze_Start);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Silver_Start);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Gold_Start);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Diamond_Start);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Bronze_Medal);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Silver_Medal);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Gold_Medal);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Diamond_Medal);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Hundred_Bites);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Shiny_Dozen);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Gold_Set);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Triple_Diamond);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Straight);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Zen);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Pro);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Master);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Lefty);
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Two_Fifty_K);
        // The final achievement row stays hidden until completion reaches 100 percent.
        AddAchievementToSpacer(spacer, lineWidth, Achievements.Done, LocalAchievements.instance.CalcCompletion() < 100f);

        // Lays the spacer out once, since automatic updates are off; the background below is sized
        // from the resulting width and height.
        spacer.UpdatePositions();

        // Dialog //

        _dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 20f, 20f, 20f, 20f);
        AddChild(_dialog);
        _dialog.MoveToBack();

        // The bounds are symmetric. Example: a half screen height of 320, dialog height 1000 and
        // spacing 5 give -190 and 190; since Update sets y to minus the position, 190 puts the
        // dialog's top edge at 310, two spacings below the screen top.
        if (_dialog.height > Futile.screen.height) {
            _scroller = new RXScroller(0f, Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 2f, -Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 2f);
            float scrollPosition = _lastScrollPositionAchievements;
            scrollPosition = Mathf.Min(scrollPosition, _scroller.boundsMax);
            _scroller.SetPos(scrollPosition);
        }

        // Header Bar //

        _headerBar = new FSprite("Blank");
        _headerBar.color = Color.black;
        _headerBar.alpha = 0.3f;
        _headerBar.width = spacer.width - 6f;
        _headerBar.height = _header.textRect.height;
        _headerBar.y = _header.y;
        spacer.AddStaticChild(_headerBar);

        // Buttons //

        _buttonClose = new FButtonScale("Button_Close", 10f);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        // Grows the close button's hit area by 3 on each side.
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3f);
        _buttonClose.data = "Close";

        // Puts the close button near the right edge of the background, level with the header.
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.75f;
        _buttonClose.y = _header.y;
        _maxButtonCloseY = _buttonClose.y;
        spacer.AddStaticChild(_buttonClose);

        // Brings the header in front of the header bar and close button added after it.
        _header.MoveToFront();

    }

    private void AddAchievementToSpacer(FSpacer spacer, float lineWidth, Achievements achievementId, bool hidden = false) {

        var achievement = LocalAchievements.instance.GetAchievement(achievementId);
        AchievementView line = new AchievementView(achievement, lineWidth, hidden);
        spacer.AddChild(line);

    }

    public override void Show (DialogAnimations animation) {

        base.Show(animation);

    }

    /// <summary>
    /// Touch input and the per-frame scroll Update are hooked up only when a scroller exists.
    /// </summary>
    public override void HandleAddedToStage() {

        if (_scroller != null) {
            EnableSingleTouch();
            ListenForUpdate(Update);
        }

        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage();

    }

    private void HandleButtonRelease(FButton button) {

        if (button == _buttonClose) {
            // Hide only starts the animation, so the button data stored next is already set when
            // DialogClosed fires at the end of closing.
            Hide(DialogAnimations.GrowShrinkAlpha);
            _lastPressedButtonData = button.data;
            if (_scroller != null) {
                // Saved for the next instance, and touch and update listening stop so the closing
                // dialog no longer scrolls.
                _lastScrollPositionAchievements = _scroller.GetPos();
                DisableSingleTouch();
                RemoveListenForUpdate();
            }

            _buttonClose.SignalRelease -= HandleButtonRelease;
        }

    }

    /// <summary>
    /// Runs only when a scroller exists, and writes x and y each frame, the same properties
    /// Dialog.HandleUpdate animates.
    /// </summary>
    public void Update() {

        _scroller.Update();

        x = 0;
        y = -_scroller.GetPos();

        // Local y one spacing plus half the button height below the screen top. The Min that
        // follows lets the button follow the screen top only after scrolling has carried its
        // resting place above it.
        _buttonClose.y = -y + Futile.screen.halfHeight - _buttonClose.sprite.height / 2f - Defines.GUI_SPACING;

        _buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);
        _header.y = _buttonClose.y;
        _headerBar.y = _buttonClose.y;
        // The bar fades in over the first 50 units the button is pushed below its resting place;
        // e.g. 25 units gives alpha 0.175.
        _headerBar.alpha = NMMath.Lerp(0f, 0.35f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50f));

    }

    public bool HandleSingleTouchBegan(FTouch touch) {

        // Returning true claims the touch, so the moves and end that follow arrive here and are
        // passed to the scroller's drag.
        _scroller.BeginDrag(touch.position.y);

        return true;

    }

    public void HandleSingleTouchMoved(FTouch touch) {

        _scroller.UpdateDrag(touch.position.y);

    }

    public void HandleSingleTouchEnded(FTouch touch) {

        _scroller.EndDrag(touch.position.y);

    }

    /// <summary>
    /// A cancelled touch ends the drag just as a released one does.
    /// </summary>
    public void HandleSingleTouchCanceled(FTouch touch) {

        HandleSingleTouchEnded(touch);

    }

}
