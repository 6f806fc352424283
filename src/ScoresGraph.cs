/*
 * Draws a bar chart of the recent scores kept in Stats, with alternating background bands, a medal
 * on each bar that earns a rank, axis lines and a label for the top of the scale. Everything is
 * built once in the constructor from the current Stats, so the chart does not follow later score
 * changes. While on stage, touches are stored in a frame with its origin at the graph's
 * bottom-left corner. Each update then fades a score popup near the touch point, picks the bar
 * under the finger by dividing x by the bar width, and refreshes the popup text.
 */
using UnityEngine;
using Minotro.Drawing;
using Minotro.Utility;

public class ScoresGraph : FSpacer, FCapturedTouchableInterface, FSingleTouchableInterface
{
    private static float lineWidth = 2.0f;
    
    private System.Collections.Generic.List<FSprite> _bars = new System.Collections.Generic.List<FSprite>();
    private float _barWidth;
    private int _currentScore = -1;
    
    private bool _touched;
    private Vector2 _touchPos;

    FSpacer _scorePopup;
    FLabelShadow _scoreLabel;
    FSliceSprite _scoreBackground;

    public ScoresGraph(float graphWidth, float graphHeight) : base(FSpacerType.Horizontal, false)
    {
        autoUpdate = false;

        this.width = graphWidth;
        this.height = graphHeight;

        float highestScore = 0;
        float averageScore = 0;
        int averageCount = 0;

        // The number of bars is the count of recorded scores, not the array length. Scores are
        // read from index 0, and the first zero entry ends the drawing loop below.
        int barCount = Stats.instance.recentScoreIdx;

        for (int i = 0; i < Stats.instance.recentScores.Length; ++i)
        {
            if (Stats.instance.recentScores[i] > highestScore)
            {
                highestScore = Stats.instance.recentScores[i];
            }

            if (Stats.instance.recentScores[i] > 0)
            {
                averageScore += Stats.instance.recentScores[i];
                averageCount += 1;
            }
        }

        averageScore /= averageCount;

        // With no scores recorded, the scale falls back to one bar slot and a top of 500, which
        // gives two bands.
        if (barCount == 0)
        {
            barCount = 1;
            highestScore = 500;
            averageScore = 500;
        }
        
        // Bar width is floored to whole units and the graph width is shrunk to match. For example,
        // a width of 300 and 7 bars give bars 42 wide and a graph 294 wide.
        this._barWidth = Mathf.Floor(this.width / barCount);
        this.width = this._barWidth * barCount;

        float xLeft = -this.width * 0.5f;
        float yBottom = -this.height * 0.5f;

        // The scale is rounded up to a multiple of 250, with one band per 250. For example, a best
        // score of 1100 gives 5 bands and a top of 1250.
        int bandCount = (int)Mathf.Ceil(highestScore / 250);
        highestScore = 250 * bandCount;

        float bandHeight = this.height / bandCount;

        for (int i = 0; i < bandCount; ++i)
        {
            FSprite bar = new FSprite("Blank");
            bar.width = this.width;
            bar.height = bandHeight;
            bar.x = 0;
            bar.y = yBottom + (i * bandHeight) + (bandHeight * 0.5f);
            bar.color = Color.black;
            // Even and odd bands alternate between two alpha values so neighbouring bands stand
            // apart.
            bar.alpha = (i % 2 == 0) ? 0.1f : 0.15f;
            this.AddChild(bar);
        }
        
        if (Stats.instance.recentScoreIdx > 0)
        {
            for (int i = 0; i < Stats.instance.recentScores.Length; ++i)
            {
                uint score = Stats.instance.recentScores[i];

                if (score <= 0)
                {
                    break;
                }

                // Height is a fraction of the rounded-up top. Bars lose 2 units of width and 4 of
                // height, and the x and y offsets of 1 and 2 center each bar in its slot.
                float scoreHeight = score / highestScore;
                
                FSprite bar = new FSprite("Blank");
                bar.color = Defines.COLOR_STATS_DARK;
                bar.width = this._barWidth - 2;
                bar.height = this.height * scoreHeight - 4;
                bar.x = xLeft + (i * this._barWidth) + (this._barWidth * 0.5f) + 1;
                bar.y = yBottom + bar.height * 0.5f + 2;
                this.AddChild(bar);
                this._bars.Add(bar);
                
                // A negative rank means the score earns no medal.
                int rank = Stats.instance.DetermineRankFromScore(score);

                if (rank >= 0)
                {
                    Medal medal = new Medal(rank, Rank_States.Cleared);
                    this.ScaleMedalToBar(bar, medal);
                    medal.x = bar.x;
                    // The medal sits near the top of the bar, inset by one spacing. If that would
                    // push its lower edge below the bar's bottom, it is pinned to the bottom
                    // instead.
                    medal.y = bar.y + bar.height * 0.5f - medal.height * medal.scale * 0.5f - Defines.GUI_SPACING;
					
                    if (medal.y - medal.height * medal.scale * 0.5f < bar.y - bar.height * 0.5f)
                    {
                        medal.y = bar.y - bar.height * 0.5f + medal.height * medal.scale * 0.5f + Defines.GUI_SPACING;
                    }

                    this.AddChild(medal);
                }
            }
        }
                
        FSprite horizontalLine = new FSprite("Blank");
        horizontalLine.color = Defines.COLOR_STATS_LIGHT;
        horizontalLine.width = this.width + ScoresGraph.lineWidth;
        horizontalLine.height = ScoresGraph.lineWidth;
        // Shifting left by half a line width, with the extra line width, extends the horizontal
        // axis under the vertical one at the corner.
        horizontalLine.x = -ScoresGraph.lineWidth * 0.5f;
        horizontalLine.y = -this.height * 0.5f;
        this.AddChild(horizontalLine);

        FSprite verticalLine = new FSprite("Blank");
        verticalLine.color = Defines.COLOR_STATS_LIGHT;
        verticalLine.width = ScoresGraph.lineWidth;
        verticalLine.height = this.height;
        verticalLine.x = -this.width * 0.5f;
        this.AddChild(verticalLine);
        
        // Labels the rounded-up top of the scale, anchored at its top-left corner.
        FLabel label = new FLabel("Font_Small", highestScore.ToString("#,##0"));
        label.color = Defines.TEXT_COLOR;
        label.scale = 0.5f;
        label.anchorX = 0;
        label.anchorY = 1;
        label.x = xLeft + Defines.GUI_SPACING;
        label.y = this.height * 0.5f;
        this.AddChild(label);

        this._scorePopup = new FSpacer(FSpacerType.Horizontal, false);
        // Placeholder text gives the popup background a starting size. UpdateScorePopup resizes
        // both when a recorded bar is touched.
        this._scoreLabel = new FLabelShadow("Font_Small", "1000");
        this._scoreLabel.color = Defines.HEADER_TEXT_COLOR;
        this._scorePopup.AddChild(this._scoreLabel);
        
        this._scoreBackground = new FSliceSprite("Shadow", this._scoreLabel.textRect.width, this._scoreLabel.textRect.height, 10, 10, 10, 10);

        this._scorePopup.AddStaticChild(this._scoreBackground);
        this._scoreBackground.MoveToBack();

        this.AddChild(this._scorePopup);
    }

