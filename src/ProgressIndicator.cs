/*
 * Full-screen dimming layer with a spinning saw, faded as a whole by setting the container's
 * alpha, which starts at 0. While on stage, each update copies that alpha to the children, with
 * the backdrop at three quarters of it, and advances the saw by the frame time.
 */
using UnityEngine;
using Minotro.Drawing;
using Minotro.Utility;

public class ProgressIndicator : FContainer
{
    private FButton _button;
    private Saw _progressIndicator;
    private float _progressIndicatorProgress;
    
    public ProgressIndicator()
    {
        this._button = new FButton("Blank");
        this._button.sprite.alpha = 0.75f;
        this._button.sprite.color = Color.black;
        this._button.sprite.width = Futile.screen.width;
        this._button.sprite.height = Futile.screen.height;
        this._button.expansionAmount = Futile.screen.width;
        this.AddChild(this._button);
        
        this._progressIndicator = new Saw();
        this.AddChild(this._progressIndicator);
        
        this.alpha = 0.0f;
    }

    public override void HandleAddedToStage()
    {
        this.ListenForUpdate(this.Update);

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        this.RemoveListenForUpdate();

        base.HandleRemovedFromStage();
    }
    
    public void Update()
    {        
        this._button.alpha = 0.75f * this.alpha;
        this._progressIndicator.alpha = this.alpha;
        
        // Progress keeps accumulating while the indicator is on stage and is handed to the saw
        // along with the frame time.
        this._progressIndicatorProgress += MmmFingersMain.time;
        this._progressIndicator.Update(MmmFingersMain.time, this._progressIndicatorProgress, 0, 0, 0);
    }
}
