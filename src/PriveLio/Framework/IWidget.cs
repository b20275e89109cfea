/// <summary>
/// Marks a handler that is built with Widget.Create rather than opened as a screen.
/// </summary>
public interface IWidget
{
}
