// Stand-in for the native popup plugin: only its option type is named (by an alias) in the game.
public static class EasyPopupController
{
	public enum PopUpOption {}
}
