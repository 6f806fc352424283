/*
 * Builds the settings dialog in its constructor as one vertical spacer of rows: music, sound and
 * vibration checkboxes, splatter-colour and graphics-quality pickers, then a button column whose
 * privacy and remove-ads entries exist only when GDPR applies or in-app purchases are available.
 * Each button that exists, plus the store's buy and restore state events when the matching button
 * exists, is wired in HandleAddedToStage and unwired in HandleRemovedFromStage. All presses go to
 * one HandleButtonRelease, which tells buttons apart by reference. Each toggle or picker writes
 * Settings.instance, saves at once, then calls its Update method to redraw the control and reapply
 * the setting.
 */
using Noodle;
using Noodle.Gdpr;
using Noodle.Gdpr.UI;
using System;
using UnityEngine;

public class DialogSettings : Dialog {
    // data
    private FSliceSprite _dialog = null;
    private FButtonScale _buttonClose = null;
    private FButton _buttonMusic = null;
    private FButton _buttonSoundFx = null;
    private FButton _buttonVibration = null;
    private FButtonScale _buttonReset = null;
    private FButtonScale _buttonRemoveAds = null;
    private FButtonScale _buttonRestore = null;
    private FButtonScale _buttonCredits = null;
    /// <summary>
    /// Created only when GDPR applies; every later use is behind the same check, so this field is
    /// not read while unassigned.
    /// </summary>
    private FButton _buttonGDPR;
    private bool GDPRpopup = false;
    /// <summary>
    /// The two picker spacers are kept as fields so UpdateSplatterColor and UpdateQuality can
    /// re-lay them out after their label text changes width.
    /// </summary>
    private FSpacer _splatterColorSpacer = null;
    private FButtonScale _buttonPrevSplatterColor = null;
    private FLabel _labelSplatterColor = null;
    private FButtonScale _buttonNextSplatterColor = null;
    private FSpacer _qualitySpacer = null;
    private FButtonScale _buttonPrevQuality = null;
    private FLabel _labelQuality = null;
    private FButtonScale _buttonNextQuality = null;

    /// <summary>
    /// Holds the indicator shown during a purchase or restore; it is replaced on each Create call
    /// and cleared on each Hide call.
    /// </summary>
    private ProgressIndicator _progressIndicator;
    
    /// <summary>
    /// Rows are added in display order, and each nested spacer calls UpdatePositions before being
    /// added, so its size is final when contentSpacer lays out.
    /// </summary>
    public DialogSettings() : base("DialogSettings") {
        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;

        // Screen width less four spacings; it is used only to shrink the two picker headers so
        // they fit.
        float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 4.0f;

        FSpacer contentSpacer = new FSpacer(FSpacerType.Vertical);
        contentSpacer.spacing = Defines.GUI_SPACING;
        contentSpacer.marginTop = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginBottom = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginLeft = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginRight = Defines.GUI_SPACING * 2.0f;
        AddChild(contentSpacer);

        FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("SETTINGS"));
        contentSpacer.AddChild(header);

        FSpacer musicSpacer = new FSpacer(FSpacerType.Horizontal);
        musicSpacer.spacing = Defines.GUI_SPACING * 2.0f;
        FLabel labelMusic = new FLabel("Font", TextManager.GetInstance().GetText("MUSIC"));
        labelMusic.color = Defines.TEXT_COLOR;
        musicSpacer.AddChild(labelMusic);
        // The checkbox starts with the on image; UpdateMusicButton then swaps it to match the
        // stored setting and also applies that setting to the music, so opening the dialog
        // reapplies it.
        _buttonMusic = new FButton("Checkbox_On");
        musicSpacer.AddChild(_buttonMusic);
        UpdateMusicButton();
        musicSpacer.UpdatePositions();
        contentSpacer.AddChild(musicSpacer);

