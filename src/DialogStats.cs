/*
 * Builds a statistics dialog in its constructor: a medal row with one medal per rank, with banners
 * and sparkles drawn from collected counts, a recent-scores graph, caption and value lines for
 * completion, scores and games played, rank lines when signed in, and a share button when social
 * features are available. Button signals are wired through StartListening and StopListening. The
 * stage handlers call these, and so does the info button, to silence this dialog while the
 * achievements dialog is open. HandleUpdate runs two per-frame tasks: pumping the social manager
 * during a share, and polling for loaded ranks to fill the two rank labels.
 */
using Noodle;

public class DialogStats : Dialog {
    // data
    private FSliceSprite _dialog = null;
    private FButtonScale _buttonClose = null;
    private FButtonScale _buttonShare = null;
    private FButtonScale _buttonInfo = null;
    /// <summary>
    /// Set when a share starts, and cleared by HandleUpdate once the social manager reports Idle.
    /// </summary>
    private bool _sharing = false;
    private FLabel _labelRankGlobal;
    private FLabel _labelRankFriends;
    private bool _rankUpdateNeeded = false;
    /// <summary>
    /// Starts at 0, so the first rank check happens on the first update.
    /// </summary>
    private float _rankUpdateTimer;

    public DialogStats() : base("DialogStats") {
        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;
        
        FSpacer contentSpacer = new FSpacer(FSpacerType.Vertical);
        contentSpacer.spacing = Defines.GUI_SPACING;
        contentSpacer.marginTop = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginBottom = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginLeft = Defines.GUI_SPACING * 2.0f;
        contentSpacer.marginRight = Defines.GUI_SPACING * 2.0f;
        AddChild(contentSpacer);

        // Eight spacings narrower than the screen; this is the width used for the medal row, the
        // graph and every stats line.
        float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 8.0f;

        FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("STATS"));
        contentSpacer.AddChild(header);

        FSpacer medalSpacer = new FSpacer(FSpacerType.Horizontal);
        medalSpacer.spacing = Defines.GUI_SPACING;
        // Auto layout is off so positions are computed once, after all medals are added.
        medalSpacer.autoUpdate = false;
        bool needBannerSpacer = false;
        for (int i = 0; i < Ranks.NrOfRanks; i++) {
            int rankState = Stats.instance.DetermineRankState(i);
            Medal medal = new Medal(i, rankState);
            uint collected = Stats.instance.medalsCollected[i];
            // A medal gets a banner once at least one has been collected, and sparkles once the
            // count reaches the Cleared threshold.
            if (collected > 0) {
                medal.AddBanner(collected, rankState);
                needBannerSpacer = true;
            }
            if (collected >= Medal.rankStatesValues[Rank_States.Cleared]) {
                medal.Sparkle();
            }
            medalSpacer.AddChild(medal);
        }
        medalSpacer.UpdatePositions();
        Effects.ScaleToFitWidth(medalSpacer, lineWidth);
        contentSpacer.AddChild(medalSpacer);

        // An invisible blank sprite reserves half the banner's source height below the medal row,
        // but only when at least one banner was added.
        if (needBannerSpacer) {
            FSprite bannerSpacer = new FSprite("Blank");
            bannerSpacer.alpha = 0.0f;
            bannerSpacer.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.5f;
            contentSpacer.AddChild(bannerSpacer);
        }

        FSpacer graphSpacer = new FSpacer(FSpacerType.Vertical);
        graphSpacer.marginTop = Defines.GUI_SPACING;
        graphSpacer.marginBottom = Defines.GUI_SPACING;
        FLabel graphHeader = new FLabel("Font_Small", TextManager.GetInstance().GetText("STATS_RECENT_SCORES"));
        graphHeader.color = Defines.TEXT_COLOR;
        graphSpacer.AddChild(graphHeader);
        ScoresGraph graph = new ScoresGraph(lineWidth, 75.0f);
        graphSpacer.AddChild(graph);
        graphSpacer.UpdatePositions();
        contentSpacer.AddChild(graphSpacer);

        FSpacer statsSpacer = new FSpacer(FSpacerType.Vertical);

        // Created before the lines so it can be placed beside the completion caption.
        _buttonInfo = new FButtonScale("Button_Info", 10);
        _buttonInfo.SetColors(Defines.TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);

        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", lineWidth, _buttonInfo);
        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"), lineWidth);
        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"), Stats.instance.scoreDailyRecord.ToString("#,##0"), lineWidth);
        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_SESSION_BEST"), Stats.instance.scoreSessionRecord.ToString("#,##0"), lineWidth);
        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"), Stats.instance.scoreTotal.ToString("#,##0"), lineWidth);
        AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"), Stats.instance.gamesPlayed.ToString("#,##0"), lineWidth);
        if (NoodleSocial.Instance.IsSignedIn()) {
            // Rank lines are built with wide sample values so AddLineToSpacer chooses its layout
            // for a long rank. The texts are then reset to "-" until HandleUpdate fills in the
            // loaded ranks.
            _labelRankGlobal = AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_RANK_GLOBAL"), "1,000,000", lineWidth);
            _labelRankFriends = AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_RANK_FRIENDS"), "100", lineWidth);
            _labelRankGlobal.text = "-";
            _labelRankFriends.text = "-";
            _rankUpdateNeeded = true;
        }

        statsSpacer.UpdatePositions();
        contentSpacer.AddChild(statsSpacer);

        if (SocialManager.instance.areSocialFeaturesAvailable) {
            _buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"));
            contentSpacer.AddChild(_buttonShare);
        }

