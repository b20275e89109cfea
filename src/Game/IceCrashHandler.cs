// Ice shattering on a thawed bubble: a one-shot effect that removes itself, like the fire burst.
public class IceCrashHandler : FireHandler
{
}
