// Burst where a dropped wolf pops: a one-shot effect that removes itself, like the fire burst.
public class KillWolfHandler : FireHandler
{
}
