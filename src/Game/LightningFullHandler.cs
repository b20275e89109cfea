// Beam across the whole row of a lightning bubble: a one-shot effect that removes itself, like the fire burst.
public class LightningFullHandler : FireHandler
{
}
