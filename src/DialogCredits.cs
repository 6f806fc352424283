/*
 * Builds a credits dialog: a header and several credit entries stacked in a vertical spacer, a
 * sliced background sized to that spacer and scaled down when taller than the screen, a close
 * button and a faint version label in the bottom-right corner. The close button is subscribed
 * while the dialog is on stage; releasing it starts the close animation and records the button's
 * data for DialogClosed listeners.
 */
using System;
using UnityEngine;

public class DialogCredits : Dialog {

    private FSliceSprite _dialog;
    private FButtonScale _buttonClose;

    public DialogCredits () : base("DialogCredits") {

        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;

        // Spacer //

        FSpacer spacer = new FSpacer (FSpacerType.Vertical, false);
        spacer.spacing = Defines.GUI_SPACING;
        spacer.marginTop = Defines.GUI_SPACING * 2f;
        spacer.marginBottom = Defines.GUI_SPACING * 2f;
        spacer.marginLeft = Defines.GUI_SPACING * 2f;
        spacer.marginRight = Defines.GUI_SPACING * 2f;
        AddChild(spacer);

        // Header //

        FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("CREDITS"));
        spacer.AddChild(header);

        // Lines //

        AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_GAME_DESIGN_AND_CODE"), "Alex Morgan", null);
        AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_GRAPHIC_DESIGN"), "Sam Rivera", null);
        AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_MUSIC"), "Jordan Lee", "composer.example");
        AddLineToSpacer(spacer, TextManager.GetInstance().GetText("CREDITS_MADE_IN_UNITY"), TextManager.GetInstance().GetText("CREDITS_WITH_FUTILE"), null);

        spacer.UpdatePositions();

        // Dialog //

        _dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 20f, 20f, 20f, 20f);
        AddChild(_dialog);
        _dialog.MoveToBack();

        // Runs before Show, so the fitted scale becomes the base that the close animation shrinks
        // from.
        FitToScreen(spacer.height);

        // Buttons //

        _buttonClose = new FButtonScale("Button_Close", 10f);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3f);
        _buttonClose.data = "Close";
        // Puts the close button near the background's right edge, level with the header.
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.75f;
        _buttonClose.y = header.y;
        spacer.AddStaticChild(_buttonClose);

        // Version //

        TrackedBundleVersionInfo version = new TrackedBundleVersion().current;
        FLabel versionLabel = new FLabel("Font_Small", version.version);
        versionLabel.scale = 0.7f;
        // Uses the scaled text size for placement; e.g. a background 400 wide and text 100 wide at
        // scale 0.7 give x = 200 - 35 - one spacing, so the label's right edge sits one spacing
        // inside the edge.
        versionLabel.x = _dialog.width * 0.5f - versionLabel.textRect.width * versionLabel.scale * 0.5f - Defines.GUI_SPACING;
        versionLabel.y = -_dialog.height * 0.5f + versionLabel.textRect.height * versionLabel.scale * 0.5f + Defines.GUI_SPACING;
        versionLabel.color = Defines.URL_TEXT_COLOR;
        versionLabel.alpha = 0.25f;
        spacer.AddStaticChild(versionLabel);

    }

    /// <summary>
    /// Builds one entry as its own small vertical spacer, added to the outer spacer before its
    /// layout pass.
    /// </summary>
    private void AddLineToSpacer (FSpacer spacer, string job, string name, string url) {

        FSpacer line = new FSpacer (FSpacerType.Vertical, false);
        // Negative spacing pulls the entry's lines closer together than their label heights alone
        // would.
        line.spacing = -Defines.GUI_SPACING;

        FLabel jobLabel = new FLabel("Font_Small", job);
        jobLabel.color = Defines.HEADER_TEXT_COLOR;
        line.AddChild(jobLabel);

        FLabel nameLabel = new FLabel("Font", name);
        nameLabel.color = Defines.TEXT_COLOR;
        line.AddChild(nameLabel);

        if (url != null) {
            FLabel urlLabel = new FLabel("Font_Small", url);
            urlLabel.color = Defines.URL_TEXT_COLOR;
            line.AddChild(urlLabel);
        }

        spacer.AddChild(line);

        // Lays out the entry now, so the outer spacer's later pass sees its final size.
        line.UpdatePositions();

    }

    public override void HandleAddedToStage() {

        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage();

    }

    public override void HandleRemovedFromStage() {

        // Removing a handler that is not subscribed, as after a release already removed it, is
        // harmless for a C# event.
        _buttonClose.SignalRelease -= HandleButtonRelease;

        base.HandleRemovedFromStage();

    }

    /// <summary>
    /// Unsubscribes at once, so further releases during the close animation do nothing.
    /// </summary>
    private void HandleButtonRelease(FButton button) {

        if (button == _buttonClose) {
            Hide(DialogAnimations.GrowShrinkAlpha);
            _lastPressedButtonData = button.data;

            if (_buttonClose != null) {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        }

    }

}
