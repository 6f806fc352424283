/*
 * Runs one round of the hold-your-finger game and the title screen around it. A six-state machine
 * drives the page: touches and per-frame checks in HandleUpdate raise Touch, Done, Game_Over or
 * Share events, and each registered handler does its work and then sets the next state itself. The
 * touch callbacks keep _touched and _lastKnownTouchPosition current, and HandleUpdate reads them
 * each frame to end the round on a long release; a touch that lands far from the last one, or the
 * game's GizmoHit signal, ends it at once. The side button columns slide in or out under
 * _buttonsEnabled and _buttonsProgress. All dialogs share the single _dialog field, and a game
 * cannot start while it is set.
 */
using System;
using UnityEngine;
using Noodle;

#pragma warning disable 429

/// <summary>
/// Registers itself as a single-touch target only while it is on the stage, so it gets touch
/// callbacks only then.
/// </summary>
public class PageGame : Page, FCapturedTouchableInterface, FSingleTouchableInterface
{
	/// <summary>
	/// These values index the StateMachine table, so nrOfStates must equal the number of states for
	/// the machine to be sized correctly.
	/// </summary>
	private class GamePageStates
	{
		public const int Idle = 0;
		public const int Opening = 1;
		public const int Playing = 2;
		public const int Tutorial = 3;
		public const int Closing = 4;
		public const int Sharing = 5;

		public const int nrOfStates = 6;
	}

	/// <summary>
	/// Event indices for the same table; nrOfEvents must match the number of events.
	/// </summary>
	private class GamePageEvents
	{
		public const int Touch = 0;
		public const int Done = 1;
		public const int Game_Over = 2;
		public const int Share = 3;

		public const int nrOfEvents = 4;
	}

	private StateMachine _stateMachine;

	/// <summary>
	/// Has two uses. In Idle it counts seconds since ReturnToTitle, which sets the minimum time
	/// before a touch can start a game. In Closing it is the phase of the border pulse.
	/// </summary>
	private float _progress;

	private FContainer _gameContainer;
	private Game _game;
	private FContainer _borderContainer;
	private FLabel _labelScore;
	/// <summary>
	/// The displayed score. During Playing it climbs by one per frame toward _game.score.
	/// </summary>
	private int _score;

	private FSubSprite _borderTop;
	private FSubSprite _borderBottom;
	private FSubSprite _borderLeft;
	private FSubSprite _borderRight;
	private FSubSprite _borderTopLeft;
	private FSubSprite _borderTopRight;
	private FSubSprite _borderBottomLeft;
	private FSubSprite _borderBottomRight;
	/// <summary>
	/// A thin vertical line at the screen centre. It is only shown while the current game has been
	/// played in the left half with a score of at least 50.
	/// </summary>
	private FSprite _line;

	private TutorialHand _tutorialHand;
	private TutorialWarning _tutorialWarning;

	private Dialog _dialog;

	private FContainer _monsterContainer;
	private Monster _monster;

	private FContainer _buttonsContainer;
	private FSpacer _buttonsLeft;
	/// <summary>
	/// The hide positions put a column just past its screen edge, and the show positions are its
	/// resting corner spot. All four are computed once in CreateButtons.
	/// </summary>
	private float _buttonsLeftHidePosX;
	private float _buttonsLeftShowPosX;
	private FSpacer _buttonsRight;
	private float _buttonsRightHidePosX;
	private float _buttonsRightShowPosX;
	private FButtonScale _buttonSettings;
	private FButtonScale _buttonStats;
	private GooglePlayButtonsTray _googlePlayButtonsTray;
	private Tray _statsTray;
	private FButtonScale _buttonMedal;
	private FButtonScale _buttonShare;
	private FButtonScale _buttonGooglePlay;
	private FButtonScale _buttonLeaderboards;
	private FButtonScale _buttonAchievements;
	/// <summary>
	/// Records which element set the leaderboards button currently shows, so HandleUpdate swaps the
	/// elements only when sign-in status changes.
	/// </summary>
	private bool _buttonLeaderboardsEnabled = false;
	private string _buttonLeaderboardsElementName, _buttonLeaderboardsDisabledElementName;
	private string _buttonAchievementsElementName;
	private FButtonScale _buttonMoreGames;
	/// <summary>
	/// Sets the slide direction that HandleUpdate animates. _buttonsProgress runs from 0 to 1 for
	/// each slide and is reset by ShowButtons and HideButtons.
	/// </summary>
	private bool _buttonsEnabled;
	private float _buttonsProgress;
	private float _buttonShareProgress;
	private bool _bounceButtonShare;
	/// <summary>
	/// Stops the share button from bouncing again once it has been used. It is cleared in
	/// ReturnToTitle.
	/// </summary>
	private bool _shareButtonUsed;

	private bool _touched;
	/// <summary>
	/// Stays true only while every touch sample in the current game had x below 0. Once false, it
	/// stays false for the rest of that game.
	/// </summary>
	private bool _leftOnly;
	/// <summary>
	/// Only true when the Lefty achievement is below 100%, so left-only tracking stops once that
	/// achievement is complete.
	/// </summary>
	private bool _doLeftOnlyCheck;

	/// <summary>
	/// The Time.timeSinceLevelLoad value at the last release. Playing ends the round once no finger
	/// has been down for more than 0.25 s past this time.
	/// </summary>
	private double _lastReleaseTime;
	/// <summary>
	/// Set to (-screen width, -screen height) when play begins. That value marks "no previous
	/// position", so the jump check in HandleSingleTouchBegan skips the first touch after that.
	/// </summary>
	private Vector2 _lastKnownTouchPosition;
	/// <summary>
	/// A negative value stops HandleUpdate from calling CheckStats. A positive value is the delay
	/// in seconds before the next check.
	/// </summary>
	private float _statCheckTimer;
	private bool _waitForRankings;

	private bool inputDisabled = false;

