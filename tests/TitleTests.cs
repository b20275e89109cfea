using Xunit;

public class TitleTests
{
	[Fact]
	public void PlayFromTitleGoesStraightIntoTheFirstLevel()
	{
		using var game = new GameSession();
		string screen = game.Do("tap OnClickPlay");
		Assert.Contains("scene: PlayScene", screen);
		Assert.Contains("remainCount: 30", screen);
		Assert.False(GameSession.Data.packages[0].levels[0].record.locked);
		Assert.True(GameSession.Data.userdata.record.isFirstPlay);
	}
}
