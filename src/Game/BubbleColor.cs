// Colour indices as stored in Data.Bubble.c; 99 asks for a random palette colour.
public enum BubbleColor
{
	red = 0,
	green,
	blue,
	yellow,
	purple,
	orange,
	pink,
	random = 99
}
