/*
 * Animated banner that shows a formatted value counting from a start value to an end value, adds a
 * floating change amount, and hides itself again. Show sets the values and starts a state machine
 * that Update steps through each frame. Appearing widens and fades in the background, Delay pauses
 * and then creates the floater, and Counting tweens the value. Showing holds, Disappearing shrinks
 * and fades everything, and Idle waits for the next Show. Each state runs _progress from 0 to 1 at
 * its own rate and resets it on leaving, and Reset cuts the animation short.
 */
using UnityEngine;
using Minotro.Drawing;
using Minotro.Utility;

public class Tray : FContainer
{
    private TrayStates _state;
    private float _progress;
    
    private FSliceSprite _background;
    /// <summary>
    /// Target width for the growing and shrinking background. Show sets it to the laid-out width,
    /// and it is set to the current width before Disappearing.
    /// </summary>
    private float _backgroundWidthDest;
    
    private FSpacer _spacer;
    private FLabel _labelText;

    private Floater _floater;

    private float _xPos;
    private float _yPos;
    
    private float _maxWidth;

    private float _startValue;
    private float _currentValue;
    private float _endValue;
    
    private string _text;
    private string _stringFormat;

    /// <summary>
    /// When true, a falling value counts as an improvement, which flips the floater's sign and
    /// color.
    /// </summary>
    private bool _lowestIsBest;

    public Tray(float leftPadding, float maxWidth)
    {
        this._maxWidth = maxWidth;
        
        this._background = new FSliceSprite("Shadow", 100, 100, 10, 10, 10, 10);
        this._background.alpha = 0;
        this.AddChild(this._background);
        
        this._spacer = new FSpacer(FSpacerType.Horizontal, false);
        this._spacer.marginTop = Defines.GUI_SPACING;
        this._spacer.marginBottom = Defines.GUI_SPACING;
        this._spacer.marginRight = Defines.GUI_SPACING * 2;
        // Negative spacing pulls the label toward the invisible padding sprite.
        this._spacer.spacing = -5;
        
        // Invisible sprite that reserves the left padding inside the spacer.
        FSprite paddingSprite = new FSprite("Blank");
        paddingSprite.width = leftPadding;
        paddingSprite.height = 2;
        paddingSprite.alpha = 0;
        this._spacer.AddChild(paddingSprite);

        this._labelText = new FLabel("Font_Small", "TEMP");
        this._labelText.color = Defines.TEXT_COLOR;
        this._labelText.alpha = 0;
        this._spacer.AddChild(this._labelText);
        
        this.AddChild(this._spacer);
        
        this._state = TrayStates.Idle;
        
        // Listens for updates from construction on, whether or not the tray is showing.
        this.ListenForUpdate(this.Update);
    }

    /// <summary>
    /// Scale is reset before measuring so a long earlier text does not shrink the new one. For
    /// example, a max width of 200 and text 250 wide give a scale of 0.8.
    /// </summary>
    private void UpdateText(string text)
    {
        this._labelText.scale = 1.0f;
        this._labelText.text = text;

        if (this._labelText.textRect.width > this._maxWidth)
        {
            this._labelText.scale = this._maxWidth / this._labelText.textRect.width;
        }
    }

    public void Reset()
    {
        this._labelText.alpha = 0;
        this._background.alpha = 0;
        this._state = TrayStates.Idle;
        this._progress = 0;

        if (this._floater != null)
        {
            this._floater.RemoveFromContainer();
            this._floater = null;
        }
    }

    /// <summary>
    /// text is a format string whose {0} receives the value formatted with stringFormat. The layout
    /// is measured with the start value, and the background begins at zero width.
    /// </summary>
    public void Show(float xPos, float yPos, string text, float startValue, float endValue, string stringFormat, bool lowestIsBest)
    {
        this._startValue = startValue;
        this._endValue = endValue;
        this._currentValue = startValue;
        this._stringFormat = stringFormat;
        this._text = text;
        this._lowestIsBest = lowestIsBest;
        this.UpdateText(string.Format (text, this._startValue.ToString(this._stringFormat)));
        
        this._labelText.alpha = 0;
        
        this._spacer.UpdatePositions();
        this._backgroundWidthDest = this._spacer.width;
        this._background.width = 0;
        this._background.height = this._spacer.height;
        this._background.alpha = 0;
        
        this._xPos = xPos;
        this._yPos = yPos;
        
        this._state = TrayStates.Appearing;
        this._progress = 0;
    }

