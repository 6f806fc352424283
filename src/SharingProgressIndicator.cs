using UnityEngine;

public class SharingProgressIndicator : FContainer
{
    private FButton _button;
    private Saw _progressIndicator;
    private float _progressIndicatorProgress;

    public SharingProgressIndicator()
    {
        // Full-screen, black, semi-transparent backdrop; it is added before the saw, so the saw
        // draws on top of it.
        _button = new FButton("Blank");
        _button.sprite.alpha = 0.75f;
        _button.sprite.color = Color.black;
        _button.sprite.width = Futile.screen.width;
        _button.sprite.height = Futile.screen.height;
        _button.expansionAmount = Futile.screen.width;
        AddChild(_button);

        _progressIndicator = new Saw();
        AddChild(_progressIndicator);

        // Starts hidden; Update derives both children's alpha from this container alpha each
        // frame.
        alpha = 0.0f;
    }

    public override void HandleAddedToStage()
    {
        // Frame updates run only while on stage; HandleRemovedFromStage unregisters them.
        ListenForUpdate(Update);
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();
    }

    public void Update()
    {
        _button.alpha = 0.75f * alpha;
        _progressIndicator.alpha = alpha;
        // Running total of MmmFingersMain.time, passed to the saw alongside the per-frame value.
        _progressIndicatorProgress += MmmFingersMain.time;
        _progressIndicator.Update(MmmFingersMain.time, _progressIndicatorProgress, 0, 0, 0);
    }
}