        contentSpacer.UpdatePositions();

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

    public override void HandleAddedToStage() {
        StartListening();
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage() {
        StopListening();         
        base.HandleRemovedFromStage();
    }

    private void StartListening() {
        if (_buttonShare != null) {
            _buttonShare.SignalRelease += HandleButtonRelease;
        }
        _buttonClose.SignalRelease += HandleButtonRelease;
        _buttonInfo.SignalRelease += HandleButtonRelease;
    }

    private void StopListening() {
        if (_buttonShare != null) {
            _buttonShare.SignalRelease -= HandleButtonRelease;
        }
        _buttonClose.SignalRelease -= HandleButtonRelease;
        _buttonInfo.SignalRelease -= HandleButtonRelease;
    }

    /// <summary>
    /// Puts a left-anchored caption at the left edge and a right-anchored value at the right edge
    /// of a row lineWidth wide. If both texts together are wider than that, for example 180 + 130 =
    /// 310 against 280, they are stacked instead: each is scaled to fit, the caption raised and the
    /// value lowered by half their heights. Sizes are set by hand because auto layout is off.
    /// Returns the value label so callers can change it later.
    /// </summary>
    private FLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null) {
        FLabel leftLabel = new FLabel("Font_Small", left);
        leftLabel.color = Defines.TEXT_COLOR;
        leftLabel.anchorX = 0.0f;
        FLabel rightLabel = new FLabel("Font_Small", right);
        rightLabel.color = Defines.TEXT_COLOR;
        rightLabel.anchorX = 1.0f;

        FSpacer innerSpacer = new FSpacer(FSpacerType.Vertical);

        if (leftLabel.textRect.width + rightLabel.textRect.width > lineWidth) {
            innerSpacer.autoUpdate = false;
            Effects.ScaleToFitWidth(leftLabel, lineWidth);
            leftLabel.x = -lineWidth * 0.5f;
            leftLabel.y = leftLabel.textRect.height * 0.5f;
            innerSpacer.AddChild(leftLabel);
            Effects.ScaleToFitWidth(rightLabel, lineWidth);
            rightLabel.x = lineWidth * 0.5f;
            rightLabel.y = -rightLabel.textRect.height * 0.5f;
            innerSpacer.AddChild(rightLabel);
            innerSpacer.width = lineWidth;
            innerSpacer.height = leftLabel.textRect.height + rightLabel.textRect.height;
            spacer.AddChild(innerSpacer);
        } else {
            innerSpacer = new FSpacer(FSpacerType.Horizontal);
            innerSpacer.autoUpdate = false;
            leftLabel.x = -lineWidth * 0.5f;
            innerSpacer.AddChild(leftLabel);
            rightLabel.x = lineWidth * 0.5f;
            innerSpacer.AddChild(rightLabel);
            innerSpacer.width = lineWidth;
            innerSpacer.height = leftLabel.textRect.height;
            spacer.AddChild(innerSpacer);
        }

        // An optional button sits just past the caption text, half its own width beyond it, at the
        // caption's height.
        if (button != null) {
            button.x = leftLabel.x + leftLabel.textRect.width + button.sprite.width * 0.5f;
            button.y = leftLabel.y;
            innerSpacer.AddStaticChild(button);
        }
        return rightLabel;
    }
    private void HandleButtonRelease(FButton button) {
        if (button == _buttonClose) {
            Hide(DialogAnimations.GrowShrinkAlpha);
            _lastPressedButtonData = button.data;
            if (_buttonClose != null) {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        } else if (button == _buttonInfo) {
            // Stops listening so this dialog ignores taps while the achievements dialog is on top.
            // Listening resumes in the close callback, before that dialog removes itself.
            StopListening();
            Dialog dialog = new DialogAchievements();
            dialog.Show(DialogAnimations.GrowShrinkAlpha);
            dialog.DialogClosed += delegate(Dialog dlg) {
                StartListening();
                dlg.RemoveFromContainer();
            };
            AddChild(dialog);
        } else if (button == _buttonShare) {
            // Fades out the info and close buttons, sets the flag HandleUpdate watches, and marks
            // the next session reset to be skipped before starting the share.
            string text = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");
            _sharing = true;
            Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0.0f));
            Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0.0f));
            Stats.instance.skipNextSessionReset = true;
            SocialManager.instance.Share(text);
        }
    }

    public override void HandleUpdate() {
        // Drives the social manager with MmmFingersMain.time each frame until it reports Idle,
        // then fades the two buttons back in.
        if (_sharing) {
            SocialManager.instance.Update(MmmFingersMain.time);
            if (SocialManager.instance.state == SocialStates.Idle) {
                _sharing = false;
                Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1.0f));
                Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1.0f));
            }
        }
        // Counts the timer down by MmmFingersMain.time. Whenever it reaches zero, it checks
        // whether scores have loaded and then resets it to 0.25, so the check repeats until
        // scoreLoadState is Done. At that point the labels are filled and polling stops.
        if (_rankUpdateNeeded) {
            _rankUpdateTimer -= MmmFingersMain.time;
            if (_rankUpdateTimer <= 0.0f) {
                if (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done) {
                    _labelRankGlobal.text = ScoresAndAchievementsManager.instance.globalRank.ToString("#,##0");
                    _labelRankFriends.text = ScoresAndAchievementsManager.instance.friendRank.ToString("#,##0");    
                    _rankUpdateNeeded = false;
                }
                _rankUpdateTimer = 0.25f;
            }
        }
        base.HandleUpdate();
    }
}
