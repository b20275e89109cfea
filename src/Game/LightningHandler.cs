// Burst on a bubble hit by lightning: a one-shot effect that removes itself, like the fire burst.
public class LightningHandler : FireHandler
{
}
