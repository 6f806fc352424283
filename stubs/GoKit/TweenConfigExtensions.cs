// The project's own add-on to GoKit (not part of GoKit): removeWhenComplete() takes the tweened
// Futile node off its container when the tween ends.
public static class TweenConfigExtensions
{
    public static TweenConfig removeWhenComplete(this TweenConfig config)
    {
        return config.onComplete(tween => ((FNode)tween.target).RemoveFromContainer());
    }
}
