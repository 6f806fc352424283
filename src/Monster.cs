using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title and result monster: its jaws part to uncover the play area and close over the finger
/// when a game ends, drooling and licking, with the medal the score reached and a blinking record
/// text. The jaws meet at the monster's origin.
/// </summary>
public class Monster : FContainer
{
    private const float OPEN_SPEED = 2.0f;
    private const float CLOSE_SPEED = 5.0f;
    private const float MMM_TIME = 1.5f;
    private const int NR_OF_DROPS = 5;

    private FContainer _top;
    private FContainer _bottom;
    private FContainer _dropContainer;
    private JawTop _jawTop;
    private JawBottom _jawBottom;
    private MonsterEyes _eyes;
    private List<Drop> _drops = new List<Drop>();
    private Medal _medal;
    private FLabel _labelRecord;
    private FLabel _labelTouchToStart;

    private MonsterStates _state;
    private float _progress;
    private float _delay;
    private float _topOpenY;
    private float _bottomOpenY;
    private float _mmmTimer;
    private bool _blinkRecordText;
    private float _recordBlinkTimer;
    private float _recordBlinkDelay;

    public Monster(float x, float y)
    {
        this.x = x;
        this.y = y;

        float screenHeight = Futile.screen.height;

        this._bottom = new FContainer();
        this.AddChild(this._bottom);

        this._jawBottom = new JawBottom(screenHeight * 0.5f);
        this._jawBottom.y = -this._jawBottom.height * 0.5f;
        this._bottom.AddChild(this._jawBottom);

        this._labelTouchToStart = new FLabel("Font", TextManager.GetInstance().GetText("TOUCH_TO_START"));
        this._labelTouchToStart.y = -screenHeight * 0.17f;
        this._bottom.AddChild(this._labelTouchToStart);

        this._top = new FContainer();
        this.AddChild(this._top);

        // The head stops short of the top of the screen, so the page's score label shows above it.
        this._jawTop = new JawTop(screenHeight * 0.6f);
        this._jawTop.y = this._jawTop.height * 0.5f;
        this._top.AddChild(this._jawTop);

        this._eyes = new MonsterEyes();
        this._eyes.y = screenHeight * 0.38f;
        this._top.AddChild(this._eyes);

        this._labelRecord = new FLabel("Font", TextManager.GetInstance().GetText("NEW_RECORD_SCORE"));
        this._labelRecord.y = screenHeight * 0.625f;
        this._labelRecord.isVisible = false;
        this._top.AddChild(this._labelRecord);

        this._dropContainer = new FContainer();
        this.AddChild(this._dropContainer);

        for (int i = 0; i < NR_OF_DROPS; i++)
        {
            this._drops.Add(new Drop(NMRandom.Range(0.5f, 1.0f)));
        }

        // Open, both jaws are a full screen height away from where they meet, top up and bottom
        // down, so neither shows.
        this._topOpenY = screenHeight;
        this._bottomOpenY = -screenHeight;
    }

    public void Open()
    {
        this._state = MonsterStates.Opening;
        this._progress = 0.0f;

        this._blinkRecordText = false;
        this._labelRecord.isVisible = false;
        this._labelTouchToStart.isVisible = false;

        if (this._medal != null)
        {
            this._medal.RemoveFromContainer();
            this._medal = null;
        }

        this._eyes.ResetEyes();
    }

    /// <summary>
    /// Without animation the jaws are shut at once and nothing else happens. Animated, they close
    /// after the delay, the monster licks and drools, and the score of the game just played brings
    /// its medal and the record text.
    /// </summary>
    public void Close(bool animate, float delay)
    {
        if (!animate)
        {
            this.PlaceJaws(0.0f);
            this._blinkRecordText = false;
            this._mmmTimer = 0.0f;
            this.SetClosed();
            return;
        }

        this._state = MonsterStates.Closing;
        this._progress = 0.0f;
        this._delay = delay;

        uint score = Stats.instance.scoreLast;
        this._blinkRecordText = (score > 0) && (score >= Stats.instance.scoreRecord);
        this._recordBlinkTimer = 0.0f;
        this._recordBlinkDelay = 0.0f;

        int rank = Stats.instance.DetermineRankFromScore(score);
        if (rank >= 0)
        {
            this._medal = new Medal(rank, Stats.instance.DetermineRankState(rank));
            this._medal.y = Futile.screen.height * 0.2f;
            this._top.AddChild(this._medal);
            // The medal drops in once the jaws have shut.
            this._medal.Show(delay + 1.0f / CLOSE_SPEED + 0.3f);
        }
    }