    public void Update()
    {
        switch (this._state)
        {
            case TrayStates.Idle:
                
                break;
            
            
            case TrayStates.Appearing:
                
                this._progress += MmmFingersMain.time * 3;
                
                this._background.width = NMMath.Lerp_ease(0, this._backgroundWidthDest, this._progress, EaseMethods.easeMethodInOutSine);
                this._background.alpha = NMMath.Lerp_ease(0, 1, this._progress, EaseMethods.easeMethodOutQuint);
                
                if (this._progress > 0.5f)
                {
                    // The label stays hidden for the first half of the appear, then fades in over
                    // the second half.
                    this._labelText.alpha = (this._progress - 0.5f) * 2.0f;
                }
                
                // Half the background width is added to x so the left edge stays at xPos while the
                // width grows around the center.
                this.x = this._xPos + this._background.width * 0.5f;
                this.y = this._yPos;
                
                if (this._progress >= 1.0f)
                {
                    this._state = TrayStates.Delay;
                    this._progress = 0;
                }
                
                break;
            
            
            case TrayStates.Delay:
                
                // At three per unit of time, the pause lasts a third of a time unit.
                this._progress += MmmFingersMain.time * 3;
                
                if (this._progress >= 1.0f)
                {
                    // The floater shows the change with a + unless the change counts as worse, and
                    // worse changes also get a negated speed. For example, with lowestIsBest,
                    // going from 30 to 25 gives a change of -5, which is flipped to +5 in the
                    // positive color.
                    float scoreChange = this._endValue - this._startValue;
                    bool negative = scoreChange < 0;
                    
                    if (this._lowestIsBest)
                    {
                        negative = !negative;
                        scoreChange *= -1;
                    }
                    
                    this._floater = new Floater();
                    this._floater.text = (negative ? string.Empty : "+") + scoreChange.ToString(this._stringFormat);
                    // Centers the floater over the scaled label.
                    this._floater.x = this._labelText.x + this._labelText.textRect.width * this._labelText.scale * 0.5f - this._floater.textRect.width * 0.5f;
                    this._floater.y = 0;
                    this._floater.color = negative ? Defines.TEXT_FLOATER_NEGATIVE_COLOR : Defines.TEXT_FLOATER_POSITIVE_COLOR;
                    
                    if (negative)
                    {
                        this._floater.speed *= -1;
                    }

                    AddChild(this._floater);
                    
                    this._state = TrayStates.Counting;
                    this._progress = 0;
                }
                
                break;
            
            
            case TrayStates.Counting:
                
                this._progress += MmmFingersMain.time * 2;
                
                // Clamping keeps the overshoot of the last frame from counting past the end value.
                this._currentValue = NMMath.Lerp(this._startValue, this._endValue, Mathf.Clamp01(this._progress));
                
                this.UpdateText(string.Format (this._text, this._currentValue.ToString(this._stringFormat)));
                
                // The spacer is laid out again each frame because the text width changes as the
                // digits change.
                this._spacer.UpdatePositions();
                this._background.width = this._spacer.width;
                
                this.x = this._xPos + this._background.width * 0.5f;
                this.y = this._yPos;
                
                if (this._progress >= 1.0f)
                {
                    this._state = TrayStates.Showing;
                    this._progress = 0;
                }
                
                break;
            
            
            case TrayStates.Showing:
                
                // At half per unit of time, the result stays up for two units.
                this._progress += MmmFingersMain.time * 0.5f;
                
                if (this._progress >= 1.0f)
                {
                    this._backgroundWidthDest = this._background.width;
                    this._state = TrayStates.Disappearing;
                    this._progress = 0;
                }
                
                break;
            
            
            case TrayStates.Disappearing:
                
                this._progress += MmmFingersMain.time * 3;
                
                this._background.width = NMMath.Lerp_ease(this._backgroundWidthDest, 0, this._progress, EaseMethods.easeMethodInOutSine);
                this._background.alpha = NMMath.Lerp_ease(1, 0, this._progress, EaseMethods.easeMethodOutQuint);
                
                // The label fades out in the first half of the disappear.
                this._labelText.alpha = Mathf.Clamp01(1.0f - this._progress * 2.0f);
                
                
                this.x = this._xPos + this._background.width * 0.5f;
                this.y = this._yPos;
                
                if (this._progress >= 1.0f)
                {
                    // Only at the end of the disappear is the floater removed and everything set
                    // back to Idle.
                    if (this._floater != null)
                    {
                        this._floater.RemoveFromContainer();
                        this._floater = null;
                    }
                    
                    this._background.alpha = 0;
                    this._labelText.alpha = 0;
                    this._state = TrayStates.Idle;
                    this._progress = 0;
                }
                
                break;
        }
    }

    public TrayStates state
    {
        get { return this._state; }
    }
}
