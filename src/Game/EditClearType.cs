/// <summary>
/// Four clear conditions, valued 0 to 3 in declaration order.
/// </summary>
public enum EditClearType
{
	AllBurst,
	GetBaby,
	KillWolf,
	GetCarrot
}