    public override void HandleAddedToStage()
    {
        this.EnableSingleTouch();
        this.ListenForUpdate(this.Update);

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        this.DisableSingleTouch();
        this.RemoveListenForUpdate();

        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Shrinks the medal to fit inside the bar with one spacing of margin on each side, width first
    /// and then height. Only after that is the scale clamped to 0.2–0.5, so on thin or short bars
    /// the 0.2 floor wins and the medal can overflow the bar.
    /// </summary>
    private void ScaleMedalToBar(FSprite bar, Medal medal)
    {
        if (medal.width * medal.scale > bar.width - Defines.GUI_SPACING * 2.0f)
        {
            medal.scale = (bar.width - Defines.GUI_SPACING * 2.0f) / medal.width;
        }

        if (medal.height * medal.scale > bar.height - Defines.GUI_SPACING * 2.0f)
        {
            medal.scale = (bar.height - Defines.GUI_SPACING * 2.0f) / medal.height;
        }

        if (medal.scale > 0.5f)
        {
            medal.scale = 0.5f;
        }

        if (medal.scale < 0.2f)
        {
            medal.scale = 0.2f;
        }
    }
    
    /// <summary>
    /// Indexes outside the recorded scores leave the popup text and size unchanged.
    /// </summary>
    private void UpdateScorePopup(int idx)
    {
        if (idx >= 0 && idx < Stats.instance.recentScoreIdx)
        {
            this._scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
            this._scoreBackground.width = this._scoreLabel.textRect.width + Defines.GUI_SPACING * 4;
            this._scoreBackground.height = this._scoreLabel.textRect.height + Defines.GUI_SPACING * 2;
        }
    }

    public void Update()
    {
        // The popup fades in while a touch inside the graph is held and fades out otherwise. Merge
        // is given ten times the frame time as its rate.
        if (_touched && this._bars.Count > 0)
        {
            if (this._touchPos.x > bounds.xMin && this._touchPos.x < bounds.xMax && this._touchPos.y > bounds.yMin &&  this._touchPos.y < bounds.yMax)
            {
                this._scorePopup.alpha = NMMath.Merge (this._scorePopup.alpha, 1, 10 * MmmFingersMain.time);
                // Subtracting half the size turns the stored bottom-left-origin position back into
                // the centered frame the children use. The added 50 lifts the popup above the
                // finger.
                this._scorePopup.x = this._touchPos.x - this.width * 0.5f;
                this._scorePopup.y = this._touchPos.y - this.height * 0.5f + 50;
                
                // Truncation picks the bar slot. For example, with bars 42 wide, a touch at x 100
                // gives index 2.
                int idx = (int)(this._touchPos.x / this._barWidth);
                
                if (idx != this._currentScore)
                {
                    this.UpdateScorePopup(idx);
                }
            }
            else
            {
                this._scorePopup.alpha = NMMath.Merge (this._scorePopup.alpha, 0, 10 * MmmFingersMain.time);
            }
        }
        else
        {
            this._scorePopup.alpha = NMMath.Merge (this._scorePopup.alpha, 0, 10 * MmmFingersMain.time);
        }
    }
    
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // The local position is shifted by half the bounds so that (0, 0) is the bottom-left
        // corner, which the bar index math in Update expects. Returning true takes the touch.
        this._touchPos = this.GlobalToLocal(touch.position);
        this._touchPos.x += this.bounds.width * 0.5f;
        this._touchPos.y += this.bounds.height * 0.5f;

        this._touched = true;

        return true;
    }
    
    public void HandleSingleTouchMoved(FTouch touch)
    {
        this._touchPos = this.GlobalToLocal(touch.position);
        this._touchPos.x += this.bounds.width * 0.5f;
        this._touchPos.y += this.bounds.height * 0.5f;
    }
    
    public void HandleSingleTouchEnded(FTouch touch)
    {
        this._touched = false;
    }
    
    /// <summary>
    /// A canceled touch is handled like a lifted finger.
    /// </summary>
    public void HandleSingleTouchCanceled(FTouch touch)
    {
        this.HandleSingleTouchEnded(touch);
    }
}
