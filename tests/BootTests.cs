/*
 * Checks the main menu after boot, a returning player's saved mode, and recovery from an
 * unreadable profile file. host.boot repeats startup within the same session, so what the first
 * run saved is read back.
 */
using System.IO;
using ni.game.logic;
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

		[Fact]
		public void aReturningPlayersMenuShowsTheirModeFromTheStart()
		{
			using (GameSession game = new GameSession())
			{
				game.run("click ChangeGameplayModeButton1");
				game.host.boot();
				Assert.Contains("GameplayModeText: Expert mode", game.show());
			}
		}

		[Fact]
		public void anUnreadableProfileFileShowsTheErrorAndSignsInAFreshPlayer()
		{
			using (GameSession game = new GameSession())
			{
				// Invalid JSON replaces the profiles file before the reboot.
				File.WriteAllText(Path.Combine(UserProfileManager.profileFolder, "profiles.json"), "{broken");
				game.host.boot();
				Assert.Contains("InfoText: The players' file could not be read", game.show());
				string menu = game.run("click OkButton", "wait 100", "show");
				Assert.Contains("UserName: Hello, <color=#16CDEA>Player", menu);
				Assert.Contains("[Map]", game.run("click PlayButton", "show"));
			}
		}
	}
}