    public void Update(float time)
    {
        switch (this._state)
        {
            case MonsterStates.Opening:
                this._progress += time * OPEN_SPEED;
                this.PlaceJaws(NMMath.Lerp_clamp_ease(0.0f, 1.0f, this._progress, EaseMethods.easeMethodInOutSine));
                if (this._progress >= 1.0f)
                {
                    this._state = MonsterStates.Open;
                }
                break;
            case MonsterStates.Closing:
                if (this._delay > 0.0f)
                {
                    this._delay -= time;
                }
                else if (this._progress < 1.0f)
                {
                    this._progress += time * CLOSE_SPEED;
                    this.PlaceJaws(NMMath.Lerp_clamp_ease(1.0f, 0.0f, this._progress, EaseMethods.easeMethodInCubic));
                    if (this._progress >= 1.0f)
                    {
                        this.Shut();
                    }
                }
                else if (!this._jawBottom.licking)
                {
                    this.SetClosed();
                }
                break;
            case MonsterStates.Closed:
                // The record text blinks twice a second unless a delay holds it back.
                if (this._blinkRecordText)
                {
                    if (this._recordBlinkDelay > 0.0f)
                    {
                        this._recordBlinkDelay -= time;
                        this._labelRecord.isVisible = false;
                    }
                    else
                    {
                        this._recordBlinkTimer += time;
                        this._labelRecord.isVisible = ((int)(this._recordBlinkTimer * 4.0f) % 2) == 0;
                    }
                }
                break;
        }

        if (this._mmmTimer > 0.0f)
        {
            this._mmmTimer -= time;
        }

        this._eyes.Update(time);
        this._jawBottom.Update(time);

        foreach (Drop drop in this._drops)
        {
            if (!drop.obsolete)
            {
                drop.Update(time);
                if (drop.obsolete)
                {
                    drop.RemoveFromContainer();
                }
            }
        }
    }

    private void PlaceJaws(float open)
    {
        this._top.y = this._topOpenY * open;
        this._bottom.y = this._bottomOpenY * open;
    }

    /// <summary>
    /// The jaws have just met: the "Mmm", the lick with its swallow, and drool dropping from the
    /// top jaw along the mouth.
    /// </summary>
    private void Shut()
    {
        this.PlaceJaws(0.0f);

        SoundPlayer.instance.PlaySound("Mmm");
        this._mmmTimer = MMM_TIME;
        this._jawBottom.Lick();

        float halfMouth = this._jawTop.width * 0.35f;
        foreach (Drop drop in this._drops)
        {
            drop.Reset(NMRandom.Range(-halfMouth, halfMouth), 0.0f);
            this._dropContainer.AddChild(drop);
        }
    }

    private void SetClosed()
    {
        this._state = MonsterStates.Closed;
        this._labelTouchToStart.isVisible = true;
    }

    public Vector2 GetMedalPosition()
    {
        return this._medal.LocalToGlobal(Vector2.zero);
    }

    public void LookAhead()
    {
        this._eyes.ResetEyes();
    }

    public void ShowTouchToStartLabel()
    {
        this._labelTouchToStart.isVisible = true;
    }

    public void HideTouchToStartLabel()
    {
        this._labelTouchToStart.isVisible = false;
    }

    /// <summary>
    /// Hides the record text for two seconds before it blinks again.
    /// </summary>
    public void DelayRecordScoreBlink()
    {
        this._recordBlinkDelay = 2.0f;
        this._labelRecord.isVisible = false;
    }

    public MonsterStates state
    {
        get { return this._state; }
    }

    public Medal medal
    {
        get { return this._medal; }
    }

    public bool blinkRecordText
    {
        get { return this._blinkRecordText; }
    }

    public float mmmTimer
    {
        get { return this._mmmTimer; }
    }
}
