// Pop burst on a matched bubble; a child of the bubble, it goes when the bubble is destroyed.
public class MatchAnimationHandler : DropAnimationHandler
{
}