	/// <summary>
	/// Only the seven (event, state) pairs below have handlers, and each handler sets the following
	/// state itself.
	/// </summary>
	public PageGame() : base(PageTypes.GamePage)
	{
		_stateMachine = new StateMachine(GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);

		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Idle, StartNewGame);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Opening, StartPlaying);
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, GamePageStates.Playing, HandleGameOver);
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Tutorial, EndTutorial);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Closing, ReturnToTitle);
		_stateMachine.AddEventHandler(GamePageEvents.Share, GamePageStates.Idle, StartSharing);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Sharing, EndSharing);

		// The page starts in Closing so that the first HandleUpdate waits for the closed monster
		// and then fires Done, which runs ReturnToTitle and sets up the idle title screen.
		_stateMachine.state = GamePageStates.Closing;

		// The border container is added after the game container, so the border and the score
		// label draw over the game.
		AddChild(_gameContainer = new FContainer());
		AddChild(_borderContainer = new FContainer());

		_game = new Game();

		// Anchored at its top edge, one GUI_SPACING below the screen top. It stays hidden until
		// StartNewGame.
		_labelScore = new FLabel("Font_Big", "0");
		_labelScore.color = Defines.TEXT_COLOR;
		_labelScore.anchorY = 1.0f;
		_labelScore.x = 0.0f;
		_labelScore.y = Futile.screen.halfHeight-Defines.GUI_SPACING;
		_labelScore.isVisible = false;
		_borderContainer.AddChild(_labelScore);

		CreateTutorial();

		// The monster lives on its own stage. Close(false, 0) followed by Update(0) puts it in its
		// closed state at once, which the Closing state waits for.
		MmmFingersMain.stageMonster.AddChild(_monsterContainer = new FContainer());
		_monster = new Monster(0.0f, -Futile.screen.halfHeight*0.45f);
		_monsterContainer.AddChild(_monster);
		_monster.Close(false, 0f);
		_monster.Update(0f);

		CreateButtons();

		// Parks the share button off-screen until HandleGameOver moves it back to x = 0.
		if (_buttonShare != null)
		{
			_buttonShare.x = -1000f;
		}

		inputDisabled = false;

		Background.instance.Init();
	}

	/// <summary>
	/// Builds the left column (settings, stats and, when social features exist, share) and the
	/// right column. It places them in the top corners and records their slide positions. The
	/// columns are not added to _buttonsContainer here; ShowButtons adds them. The medal button
	/// goes straight into _buttonsContainer at alpha 0, and ShowButtons places it over the
	/// monster's medal so tapping the medal opens stats.
	/// </summary>
	private void CreateButtons()
	{
		_buttonsContainer = new FContainer();

		MmmFingersMain.stageGui.AddChild(_buttonsContainer);

		_buttonsLeft = new FSpacer(FSpacerType.Vertical, false);

		_buttonSettings = new FButtonScale("Button_Settings", 10f);
		_buttonsLeft.AddChild(_buttonSettings);

		_buttonStats = new FButtonScale("Button_Stats", 10f);
		_buttonsLeft.AddChild(_buttonStats);

		_buttonMedal = new FButtonScale("Medal_Bronze", 10f);
		_buttonMedal.alpha = 0f;
		_buttonsContainer.AddChild(_buttonMedal);

		if (SocialManager.instance.areSocialFeaturesAvailable)
		{
			_buttonShare = new FButtonScale("Button_Share", 10f);
			_buttonsLeft.AddChild(_buttonShare);
		}

		// update positions
		_buttonsLeft.UpdatePositions();
		// Centres the column inside the top-left corner. For example, with a half width of 320, a
		// column width of 80 and a spacing of 10, x = -320 + 40 + 10 = -270.
		_buttonsLeft.x = -Futile.screen.halfWidth + _buttonsLeft.width*0.5f + Defines.GUI_SPACING;
		_buttonsLeft.y = Futile.screen.halfHeight - _buttonsLeft.height * 0.5f - Defines.GUI_SPACING;

		// stats tray
		_statsTray = new Tray(((_buttonStats.sprite.width*0.5f)+Defines.GUI_SPACING), (Futile.screen.width-(_buttonStats.sprite.width*2.0f))-(Defines.GUI_SPACING*4.0f));
		_buttonsLeft.AddStaticChild(_statsTray);
		// Sent behind the column's buttons and centred on the stats button.
		_statsTray.MoveToBack();
		_statsTray.x = _buttonStats.x;
		_statsTray.y = _buttonStats.y;

		////////////////////////RIGHT BUTTONS////
		_buttonsRight = new FSpacer(FSpacerType.Vertical, false);

		_buttonLeaderboardsElementName = "Button_Leaderboards";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Disabled";

		_buttonLeaderboardsElementName = "Button_Leaderboards_Google_Play_Leaderboards";
		_buttonAchievementsElementName = "Button_Leaderboards_Google_Play_Achievements";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Google_Play_Disabled";

		// The leaderboards and achievements buttons are not in the column. They live in
		// _googlePlayButtonsTray, which opens from this button.
		_buttonGooglePlay = new FButtonScale("Button_Leaderboards_Google_Play", 10f);
		_buttonsRight.AddChild(_buttonGooglePlay);

		_buttonLeaderboards = new FButtonScale(_buttonLeaderboardsElementName, 10f);
		_buttonAchievements = new FButtonScale(_buttonAchievementsElementName, 10f);
		_googlePlayButtonsTray = new GooglePlayButtonsTray(_buttonLeaderboards, _buttonAchievements);
		_buttonsRight.AddStaticChild(_googlePlayButtonsTray);
		_googlePlayButtonsTray.MoveToBack();

		_googlePlayButtonsTray.x = _buttonGooglePlay.x;
		_googlePlayButtonsTray.y = _buttonGooglePlay.y;

		_buttonMoreGames = new FButtonScale("Button_More_Games", 10f);
		_buttonsRight.AddChild(_buttonMoreGames);

		_buttonsRight.UpdatePositions();
		_buttonsRight.x = Futile.screen.halfWidth - _buttonsRight.width*0.5f - Defines.GUI_SPACING;
		_buttonsRight.y = Futile.screen.halfHeight - _buttonsRight.height*0.5f - Defines.GUI_SPACING;

		// Example: with a half width of 320 and a column width of 80, the hide x is -360. That
		// puts the column's right edge on the left screen edge.
		_buttonsLeftHidePosX = -Futile.screen.halfWidth-_buttonsLeft.width*0.5f;
		_buttonsLeftShowPosX = _buttonsLeft.x;
		_buttonsRightHidePosX = Futile.screen.halfWidth+_buttonsRight.width*0.5f;
		_buttonsRightShowPosX = _buttonsRight.x;

		// Every button shares one handler, which tells the buttons apart by reference.
		_buttonSettings.SignalRelease += ButtonReleased;
		_buttonStats.SignalRelease += ButtonReleased;
		_buttonMedal.SignalRelease += ButtonReleased;
		if (_buttonShare != null)
		{
			_buttonShare.SignalRelease += ButtonReleased;
		}
		if (_buttonGooglePlay != null)
		{
			_buttonGooglePlay.SignalRelease += ButtonReleased;
		}
		_buttonLeaderboards.SignalRelease += ButtonReleased;
		_buttonAchievements.SignalRelease += ButtonReleased;
		_buttonMoreGames.SignalRelease += ButtonReleased;
	}

	/// <summary>
	/// Blocks button handling and StartNewGame, and slides the buttons away.
	/// </summary>
	public void DisableInput()
	{
		inputDisabled = true;
		HideButtons();
	}

	public void EnableInput()
	{
		inputDisabled = false;
		ShowButtons();
	}

	/// <summary>
	/// Does nothing while input is disabled. Settings and stats open a dialog only when none is
	/// open. The back-handler delegate closes the dialog the same way the dialog's own close event
	/// does.
	/// </summary>
	private void ButtonReleased(FButton button)
	{
		if(inputDisabled)
			return;

		if (button == _buttonSettings)
		{
			if (_dialog == null)
			{
				PrepDialogOpen();

				_dialog = new DialogSettings();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				MmmFingersMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;

				NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.OVERLAY_POPUP, () => {
					HandleDialogClosed(_dialog);
				});
			}
		}
		else if (button == _buttonStats || button == _buttonMedal)
		{
			if (_dialog == null)
			{
				PrepDialogOpen();

				_dialog = new DialogStats();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				MmmFingersMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;

				NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.OVERLAY_POPUP, () => {
					HandleDialogClosed(_dialog);
				});
			}
		}
		else if ((_buttonShare != null) && (button == _buttonShare))
		{
			// The share button stops bouncing as soon as it is pressed. The Share event only has a
			// handler in Idle.
			_bounceButtonShare = false;
			_buttonShare.scale = 1.0f;
			_stateMachine.HandleEvent(GamePageEvents.Share);
		}
		else if (button == _buttonGooglePlay)
		{

            Debug.Log("[PageGame] in GooglePlay 1111111111");
            // When not signed in, a press only starts authentication. The tray opens only on a
            // later press after sign-in.
            if(!NoodleSocial.Instance.IsSignedIn())
            {
                Debug.Log("[PageGame] in GooglePlay 222222222");
                NoodleSocial.Instance.Authenticate(null);
                Debug.Log("[PageGame] in GooglePlay 3333333333");
            }
			else
			{
				Debug.Log("[PageGame] in GooglePlay 444444444");

				// Any tray state other than Closed or Open is left alone, so presses during a tray
				// animation change nothing.
				switch (_googlePlayButtonsTray.state)
				{
                    case GooglePlayButtonsTrayStates.Closed:
                        Debug.Log("[PageGame] in GooglePlay 55555555");
                        _googlePlayButtonsTray.Open(_buttonGooglePlay.x, _buttonGooglePlay.y);
                        break;
                    case GooglePlayButtonsTrayStates.Open:
                        Debug.Log("[PageGame] in GooglePlay 66666666666");
                        _googlePlayButtonsTray.Close();
                        break;
				}
                Debug.Log("[PageGame] in GooglePlay 7777777777777");
			}
				
		}
        else if (button == _buttonLeaderboards)
        {
            // Set before the leaderboard or achievements view opens, so the next session reset is
            // skipped.
            Stats.instance.skipNextSessionReset = true;
            ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
            if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
			{
				_googlePlayButtonsTray.Close();
			}
        }
        else if (button == _buttonAchievements)
        {
            Stats.instance.skipNextSessionReset = true;
            ScoresAndAchievementsManager.instance.ShowAchievements();
            if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
			{
				_googlePlayButtonsTray.Close();
			}
        }
        else if (button == _buttonMoreGames)
        {
			NoodleNewsClient.ShowMoreGames();

			// While the more-games screen is up, back just pops this entry.
			NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.MORE_GAMES, () => {
				NoodleBackHandler.PopStack();
			});
        }
    }

	/// <summary>
	/// Starts the slide-out. HandleUpdate moves the columns and removes them once _buttonsProgress
	/// reaches 1. The medal is not in a column, so it is moved far off-screen at once.
	/// </summary>
	private void HideButtons()
	{
		if (_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
		{
			_googlePlayButtonsTray.Close();
		}

		_buttonsEnabled = false;
		_buttonsProgress = 0.0f;
		_buttonMedal.x = -10000f;
	}

	/// <summary>
	/// When the columns are off the stage, they are re-added at their hide positions so the
	/// slide-in starts off-screen. Progress restarts at 0 either way.
	/// </summary>
	private void ShowButtons()
	{
		if (_buttonsLeft.stage == null)
		{
			_buttonsContainer.AddChild(_buttonsLeft);
			_buttonsContainer.AddChild(_buttonsRight);
			_buttonsLeft.x = _buttonsLeftHidePosX;
			_buttonsRight.x = _buttonsRightHidePosX;
		}

		_buttonsEnabled = true;
		_buttonsProgress = 0.0f;

		if (_monster.medal != null)
		{
			Vector2 medalPosition = _monster.GetMedalPosition();
			_buttonMedal.x = medalPosition.x;
			_buttonMedal.y = medalPosition.y;
		}
		else
		{
			_buttonMedal.x = -10000;
		}

		// The share button only bounces when the monster is blinking its record text and share has
		// not been used since the last return to the title.
		if ((_buttonShare != null) && (_shareButtonUsed == false))
		{
			if (_monster.blinkRecordText == true)
			{
				_buttonShareProgress = 0.0f;
				_bounceButtonShare = true;
			}
			else
			{
				_buttonShare.scale = 1.0f;
				_bounceButtonShare = false;
			}
		}
	}

	/// <summary>
	/// Does nothing until CreateBorder has run, which first happens in StartNewGame.
	/// </summary>
	private void SetBorderColor(Color color, float alpha)
	{
		if (_borderTop == null)
		{
			return;
		}

		_borderTop.color = color;
		_borderTop.alpha = alpha;

		_borderBottom.color = color;
		_borderBottom.alpha = alpha;

		_borderLeft.color = color;
		_borderLeft.alpha = alpha;

		_borderRight.color = color;
		_borderRight.alpha = alpha;

		_borderTopLeft.color = color;
		_borderTopLeft.alpha = alpha;

		_borderTopRight.color = color;
		_borderTopRight.alpha = alpha;

		_borderBottomLeft.color = color;
		_borderBottomLeft.alpha = alpha;

		_borderBottomRight.color = color;
		_borderBottomRight.alpha = alpha;
	}

	/// <summary>
	/// The warning sits 1.5 hand heights above the hand. For example, with a half height of 480 and
	/// a hand height of 100, the hand is at y -240 and the warning at y -90.
	/// </summary>
	private void CreateTutorial()
	{
		_tutorialHand = new TutorialHand(10f, -Futile.screen.halfHeight*0.5f);

		_tutorialWarning = new TutorialWarning("Warning_Top_Dont_Let_Go", TextManager.GetInstance().GetText("DONT_LET_GO"));
		_tutorialWarning.x = 0f;
		_tutorialWarning.y = -Futile.screen.halfHeight*0.5f+_tutorialHand.height*1.5f;
	}

	private void ShowTutorial()
	{
		// The warning is shown once each time the flag is set. Releasing or jumping sets the flag,
		// and being bitten clears it. The flag is saved straight away, so it still holds after a
		// restart.
		if (Stats.instance.showReleaseWarning == true)
		{
			 MmmFingersMain.stageGui.AddChild(_tutorialWarning);
			 _tutorialWarning.scale = 0.5f;
			_tutorialWarning.alpha = 0.0f;

			// After a 0.4 s delay, the warning grows from half size and fades in over 0.2 s.
			Go.to(_tutorialWarning, 0.2f, new TweenConfig().setDelay(0.4f).floatProp("scale", 1.0f).floatProp("alpha", 1.0f).setEaseType(EaseType.BackIn));

			 Stats.instance.showReleaseWarning = false;
			 Stats.instance.Save();
		}

		_tutorialHand.Reset();
		MmmFingersMain.stageGui.AddChild(_tutorialHand);
		_tutorialHand.Show();
	}

	private void HideTutorial()
	{
		// Both items fade out and are removed from the stage when the tween finishes. The warning
		// is only faded when it was actually added.
		Go.to(_tutorialHand, 0.2f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
		if (_tutorialWarning.stage != null)
		{
			Go.to(_tutorialWarning, 0.2f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Begin()
	{
		base.Begin();
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	public override void HandleAddedToStage()
	{
		// The GizmoHit subscription and the touch target are added here and removed in
		// HandleRemovedFromStage, so they stay paired.
		_game.GizmoHit += HandleGizmoHit;

		Futile.touchManager.AddSingleTouchTarget(this);

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		_game.GizmoHit -= HandleGizmoHit;

		Futile.touchManager.RemoveSingleTouchTarget(this);

		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Frames the screen with eight slices of the "Border" element. The rects are fractions of the
	/// element: borderSizeX and borderSizeY both reduce to border, so each edge samples the outer
	/// 10%. borderSize is 15% of the screen width; for a 640-wide screen that is 96, and the top
	/// strip is 640 - 192 = 448 wide.
	/// </summary>
	private void CreateBorder()
	{
		// The left-only guide line is created here at alpha 0. CheckLeftOnly adds it to the
		// background stage later.
		_line = new FSprite("Blank");
		_line.width = 3;
		_line.height = Futile.screen.height;
		_line.color = Color.blue;
		_line.alpha = 0.0f;

		float borderSize = Futile.screen.width*0.15f;
		float border = 0.1f;

		FAtlasElement borderElement = Futile.atlasManager.GetElementWithName("Border");

		float originalWidth = borderElement.sourceRect.width;
		float originalHeight = borderElement.sourceRect.height;

		float borderSizeX = (originalWidth*border/originalWidth);
		float borderSizeY = (originalHeight*border/originalHeight);

		_borderTop = new FSubSprite("Border", new Rect(borderSizeX, 1.0f-borderSizeY, 1.0f-(borderSizeX*2.0f), borderSizeY));
		_borderTop.width = Futile.screen.width-(borderSize*2.0f);
		_borderTop.height = borderSize;
		_borderTop.anchorY = 1.0f;
		_borderTop.y = Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderTop);

		_borderBottom = new FSubSprite("Border", new Rect(borderSizeX, 0.0f, 1.0f-(borderSizeX*2.0f), borderSizeY));
		_borderBottom.width = Futile.screen.width-(borderSize*2.0f);
		_borderBottom.height = borderSize;
		_borderBottom.anchorY = 0.0f;
		_borderBottom.y = -Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderBottom);

		_borderLeft = new FSubSprite("Border", new Rect(0.0f, borderSizeY, borderSizeX, 1.0f-(borderSizeY*2.0f)));
		_borderLeft.width = borderSize;
		_borderLeft.height = Futile.screen.height-_borderTop.height-_borderBottom.height;
		_borderLeft.anchorX = 0.0f;
		_borderLeft.x = -Futile.screen.halfWidth;
		_borderContainer.AddChild(_borderLeft);

		_borderRight = new FSubSprite("Border", new Rect(1.0f-borderSizeX, borderSizeY, borderSizeX, 1.0f-(borderSizeY*2.0f)));
		_borderRight.width = borderSize;
		_borderRight.height = Futile.screen.height-_borderTop.height-_borderBottom.height;
		_borderRight.anchorX = 1.0f;
		_borderRight.x = Futile.screen.halfWidth;
		_borderContainer.AddChild(_borderRight);

		_borderTopLeft = new FSubSprite("Border", new Rect(0.0f, 1.0f-borderSizeY, borderSizeX, borderSizeY));
		_borderTopLeft.width = borderSize;
		_borderTopLeft.height = borderSize;
		_borderTopLeft.anchorX = 0.0f;
		_borderTopLeft.anchorY = 1.0f;
		_borderTopLeft.x = -Futile.screen.halfWidth;
		_borderTopLeft.y = Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderTopLeft);

		_borderTopRight = new FSubSprite("Border", new Rect(1.0f-borderSizeX, 1.0f-borderSizeY, borderSizeX, borderSizeY));
		_borderTopRight.width = borderSize;
		_borderTopRight.height = borderSize;
		_borderTopRight.anchorX = 1.0f;
		_borderTopRight.anchorY = 1.0f;
		_borderTopRight.x = Futile.screen.halfWidth;
		_borderTopRight.y = Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderTopRight);

		_borderBottomLeft = new FSubSprite("Border", new Rect(0.0f, 0.0f, borderSizeX, borderSizeY));
		_borderBottomLeft.width = borderSize;
		_borderBottomLeft.height = borderSize;
		_borderBottomLeft.anchorX = 0.0f;
		_borderBottomLeft.anchorY = 0.0f;
		_borderBottomLeft.x = -Futile.screen.halfWidth;
		_borderBottomLeft.y = -Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderBottomLeft);

		_borderBottomRight = new FSubSprite("Border", new Rect(1.0f-borderSizeX, 0.0f, borderSizeX, borderSizeY));
		_borderBottomRight.width = borderSize;
		_borderBottomRight.height = borderSize;
		_borderBottomRight.anchorX = 1.0f;
		_borderBottomRight.anchorY = 0.0f;
		_borderBottomRight.x = Futile.screen.halfWidth;
		_borderBottomRight.y = -Futile.screen.halfHeight;
		_borderContainer.AddChild(_borderBottomRight);

		SetBorderColor(Color.blue, 0.2f);
	}

	/// <summary>
	/// Runs on Touch in Idle. When input is disabled it returns while still in Idle, so
	/// HandleUpdate raises Touch again on each frame the finger stays down.
	/// </summary>
	private void StartNewGame()
	{
		Debug.Log("PageGame - StartNewGame");

		if(inputDisabled)
			return;

		_monster.Open();

		HideButtons();

		AdManager.instance.uniRatePromptAllowed = false;
		AdManager.instance.DestroyBanner();

		Stats.instance.ResetForNewGame();
		Splatters.instance.AgeSplatters();

		// The game starts paused. StartPlaying or EndTutorial unpauses it once the monster has
		// opened.
		_gameContainer.AddChild(_game);
		_game.StartGame();
		// The game is started but paused; StartPlaying or EndTutorial unpauses it once the monster
		// has opened and a finger is down.
		_game.paused = true;
		_game.touchPosition = _game.GlobalToLocal(_lastKnownTouchPosition);

		_game.touchPosition = _game.GlobalToLocal(_lastKnownTouchPosition);
		_labelScore.isVisible = true;
		_labelScore.text = "0";
		_score = 0;

		// Left-only tracking begins true each game and is only checked while the Lefty achievement
		// is incomplete.
		_leftOnly = true;
		Achievement achievement = LocalAchievements.instance.GetAchievement(Achievements.Lefty);
		_doLeftOnlyCheck = (achievement.percentageReported < 100f);

		// The border is built lazily on the first game, then set to blue at 0.2 and faded in with
		// its container.
		if (_borderTop == null)
		{
			CreateBorder();
		}
		SetBorderColor(Color.blue, 0.2f);
		_borderContainer.alpha = 0.0f;
		Go.to(_borderContainer, 0.3f, new TweenConfig().floatProp("alpha", 1.0f));

		ScoresAndAchievementsManager.instance.LoadScores(false);

		SoundPlayer.instance.PauseMusic();

		// HandleUpdate then waits in Opening until the monster reports Open, and fires Done.
		_stateMachine.state = GamePageStates.Opening;
	}

	/// <summary>
	/// Runs on Done in Opening. When a finger is already down, play starts at once. Otherwise the
	/// tutorial is shown and the game stays paused until a touch raises Touch in Tutorial.
	/// </summary>
	private void StartPlaying()
	{
		Debug.Log("PageGame - StartPlaying");

		NoodleBackHandler.PopStack();

		_monster.RemoveFromContainer();

		if (_touched)
		{
			SoundPlayer.instance.PlayMusic("Game");

			 // Sets the no-previous-position marker, so the first touch of play is not treated as
			 // a jump.
			 _lastKnownTouchPosition.x = -Futile.screen.width;
			 _lastKnownTouchPosition.y = -Futile.screen.height;

			_game.paused = false;

			_stateMachine.state = GamePageStates.Playing;
		}
		else
		{
			ShowTutorial();

			_stateMachine.state = GamePageStates.Tutorial;
		}
	}

	/// <summary>
	/// Runs on Game_Over in Playing. That event comes from the release timeout, a far jump between
	/// touches, or a gizmo hit.
	/// </summary>
	private void HandleGameOver()
	{
		Debug.Log("PageGame - HandleGameOver");

		// The shown score may still be counting up; it takes the game's score before that is saved.
		_score = _game.score;
		_labelScore.text = _score.ToString("#,##0");

		Stats.instance.gamesPlayed += 1;
		// scorePrevious must take scoreLast before scoreLast is overwritten. UpdateAverage and
		// UpdateRecords then run on the new value before Save.
		Stats.instance.scorePrevious = Stats.instance.scoreLast;
		Stats.instance.scoreLast = (uint)_score;
		Stats.instance.UpdateAverage();
		Stats.instance.UpdateRecords();
		Stats.instance.Save();

		ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);

		_monsterContainer.AddChild(_monster);
		// The closing monster is what ends Closing: HandleUpdate fires Done once its state is
		// Closed.
		_monster.Close(true, 0.65f);

		if (_buttonShare != null)
		{
			_buttonShare.isEnabled = true;
			_buttonShare.x = 0f;
		}

		SetBorderColor(Color.red, 0.4f);

		SoundPlayer.instance.PauseMusic();

		_stateMachine.state = GamePageStates.Closing;
	}

	/// <summary>
	/// Serves as the title-screen back action. Yes quits the application. No restores the buttons,
	/// the label and the banner, and pops the back stack. Back pressed while this dialog is open
	/// goes to HandleDialogClosed, which restores the same things.
	/// </summary>
	public void ShowExitDialog()
	{
		_dialog = new DialogYesNo("Exit","Are you sure you want to exit?","Yes","No");
		_dialog.Show(DialogAnimations.GrowShrinkAlpha);
		_dialog.DialogClosed += (Dialog dialog) => {
			if (_dialog.lastPressedButtonData.Equals("Yes"))
			{
				Application.Quit();
			}
			else
			{
				ShowButtons();
				_monster.ShowTouchToStartLabel();
				NoodleBackHandler.PopStack();
				AdManager.instance.uniRatePromptAllowed = true;
				AdManager.instance.CreateBanner();
				_dialog.RemoveFromContainer();
				_dialog = null;
			}
		};
		PrepDialogOpen();
		MmmFingersMain.stageGui.AddChild(_dialog);

		NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.OVERLAY_POPUP, () => {
			HandleDialogClosed(_dialog);
		});
	}

	/// <summary>
	/// Runs on Done in Closing, including the first Closing pass right after construction. It stops
	/// and removes the game, saves, checks achievements and reloads scores, passing true when the
	/// last score ties or beats the record. It then shows the buttons and the banner and sets Idle.
	/// </summary>
	private void ReturnToTitle()
	{
		Debug.Log("PageGame - ReturnToTitle");

		NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.TITLE_SCREEN, ShowExitDialog);

		_game.StopGame();
		_game.RemoveFromContainer();

		Splatters.instance.Save();

		LocalAchievements.instance.Check(false);

		ScoresAndAchievementsManager.instance.LoadScores(Stats.instance.scoreLast >= Stats.instance.scoreRecord);

		AdditionalTexturesManager.instance.Purge();

		_shareButtonUsed = false;

		ShowButtons();

		AdManager.instance.uniRatePromptAllowed = true;
		AdManager.instance.CreateBanner();

		// show the interstitial
		if(Stats.instance.scoreSessionRecord > 0)
		{
			// When an interstitial is shown, _touched is cleared so a finger that was already down
			// does not start a game straight after the ad.
			if(AdManager.instance.ShowInterstitial("PageTitle") == true)
			{
				_touched = false;
			}
		}

		_statsTray.Reset();

		if (_googlePlayButtonsTray != null)
		{
			_googlePlayButtonsTray.Reset();
		}

		// After a session with a score, stats checks start 2 s later. _waitForRankings is set when
		// signed in and the score load is still at the LocalScore, FriendsScores or GlobalScores
		// step.
		if(Stats.instance.scoreSessionRecord > 0)
		{
			_statCheckTimer = 2.0f;
			_waitForRankings = NoodleSocial.Instance.IsSignedIn() && ((ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.LocalScore)
				|| (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.FriendsScores)
				|| (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.GlobalScores));
		}
		else
		{
			_statCheckTimer = -1f;
		}

		// Menu music starts after the monster's timer plus 0.75 s.
		SoundPlayer.instance.PlayMusic("Menu", _monster.mmmTimer+0.75f);

		_progress = 0.0f;

		_stateMachine.state = GamePageStates.Idle;
	}

	/// <summary>
	/// Runs on Touch in Tutorial. It unpauses the game and sets the no-previous-position marker, as
	/// StartPlaying does.
	/// </summary>
	private void EndTutorial()
	{
		Debug.Log("PageGame - EndTutorial");

		SoundPlayer.instance.PlayMusic("Game");

		 _lastKnownTouchPosition.x = -Futile.screen.width;
		 _lastKnownTouchPosition.y = -Futile.screen.height;

		_game.paused = false;

		HideTutorial();

		_stateMachine.state = GamePageStates.Playing;
	}

	/// <summary>
	/// Runs on Share in Idle. It hides the UI, shares the last score with digit grouping, and waits
	/// in Sharing until SocialManager is idle again.
	/// </summary>
	private void StartSharing()
	{
		Debug.Log("PageGame - StartSharing");

		HideButtons();

		_monster.LookAhead();
		_monster.HideTouchToStartLabel();
		_monster.DelayRecordScoreBlink();
		_statsTray.Reset();

		if (_googlePlayButtonsTray != null)
		{
			_googlePlayButtonsTray.Reset();
		}

		Stats.instance.skipNextSessionReset = true;

		string message = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
		SocialManager.instance.Share(message);

		_shareButtonUsed = true;

		_stateMachine.state = GamePageStates.Sharing;
	}

	private void EndSharing()
	{
		Debug.Log("PageGame - EndSharing");

		ShowButtons();
		_monster.ShowTouchToStartLabel();

		_stateMachine.state = GamePageStates.Idle;
	}

	/// <summary>
	/// Counts the timer down by frame time. When it expires with the tray idle, a changed friend
	/// rank is shown first, and a changed global rank is shown only if the tray is still idle. A
	/// stored rank of -1 means nothing was reported yet, so the new rank is saved without being
	/// shown. HandleUpdate only calls this while the timer is at least zero, so the checks stop
	/// once the timer is left negative.
	/// </summary>
	private void CheckStats()
	{
		_statCheckTimer -= MmmFingersMain.time;

		if((_statCheckTimer < 0f) && (_statsTray.state == TrayStates.Idle))
		{
			// friend rank
			if(NoodleSocial.Instance.IsSignedIn() &&
               (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done) &&
               (ScoresAndAchievementsManager.instance.friendRank != Stats.instance.lastReportedFriendRank))
            {
				if (Stats.instance.lastReportedFriendRank != -1)
				{
					_statsTray.Show(_buttonStats.x, _buttonStats.y, TextManager.GetInstance().GetText("STATS_TRAY_FRIEND_RANK"), Stats.instance.lastReportedFriendRank, ScoresAndAchievementsManager.instance.friendRank, "#,##0", true);
				}
				Stats.instance.lastReportedFriendRank = ScoresAndAchievementsManager.instance.friendRank;
				Stats.instance.Save();
			}

			// global rank
			if(NoodleSocial.Instance.IsSignedIn() &&
               (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done) &&
               (ScoresAndAchievementsManager.instance.globalRank != Stats.instance.lastReportedGlobalRank) &&
               (_statsTray.state == TrayStates.Idle))
			{
				if (Stats.instance.lastReportedGlobalRank != -1)
				{
					_statsTray.Show(_buttonStats.x, _buttonStats.y, TextManager.GetInstance().GetText("STATS_TRAY_GLOBAL_RANK"), Stats.instance.lastReportedGlobalRank, ScoresAndAchievementsManager.instance.globalRank, "#,##0", true);
				}
				Stats.instance.lastReportedGlobalRank = ScoresAndAchievementsManager.instance.globalRank;
				Stats.instance.Save();
			}

			// While rankings load, the check repeats every 0.25 s. When loading is done, the timer
			// is set to 0.01 so the completion check runs about one frame later, and then the
			// timer stays negative.
			if(_waitForRankings == true)
			{
				if(ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done)
				{
					_waitForRankings = false;
					_statCheckTimer = 0.01f;
				}
				else
				{
					_statCheckTimer = 0.25f;
				}
			}
			else
			{
				// completion percentage
				float percentage = LocalAchievements.instance.CalcCompletion();
				// Compared as one-decimal text, so small changes show nothing. For example, 42.31
				// and 42.34 both become "42.3".
				string percentageText = percentage.ToString("N1");
				string lastReportedPercentageText = Stats.instance.lastReportedCompletionPercentage.ToString("N1");
				if (!percentageText.Equals(lastReportedPercentageText) && (_statsTray.state == TrayStates.Idle))
				{
					_statsTray.Show(_buttonStats.x, _buttonStats.y, TextManager.GetInstance().GetText("STATS_TRAY_GAME_COMPLETION"), Stats.instance.lastReportedCompletionPercentage, percentage, "N1", false);
					Stats.instance.lastReportedCompletionPercentage = percentage;
					Stats.instance.Save();
				}
			}
		}
	}

	/// <summary>
	/// Called on each Playing frame while a finger is down. The left-only game score updates the
	/// record and the achievement check. At 50 the guide line fades in to 0.075. At 500 _leftOnly
	/// is forced false, so the next call fades the line out and turns the check off for the rest of
	/// the game.
	/// </summary>
	private void CheckLeftOnly()
	{
		if(_doLeftOnlyCheck == false)
		{
			return;
		}

		// check whether the user is only in the left half of the screen
		_leftOnly = _lastKnownTouchPosition.x < 0.0f && _leftOnly;
		if (_leftOnly == true)
		{
			Stats.instance.scoreLeftOnlyGame = (uint)_game.score;
			if(Stats.instance.scoreLeftOnlyGame > Stats.instance.scoreLeftOnlyRecord)
			{
				Stats.instance.scoreLeftOnlyRecord = Stats.instance.scoreLeftOnlyGame;
			}

			LocalAchievements.instance.CheckLeftOnly();

			if(Stats.instance.scoreLeftOnlyGame >= 50)
			{
				if(_line.stage == null)
				{
					MmmFingersMain.stageBackground.AddChild(_line);
					_line.alpha = 0f;
					Go.to(_line, 0.5f, new TweenConfig().floatProp("alpha", 0.075f));
				}
			}

			if(Stats.instance.scoreLeftOnlyGame >= 500)
			{
				_leftOnly = false;
			}
		}
		else
		{
			if(_line.stage != null)
			{
				Go.to(_line, 0.3f, new TweenConfig().floatProp("alpha", 0f).removeWhenComplete());
			}
			_doLeftOnlyCheck = false;
		}
	}

	/// <summary>
	/// Handles the current state each frame, then updates the monster and the button slides.
	/// </summary>
	public override void HandleUpdate()
	{
		switch(_stateMachine.state)
		{
			case GamePageStates.Idle:
				_progress += MmmFingersMain.time;

				// A touch starts a game only after 1 s in Idle, or 2 s when the monster shows a
				// medal, and only with no dialog open.
				float minimalShowTimer = (_monster.medal != null) ? 2f : 1f;
				if(_touched == true && _progress > minimalShowTimer && _dialog == null)
				{
					Background.instance.Enable();
					_stateMachine.HandleEvent(GamePageEvents.Touch);
				}

				if((_buttonLeaderboardsEnabled == false) &&
                   (NoodleSocial.Instance.IsSignedIn() == true))
				{
					_buttonLeaderboardsEnabled = true;
					_buttonLeaderboards.SetElements(_buttonLeaderboardsElementName, _buttonLeaderboardsElementName, _buttonLeaderboardsElementName);
				}

				if((_buttonLeaderboardsEnabled == true) &&
                   (NoodleSocial.Instance.IsSignedIn() == false))
				{
					_buttonLeaderboardsEnabled = false;
					_buttonLeaderboards.SetElements(_buttonLeaderboardsDisabledElementName, _buttonLeaderboardsDisabledElementName, _buttonLeaderboardsDisabledElementName);
				}

				// user rank
				if(_statCheckTimer >= 0)
				{
					CheckStats();
				}
				break;
			case GamePageStates.Opening:
				if(_monster.state == MonsterStates.Open)
				{
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			case GamePageStates.Playing:
				// The label catches up one point per frame. For example, a jump from 10 to 15
				// shows 11 through 15 over five frames.
				if(_score < _game.score)
				{
					_score += 1;
					_labelScore.text = _score.ToString("#,##0");
				}

				// Zen time adds up only while touched. HandleSingleTouchMoved resets it when the
				// finger moves.
				if(_touched)
				{
					Stats.instance.dontMoveTime += MmmFingersMain.time;
					if(Stats.instance.dontMoveTime > Stats.instance.dontMoveRecord)
					{
						Stats.instance.dontMoveRecord = Stats.instance.dontMoveTime;
						LocalAchievements.instance.CheckZen();
					}

					CheckLeftOnly();
				}
				else
				{
					Stats.instance.dontMoveTime = 0.0f;
				}

				// A release ends the round only after more than 0.25 s with no finger down. A
				// quick lift and re-touch survives unless it lands more than 20 px away.
				if(!_touched && (Time.timeSinceLevelLoad-_lastReleaseTime > 0.25))
				{
					SoundPlayer.instance.PlaySound("Release");
					Stats.instance.showReleaseWarning = true;
					Stats.instance.gameOverReleased += 1;
					_game.gameOver = true;

					_stateMachine.HandleEvent(GamePageEvents.Game_Over);
				}
				break;
			case GamePageStates.Tutorial:
				if(_touched)
				{
					_stateMachine.HandleEvent(GamePageEvents.Touch);
				}
				break;
			case GamePageStates.Closing:
				// 50 radians per second. The border alpha swings between 0.2 and 0.6.
				_progress += 50f*MmmFingersMain.time;

				SetBorderColor(Color.red, Mathf.Sin(_progress)*0.2f+0.4f);

				// wait for monster
				if(_monster.state == MonsterStates.Closed)
				{
					if(_line != null && _line.stage != null)
					{
						_line.RemoveFromContainer();
					}

					Background.instance.Disable();

					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			case GamePageStates.Sharing:
				// SocialManager is updated from here only while sharing.
				SocialManager.instance.Update(MmmFingersMain.time);
				if(SocialManager.instance.state == SocialStates.Idle)
				{
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
		}

		// The monster is not updated during Tutorial or Playing, or while a dialog is open.
		if((_dialog == null) && (_stateMachine.state != GamePageStates.Tutorial) && (_stateMachine.state != GamePageStates.Playing))
		{
			_monster.Update(MmmFingersMain.time);
		}

		if(_buttonsEnabled == true)
		{
			if(_buttonsProgress < 1.0f)
			{
				// At 3 per second, a slide takes about 0.33 s.
				_buttonsProgress += MmmFingersMain.time * 3f;
				_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftHidePosX, _buttonsLeftShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutBack);
				_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightHidePosX, _buttonsRightShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutBack);
				_buttonsProgress = Mathf.Min(_buttonsProgress, 1.0f);
			}

			if(_bounceButtonShare == true)
			{
				_buttonShareProgress += MmmFingersMain.time * 5f;
				// The clamp cuts off the negative half of the sine, so the scale rises to 1.1,
				// falls back, and rests at 1.0 for a while. The full cycle takes about 1.26 s.
				_buttonShare.scale = 1.0f+Mathf.Clamp01(Mathf.Sin(_buttonShareProgress)*0.1f);
			}
		}
		else
		{
			// The slide-out keeps going until progress reaches 1, and then both columns leave the
			// stage. This is what tells ShowButtons to re-add them later.
			if(_buttonsLeft.stage != null)
			{
				_buttonsProgress += MmmFingersMain.time * 3f;
				_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftShowPosX, _buttonsLeftHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutBack);
				_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightShowPosX, _buttonsRightHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutBack);
				if(_buttonsProgress >= 1.0f)
				{
					_buttonsLeft.RemoveFromContainer();
					_buttonsRight.RemoveFromContainer();
				}
			}
		}
	}

	/// <summary>
	/// Done before any dialog opens: it removes the banner, blocks the rating prompt, hides the
	/// buttons and hides the start label.
	/// </summary>
	private void PrepDialogOpen()
	{
		AdManager.instance.uniRatePromptAllowed = false;
		AdManager.instance.DestroyBanner();
		HideButtons();
		_monster.HideTouchToStartLabel();
	}

	/// <summary>
	/// Reached both from a dialog's close event and from the back-button delegate. Each call pops
	/// the back stack once. The _dialog check means only an open dialog is detached and cleared.
	/// </summary>
	private void HandleDialogClosed(Dialog dialog)
	{
		Debug.Log("PageGame - HandleDialogClosed");

		NoodleBackHandler.PopStack();

		ShowButtons();
		_monster.ShowTouchToStartLabel();

		AdManager.instance.uniRatePromptAllowed = true;
		AdManager.instance.CreateBanner();

		if (_dialog != null)
		{
			_dialog.DialogClosed -= HandleDialogClosed;
			_dialog.RemoveFromContainer();
			_dialog = null;
		}
	}

	/// <summary>
	/// Returns true to claim the touch. During Playing, when a previous position is known, a new
	/// touch more than 20 px from it (400 = 20²) ends the round. For example, from (0,0) to (15,15)
	/// the squared distance is 450, so the round ends.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		_touched = true;
		_game.touched = _touched;
		if (_game.stage != null)
		{
			_game.touchPosition = _game.GlobalToLocal(touch.position);
		}

		if (_stateMachine.state == GamePageStates.Playing)
		{
			if ((_lastKnownTouchPosition.x > -Futile.screen.width) && (_lastKnownTouchPosition.y > -Futile.screen.height))
			{
				float distanceSquared = NMMath.calcSquaredDistance(_lastKnownTouchPosition.x, _lastKnownTouchPosition.y, touch.position.x, touch.position.y);
				if (distanceSquared > 400f)
				{
					Stats.instance.showReleaseWarning = true;
					_game.gameOver = true;
					_stateMachine.HandleEvent(GamePageEvents.Game_Over);
				}
			}
		}

		 _lastKnownTouchPosition = touch.position;

		MmmFingersMain.stageGui.renderer.Update();

		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		// Any move over about 1.41 px (the square root of 2) resets the zen timer.
		float distanceSquared = NMMath.calcSquaredDistance(_lastKnownTouchPosition.x, _lastKnownTouchPosition.y, touch.position.x, touch.position.y);
		if (distanceSquared > 2f)
		{
			Stats.instance.dontMoveTime = 0.0f;
		}

		 _lastKnownTouchPosition = touch.position;

		if (_game.stage != null)
		{
			_game.touchPosition = _game.GlobalToLocal(touch.position);
		}
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		// The release time feeds the 0.25 s grace check in HandleUpdate.
		_lastReleaseTime = Time.timeSinceLevelLoad;
		_touched = false;
		_game.touched = _touched;
		if (_game.stage != null)
		{
			_game.touchPosition = _game.GlobalToLocal(touch.position);
		}
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		HandleSingleTouchEnded(touch);
	}

	/// <summary>
	/// Clears the touch without updating _lastReleaseTime, so a Playing round ends on the next
	/// frame when the last release was more than 0.25 s ago.
	/// </summary>
	public void Pause()
	{
		_touched = false;
		_game.touched = _touched;
	}

	/// <summary>
	/// Being bitten clears showReleaseWarning, so the tutorial warning is not shown for this loss.
	/// HandleGameOver sets Closing right away, so the cleared touch does not also trigger the
	/// release check.
	/// </summary>
	public void HandleGizmoHit()
	{
		SoundPlayer.instance.PlaySound("Hit");
		_touched = false;
		_game.touched = _touched;
		Stats.instance.gameOverBitten += 1;

		Stats.instance.showReleaseWarning = false;

		_stateMachine.HandleEvent(GamePageEvents.Game_Over);
	}
}
