/// <summary>
/// A warning panel: a top sprite stacked above a nine-slice box sized to fit wrapped text, with the
/// text centred on the box. Width and height report the spacer's size.
/// </summary>
public class TutorialWarning : FContainer {
    private FSpacer _spacer;
    public TutorialWarning(string topElement, string text) {
        _spacer = new FSpacer(FSpacerType.Vertical, false);
        FSprite topSprite = new FSprite(topElement);
        _spacer.AddChild(topSprite);
        FTextParams textParams = new FTextParams();
        textParams.lineHeightOffset = -8f;
        // The text wraps at the top sprite's width, so the box below matches that width.
        FLabelWrap label = new FLabelWrap("Font_Small", text, topSprite.width, textParams);
        float padding = 15f;
        // The box height is the wrapped text height plus 15 padding above and below, with 15-unit
        // slice borders.
        FSliceSprite bottomSprite = new FSliceSprite("Warning_Bottom", topSprite.width, label.textRect.height + 2f * padding, padding, padding, padding, padding);
        _spacer.AddChild(bottomSprite);
        // Layout must run before the box position is read for the label.
        _spacer.UpdatePositions();
        label.x = bottomSprite.x;
        // The label is placed on the box after layout, raised by 2.
        label.y = bottomSprite.y + 2f;
        _spacer.AddStaticChild(label);
        AddChild(_spacer);
    }
    public float width {
        get {
            return _spacer.width;
        }
    }
    public float height {
        get {
            return _spacer.height;
        }
    }
}