        FSpacer soundFxSpacer = new FSpacer(FSpacerType.Horizontal);
        soundFxSpacer.spacing = Defines.GUI_SPACING * 2.0f;
        FLabel labelSoundFx = new FLabel("Font", TextManager.GetInstance().GetText("SOUND_FXS"));
        labelSoundFx.color = Defines.TEXT_COLOR;
        soundFxSpacer.AddChild(labelSoundFx);
        _buttonSoundFx = new FButton("Checkbox_On");
        soundFxSpacer.AddChild(_buttonSoundFx);
        // As with music, this sets both the image and the sound-effects volume from the stored
        // setting.
        UpdateSoundFxButton();
        soundFxSpacer.UpdatePositions();
        contentSpacer.AddChild(soundFxSpacer);

        bool allowVibration = true;
        // The vibration block is a vertical pair: the checkbox row and a half-scale note under it.
        // If this block does not run, _buttonVibration stays null, which the null checks in the
        // stage handlers allow for.
        if (allowVibration) {
            FSpacer vibrationSpacer = new FSpacer(FSpacerType.Vertical);

            FSpacer vibrationOptionSpacer = new FSpacer(FSpacerType.Horizontal);
            vibrationOptionSpacer.spacing = Defines.GUI_SPACING * 2.0f;
            FLabel labelVibration = new FLabel("Font", TextManager.GetInstance().GetText("VIBRATION"));
            labelVibration.color = Defines.TEXT_COLOR;
            vibrationOptionSpacer.AddChild(labelVibration);
            _buttonVibration = new FButton("Checkbox_On");
            _buttonVibration.sprite.color = Defines.TEXT_COLOR;
            vibrationOptionSpacer.AddChild(_buttonVibration);
            UpdateVibrationButton();
            vibrationOptionSpacer.UpdatePositions();
            vibrationSpacer.AddChild(vibrationOptionSpacer);

            FLabel vibrationDevices = new FLabel("Font", TextManager.GetInstance().GetText("VIBRATION_SUPPORTED_DEVICES"));
            vibrationDevices.scale = 0.5f;
            vibrationDevices.color = Defines.TEXT_COLOR;
            vibrationDevices.anchorY = 0.25f;
            vibrationSpacer.AddChild(vibrationDevices);

            vibrationSpacer.UpdatePositions();
            contentSpacer.AddChild(vibrationSpacer);
        }

        // Divider lines start at a fixed width of 100 so they do not widen the content; they are
        // stretched after the final layout below.
        FSprite line1 = new FSprite("Line");
        line1.width = 100.0f;
        line1.height = 2.0f;
        contentSpacer.AddChild(line1);

        FLabel splatterColorHeader = new FLabel("Font", TextManager.GetInstance().GetText("SPLATTER_COLOR"));
        splatterColorHeader.color = Defines.TEXT_COLOR;
        Effects.ScaleToFitWidth(splatterColorHeader, lineWidth);
        contentSpacer.AddChild(splatterColorHeader);

        _splatterColorSpacer = new FSpacer(FSpacerType.Horizontal);
        _splatterColorSpacer.spacing = Defines.GUI_SPACING;
        // The picker buttons get a single-space caption. The label between them starts empty and
        // is filled by UpdateSplatterColor, which re-lays out this row because each colour name
        // has a different width.
        _buttonPrevSplatterColor = Effects.CreateBigButton("Button_Green_Prev", " ");
        _splatterColorSpacer.AddChild(_buttonPrevSplatterColor);
        _labelSplatterColor = new FLabel("Font", String.Empty);
        _labelSplatterColor.color = Defines.TEXT_COLOR;
        _splatterColorSpacer.AddChild(_labelSplatterColor);
        _buttonNextSplatterColor = Effects.CreateBigButton("Button_Green_Next", " ");
        _splatterColorSpacer.AddChild(_buttonNextSplatterColor);
        _splatterColorSpacer.UpdatePositions();
        contentSpacer.AddChild(_splatterColorSpacer);
        UpdateSplatterColor();

        FSprite line2 = new FSprite("Line");
        line2.width = 100.0f;
        line2.height = 2.0f;
        contentSpacer.AddChild(line2);

        FLabel qualityHeader = new FLabel("Font", TextManager.GetInstance().GetText("GFX_QUALITY"));
        qualityHeader.color = Defines.TEXT_COLOR;
        Effects.ScaleToFitWidth(qualityHeader, lineWidth);
        contentSpacer.AddChild(qualityHeader);

