using Xunit;

public class LoginTests
{
	[Fact]
	public void AReturningPlayerLogsInToTheMainMenu()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginToMainMenu(coins: 1234, diamonds: 56);
			game.RunUntil(GameSession.Shown<MainTitleUI>, "the top bar");
			string screen = Driver.Show();
			Assert.Contains("\"小明\"", screen);
			Assert.Contains("\"1234\"", screen);
			Assert.Contains("\"56\"", screen);
		}
	}
}
