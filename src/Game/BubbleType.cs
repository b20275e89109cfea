// Bubble kinds as stored in Data.Bubble.t. A struct rather than an enum: the game, the grid and the
// editor use different names for the same value, and ToString must give the capitalised name
// (PlaySceneHandler counts item use by comparing it with "Lightning", "Fire" and so on).
public readonly struct BubbleType : System.IEquatable<BubbleType>
{
	private readonly int value;

	private BubbleType(int value)
	{
		this.value = value;
	}

	public static readonly BubbleType Normal = new BubbleType(0), normal = Normal;
	public static readonly BubbleType Metal = new BubbleType(1), metal = Metal;
	public static readonly BubbleType Ice = new BubbleType(2), iceBubble = Ice;
	public static readonly BubbleType Spike = new BubbleType(3), spike = Spike;
	public static readonly BubbleType Random = new BubbleType(4), Morph = Random, morph = Random;
	public static readonly BubbleType Lightning = new BubbleType(5), lightning = Lightning;
	public static readonly BubbleType Firecracker = new BubbleType(6), firecracker = Firecracker;
	public static readonly BubbleType Fire = new BubbleType(7), fire = Fire;
	public static readonly BubbleType Rainbow = new BubbleType(8), rainbowBubble = Rainbow;
	public static readonly BubbleType Cloud = new BubbleType(9), cloud = Cloud;
	public static readonly BubbleType GhostLink = new BubbleType(20), ghostEnable = GhostLink;
	public static readonly BubbleType GhostAlways = new BubbleType(21), ghostDisable = GhostAlways;
	// The spike/metal shell that toggles every turn: SpikeEnable shows the spike, SpikeDisable the metal.
	public static readonly BubbleType SpikeEnable = new BubbleType(30), spikeEnable = SpikeEnable;
	public static readonly BubbleType SpikeDisable = new BubbleType(31), spikeDisable = SpikeDisable;
	// Bumpers (skipped by IsCollidingBubble, handled by GetCollidingBumper).
	public static readonly BubbleType Bumper60 = new BubbleType(41), bumper60 = Bumper60;
	public static readonly BubbleType Bumper120 = new BubbleType(42), bumper120 = Bumper120;
	public static readonly BubbleType Bumper0 = new BubbleType(43), bumper0 = Bumper0;
	public static readonly BubbleType baby = new BubbleType(1000);
	public static readonly BubbleType Wolf = new BubbleType(1100), wolf = Wolf;
	public static readonly BubbleType Carrot = new BubbleType(1200), carrot = Carrot;

	public static explicit operator int(BubbleType type)
	{
		return type.value;
	}

	public static explicit operator BubbleType(int value)
	{
		return new BubbleType(value);
	}

	public static bool operator ==(BubbleType a, BubbleType b)
	{
		return a.value == b.value;
	}

	public static bool operator !=(BubbleType a, BubbleType b)
	{
		return a.value != b.value;
	}

	public bool Equals(BubbleType other)
	{
		return value == other.value;
	}

	public override bool Equals(object obj)
	{
		return obj is BubbleType && ((BubbleType)obj).value == value;
	}

	public override int GetHashCode()
	{
		return value;
	}

	public override string ToString()
	{
		switch (value)
		{
			case 0: return "Normal";
			case 1: return "Metal";
			case 2: return "Ice";
			case 3: return "Spike";
			case 4: return "Random";
			case 5: return "Lightning";
			case 6: return "Firecracker";
			case 7: return "Fire";
			case 8: return "Rainbow";
			case 9: return "Cloud";
			case 20: return "GhostLink";
			case 21: return "GhostAlways";
			case 30: return "SpikeEnable";
			case 31: return "SpikeDisable";
			case 41: return "Bumper60";
			case 42: return "Bumper120";
			case 43: return "Bumper0";
			case 1000: return "baby";
			case 1100: return "Wolf";
			case 1200: return "Carrot";
			default: return value.ToString();
		}
	}
}