        _qualitySpacer = new FSpacer(FSpacerType.Horizontal);
        _qualitySpacer.spacing = Defines.GUI_SPACING;
        // Same layout as the splatter picker; UpdateQuality fills the label from the stored
        // quality level.
        _buttonPrevQuality = Effects.CreateBigButton("Button_Green_Prev", " ");
        _qualitySpacer.AddChild(_buttonPrevQuality);
        _labelQuality = new FLabel("Font", String.Empty);
        _labelQuality.color = Defines.TEXT_COLOR;
        _qualitySpacer.AddChild(_labelQuality);
        _buttonNextQuality = Effects.CreateBigButton("Button_Green_Next", " ");
        _qualitySpacer.AddChild(_buttonNextQuality);
        _qualitySpacer.UpdatePositions();
        contentSpacer.AddChild(_qualitySpacer);
        UpdateQuality();

        FSprite line3 = new FSprite("Line");
        line3.width = 100.0f;
        line3.height = 2.0f;
        contentSpacer.AddChild(line3);

        FSpacer buttonSpacer = new FSpacer(FSpacerType.Vertical);
        buttonSpacer.marginTop = Defines.GUI_SPACING;
        buttonSpacer.spacing = Defines.GUI_SPACING * 2.0f;
        contentSpacer.AddChild(buttonSpacer);

