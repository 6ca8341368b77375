using Xunit;

namespace tests
{
	public class BootTests
	{
		[Fact]
		public void bootOpensTheMainMenuGreetingThePlayer()
		{
			using (GameSession game = new GameSession())
			{
				string screen = game.show();
				Assert.Contains("[mainMenuStandard]", screen);
				Assert.Contains("UserName: Hello, <color=#16CDEA>Player", screen);
				Assert.Contains("GameplayModeText: Newbie mode", screen);
			}
		}
	}
}
