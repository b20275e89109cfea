// Item ids as stored in the level files (boardCondition.item); 0 is an empty slot.
public enum BubbleItems
{
	none = 0,
	Lightning = 1,
	Firecracker = 2,
	Fire = 3,
	Superguide = 4,
	Rainbow = 5
}