        // The privacy button goes first in the button column, but only when GDPR applies.
        if (Gdpr.IsGdprApplicable) {
            _buttonGDPR = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText("PRIVACY"));
            buttonSpacer.AddChild(_buttonGDPR);
        }

        // The remove-ads button's presence also decides whether the store's buy state event is
        // subscribed in HandleAddedToStage.
        if (StoreManager.instance.AreInAppPurchasesAvailable()) {
            FSpacer shopButtonSpacer = new FSpacer(FSpacerType.Horizontal);
            shopButtonSpacer.spacing = Defines.GUI_SPACING * 2.0f;
            _buttonRemoveAds = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("REMOVE_ADS"));
            shopButtonSpacer.AddChild(_buttonRemoveAds);
            shopButtonSpacer.UpdatePositions();
            buttonSpacer.AddChild(shopButtonSpacer);
        }

        _buttonCredits = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText("CREDITS"));
        buttonSpacer.AddChild(_buttonCredits);
        buttonSpacer.UpdatePositions();

        contentSpacer.UpdatePositions();

        line1.width = contentSpacer.width - Defines.GUI_SPACING * 2.0f;
        line2.width = line1.width;
        line3.width = line1.width;

        // create dialog
        _dialog = new FSliceSprite("Dialog", contentSpacer.width, contentSpacer.height, 20.0f, 20.0f, 20.0f, 20.0f);
        AddChild(_dialog);
        _dialog.MoveToBack();

        // fit to screen
        FitToScreen(contentSpacer.height);

        // close button
        _buttonClose = new FButtonScale("Button_Close", 10.0f);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3.0f);
        _buttonClose.data = "Close";
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.75f;
        _buttonClose.y = header.y;
        contentSpacer.AddStaticChild(_buttonClose);
    }

    /// <summary>
    /// Each added subscription must be matched by a removal in HandleRemovedFromStage. Optional
    /// buttons are null-checked because they exist only when their condition held during
    /// construction.
    /// </summary>
    public override void HandleAddedToStage() {
        _buttonMusic.SignalRelease += HandleButtonRelease;
        _buttonSoundFx.SignalRelease += HandleButtonRelease;
        if (_buttonVibration != null) {
            _buttonVibration.SignalRelease += HandleButtonRelease;
        }
        if (_buttonRemoveAds != null) {
            _buttonRemoveAds.SignalRelease += HandleButtonRelease;
            // The store manager is a long-lived instance, so this handler keeps the dialog
            // reachable until it is removed again below.
            StoreManager.instance.BuyStateChanged += BuyStateChanged;
        }
        if (_buttonRestore != null) {
            _buttonRestore.SignalRelease += HandleButtonRelease;
            StoreManager.instance.RestoreStateChanged += RestoreStateChanged;
        }
        _buttonCredits.SignalRelease += HandleButtonRelease;
        if (_buttonReset != null) {
            _buttonReset.SignalRelease += HandleButtonRelease;
        }
        _buttonPrevSplatterColor.SignalRelease += HandleButtonRelease;
        _buttonNextSplatterColor.SignalRelease += HandleButtonRelease;
        if (_buttonPrevQuality != null) {
            _buttonPrevQuality.SignalRelease += HandleButtonRelease;
        }
        if (_buttonNextQuality != null) {
            _buttonNextQuality.SignalRelease += HandleButtonRelease;
        }
        _buttonClose.SignalRelease += HandleButtonRelease;

        if (Gdpr.IsGdprApplicable) {
            _buttonGDPR.SignalRelease += HandleButtonRelease;
        }
        base.HandleAddedToStage();
    }

    /// <summary>
    /// Mirrors HandleAddedToStage exactly. A store handler left attached would keep calling into a
    /// dialog that is no longer shown.
    /// </summary>
    public override void HandleRemovedFromStage() {
        _buttonMusic.SignalRelease -= HandleButtonRelease;
        _buttonSoundFx.SignalRelease -= HandleButtonRelease;
        if (_buttonVibration != null) {
            _buttonVibration.SignalRelease -= HandleButtonRelease;
        }
        if (_buttonRemoveAds != null) {
            _buttonRemoveAds.SignalRelease -= HandleButtonRelease;
            StoreManager.instance.BuyStateChanged -= BuyStateChanged;
        }
        if (_buttonRestore != null) {
            _buttonRestore.SignalRelease -= HandleButtonRelease;
            StoreManager.instance.RestoreStateChanged -= RestoreStateChanged;
        }
        _buttonCredits.SignalRelease -= HandleButtonRelease;
        if (_buttonReset != null) {
            _buttonReset.SignalRelease -= HandleButtonRelease;
        }
        _buttonPrevSplatterColor.SignalRelease -= HandleButtonRelease;
        _buttonNextSplatterColor.SignalRelease -= HandleButtonRelease;
        if (_buttonPrevQuality != null) {
            _buttonPrevQuality.SignalRelease -= HandleButtonRelease;
        }
        if (_buttonNextQuality != null) {
            _buttonNextQuality.SignalRelease -= HandleButtonRelease;
        }
        _buttonClose.SignalRelease -= HandleButtonRelease;

        if (Gdpr.IsGdprApplicable) {
            _buttonGDPR.SignalRelease -= HandleButtonRelease;
        }
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Dispatches by comparing the sender with each button field. A field that was never created is
    /// null and never matches, because a released button is always a real instance.
    /// </summary>
    private void HandleButtonRelease(FButton button) {
        if (button == _buttonReset) {
            // Asks for confirmation in a child yes/no dialog. Only when its last pressed data
            // equals "Yes" are stats, settings, splatters and local achievements reset and saved,
            // after which the music, sound and splatter controls are refreshed from the reset
            // settings. The child removes itself whichever answer was chosen.
            Dialog dialog = new DialogYesNo(TextManager.GetInstance().GetText("RESET_HEADER"), TextManager.GetInstance().GetText("RESET_ARE_YOU_SURE"), TextManager.GetInstance().GetText("YES"), TextManager.GetInstance().GetText("NO"));
            dialog.Show(DialogAnimations.GrowShrinkAlpha);
            dialog.DialogClosed += delegate(Dialog dlg) {
                if (dialog.lastPressedButtonData.Equals("Yes")) {
                    Stats.instance.Reset();
                    Stats.instance.Save();
                    Settings.instance.Reset();
                    Settings.instance.Save();
                    Splatters.instance.Reset();
                    Splatters.instance.Save();
                    LocalAchievements.instance.Reset();
                    LocalAchievements.instance.Save();

                    UpdateMusicButton();
                    UpdateSoundFxButton();
                    UpdateSplatterColor();
                }
                dlg.RemoveFromContainer();
            };
            AddChild(dialog);
        } else if (button == _buttonRemoveAds) {
            // The indicator goes on the stage transition layer rather than into this dialog, then
            // fades in. BuyStateChanged fades it out when the purchase reaches an end state.
            CreateProgressIndicator();
            ShowProgressIndicator();
            StoreManager.instance.BuyProduct("com.zalmevel.mmmfingers.remove_ads");
        } else if (button == _buttonRestore) {
            CreateProgressIndicator();
            ShowProgressIndicator();
            StoreManager.instance.RestorePurchases();
        } else if (button == _buttonCredits) {
            Dialog dialog = new DialogCredits();
            dialog.Show(DialogAnimations.GrowShrinkAlpha);
            dialog.DialogClosed += delegate(Dialog dlg) {
                dlg.RemoveFromContainer();
            };
            AddChild(dialog);
        } else if (button == _buttonMusic) {
            // Flip, save, then redraw and reapply. The click sound plays whatever the new music
            // state is.
            Settings.instance.musicOn = !Settings.instance.musicOn;
            Settings.instance.Save();
            UpdateMusicButton();
            SoundPlayer.instance.PlaySound("Button");
        } else if (button == _buttonSoundFx) {
            // The click plays after UpdateSoundFxButton has set the effects volume, so turning
            // effects off is silent and turning them on is heard.
            Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
            Settings.instance.Save();
            UpdateSoundFxButton();
            SoundPlayer.instance.PlaySound("Button");
        } else if (button == _buttonVibration) {
            Settings.instance.vibrationOn = !Settings.instance.vibrationOn;
            Settings.instance.Save();
            UpdateVibrationButton();
            SoundPlayer.instance.PlaySound("Button");
        } else if (button == _buttonClose) {
            // Hides with an animation and records "Close" as the result. It then drops only this
            // button's subscription, so further taps during the hide animation do nothing.
            // Removing it again in HandleRemovedFromStage has no effect.
            Hide(DialogAnimations.GrowShrinkAlpha);
            _lastPressedButtonData = button.data;
            if (_buttonClose != null) {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        } else if (button == _buttonNextSplatterColor) {
            // Wraps through the six indices that UpdateSplatterColor names: from 5, next gives 0.
            Settings.instance.splatterColor = RXMath.Mod(Settings.instance.splatterColor + 1, 6);
            Settings.instance.Save();
            UpdateSplatterColor();
        } else if (button == _buttonPrevSplatterColor) {
            // Wrapping the other way: from 0, previous gives 5 rather than -1, which the switch in
            // UpdateSplatterColor would not match.
            Settings.instance.splatterColor = RXMath.Mod(Settings.instance.splatterColor - 1, 6);
            Settings.instance.Save();
            UpdateSplatterColor();
        } else if (button == _buttonNextQuality || button == _buttonPrevQuality) {
            if (Settings.instance.qualityLevel == QualityLevel.Low) {
                Settings.instance.qualityLevel = QualityLevel.High;
                QualitySettings.SetQualityLevel(2, true);
                Application.targetFrameRate = 60;
            } else {
                Settings.instance.qualityLevel = QualityLevel.Low;
                QualitySettings.SetQualityLevel(0, true);
                Application.targetFrameRate = 45;
            }
            Settings.instance.Save();
            UpdateQuality();
        } else if (Gdpr.IsGdprApplicable && button == _buttonGDPR) {
            // Touch input is switched off while the consent popup is open. It is switched back on
            // in the callback, after the consent choice has been passed to the session start call
            // and to the ad SDK's personal-data consent setting.
            FTouchManager.isEnabled = false;
            GdprConsentPopupWindow.Show((bool trackingAllowed) => {
                NoodleNewsClient.StartSession("google", !trackingAllowed);
                ChartboostSDK.Chartboost.setPIDataUseConsent(trackingAllowed ? ChartboostSDK.CBPIDataUseConsent.YesBehavioral : ChartboostSDK.CBPIDataUseConsent.NoBehavioral);
                FTouchManager.isEnabled = true;
            });
        }
    }
    
    /// <summary>
    /// None and Buying leave the indicator showing. Cancel and Error queue a message-bar notice
    /// before hiding it, and Done only hides it.
    /// </summary>
    private void BuyStateChanged() {
        switch(StoreManager.instance.storeBuyState) {
        case StoreBuyStates.None:
        case StoreBuyStates.Buying:
            break;
        case StoreBuyStates.Cancel:
            MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("SHOP_CANCELLED"), TextManager.GetInstance().GetText("SHOP_CANCELLED_TEXT"), "Medal_Store", 1.0f, 3.0f);
            HideProgressIndicator();
            break;
        case StoreBuyStates.Done:
            HideProgressIndicator();
            break;
        case StoreBuyStates.Error:
            MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("SHOP_PURCHASE_ERROR"), TextManager.GetInstance().GetText("SHOP_PURCHASE_ERROR_TEXT"), "Medal_Store", 1.0f, 3.0f);
            HideProgressIndicator();
            break;
        }
    }

    /// <summary>
    /// Restore ends silently: Done and Error both just hide the indicator, with no message.
    /// </summary>
    private void RestoreStateChanged() {
        switch(StoreManager.instance.storeRestoreState) {
        case StoreRestoreStates.None:
        case StoreRestoreStates.Restoring:
            break;
        case StoreRestoreStates.Done:
        case StoreRestoreStates.Error:
            HideProgressIndicator();
            break;
        }
    }
    
    /// <summary>
    /// Maps the stored index 0 to 5 onto localized colour names; any other value leaves the label
    /// unchanged. The row is re-laid out because the new name changes the label width.
    /// </summary>
    private void UpdateSplatterColor() {
        switch(Settings.instance.splatterColor) {
        case 0: _labelSplatterColor.text = TextManager.GetInstance().GetText("RED"); break;
        case 1: _labelSplatterColor.text = TextManager.GetInstance().GetText("GREEN"); break;
        case 2: _labelSplatterColor.text = TextManager.GetInstance().GetText("BLUE"); break;
        case 3: _labelSplatterColor.text = TextManager.GetInstance().GetText("YELLOW"); break;
        case 4: _labelSplatterColor.text = TextManager.GetInstance().GetText("PURPLE"); break;
        case 5: _labelSplatterColor.text = TextManager.GetInstance().GetText("RAINBOW"); break;
        }
        _splatterColorSpacer.UpdatePositions();
    }

    /// <summary>
    /// Only Low and High are named here. Re-layout is needed for the same reason as the splatter
    /// row.
    /// </summary>
    private void UpdateQuality() {
        switch (Settings.instance.qualityLevel) {
        case QualityLevel.Low: _labelQuality.text = TextManager.GetInstance().GetText("LOW"); break;
        case QualityLevel.High: _labelQuality.text = TextManager.GetInstance().GetText("HIGH"); break;
        }
        _qualitySpacer.UpdatePositions();
    }

    /// <summary>
    /// Besides redrawing, this sets the "Sound FXs" volume to 1 or 0, so effects are muted through
    /// volume.
    /// </summary>
    private void UpdateSoundFxButton() {
        if (Settings.instance.soundFxOn) {
            _buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
        } else {
            _buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
        }
        SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1.0f : 0.0f);
    }
    
    /// <summary>
    /// Also enables or disables music, so calling this from the constructor or after a reset
    /// reapplies the stored setting.
    /// </summary>
    private void UpdateMusicButton() {
        if (Settings.instance.musicOn) {
            _buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
        } else {
            _buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
        }
        AudioController.EnableMusic(Settings.instance.musicOn);
    }

    /// <summary>
    /// Only swaps the checkbox image; no vibration call is made here.
    /// </summary>
    private void UpdateVibrationButton() {
        if (Settings.instance.vibrationOn) {
            _buttonVibration.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
        } else {
            _buttonVibration.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
        }
    }
    
    /// <summary>
    /// Each call creates a new indicator and adds it to the stage transition container, replacing
    /// whatever the field held.
    /// </summary>
    private void CreateProgressIndicator() {
        _progressIndicator = new ProgressIndicator();
        MmmFingersMain.stageTransition.AddChild(_progressIndicator);
    }
    
    private void ShowProgressIndicator() {
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1.0f));
    }
    
    /// <summary>
    /// Fades out over 0.3 seconds and removes the node when the tween completes. The field can be
    /// cleared at once because the tween keeps its own reference to its target.
    /// </summary>
    private void HideProgressIndicator() {
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
        _progressIndicator = null;
    }
}
