// Stand-in for the tweening library's ease types: the ones the game asks for.
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeOutQuint,
    easeOutSine,
    easeInOutSine,
    easeOutElastic
}
