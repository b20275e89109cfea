// Control == None: a bubble on the board keeps hanging while in Control, and nothing ever sets it,
// so it is the default state every bubble starts in.
public enum BubbleState
{
	None = 0,
	Control = None,
	Match,
	Cloud,
	Drop,
	Spike,
	Fire,
	FireMatch,
	Firecracker,
	FirecrackerMatch,
	Lightning,
	LightningMatch
}
