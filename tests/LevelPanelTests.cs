/*
 * Checks level panel rows in level 4: booster timers, special resource rows, hover popups on
 * objects, and the tooltips and boxes met on the way into a level. times collects every TimeText
 * value in screen order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static tests.KillSystemTests;

namespace tests
{
	public class LevelPanelTests
	{
		static string[] times(string screen) { return Regex.Matches(screen, "TimeText: (.*)").Select(m => m.Groups[1].Value).ToArray(); }

		[Fact]
		public void startedBoostersShowTheirTimeUntilTheyEnd()
		{
			using (GameSession game = level4())
			{
				game.run("click shrine0", "click shrine1", "click shrine2", "click shrine3");
				// shrine1's booster lasts 7 s, the others 15 s; at 7.1 s shrine1's row is gone and
				// 7.9 s left shows as 0:08, so seconds round up.
				Assert.Equal(new[] { "0:15", "0:07", "0:15", "0:15" }, times(game.show()));
				game.run("wait 7100");
				Assert.Equal(new[] { "0:08", "0:08", "0:08" }, times(game.show()));
			}
		}

		[Fact]
		public void aBoosterStartedAgainGetsItsOwnTimeAgainAndTheLevelsUnloadClearsTheRows()
		{
			using (GameSession game = level4())
			{
				game.run("click shrine1", "wait 3000");
				Assert.Equal(new[] { "0:04" }, times(game.show()));
				// Starting the running booster again resets it to its full 7 s instead of adding
				// to the 4 s left.
				game.run("click shrine1");
				Assert.Equal(new[] { "0:07" }, times(game.show()));
				// Restart unloads the level and every timer row with it.
				game.run("key Escape", "click RestartButton");
				Assert.Empty(times(game.show()));
			}
		}

		[Fact]
		public void specialResourcesShowAtMostFiveRowsAndAZeroAmountRemovesItsRow()
		{
			using (GameSession game = level4())
			{
				game.run("click ambertree1");
				string screen = game.show();
				Assert.Contains("ambrosiaIcon (button) <ambrosiaIcon>\n  ValueText: 2", screen);
				// ambertree1 yields more special resources than fit: five rows show, and amber is
				// left out.
				Assert.Equal(5, Regex.Matches(screen, "ValueText").Count);
				Assert.DoesNotContain("amberIcon", screen);
				// Two altar clicks use both ambrosia; the zero amount drops its row and amber
				// takes the freed place.
				game.run("click altar1", "click altar1");
				screen = game.show();
				Assert.DoesNotContain("ambrosiaIcon", screen);
				Assert.Contains("amberIcon (button) <amberIcon>\n  ValueText: 1", screen);
			}
		}

		[Theory]
		[InlineData("harpy1", "  Text: Spoils:\n  Line0: gold 10 food 5 faithingods 20\n")]
		[InlineData("spring1", null)]
		public void hoveringAnObjectShowsWhatItProvides(string name, string popup)
		{
			using (GameSession game = level4())
			{
				game.run("hover " + name);
				string screen = game.show();
				if (popup == null)
				{
					Assert.DoesNotContain("Line0", screen);
				}
				else
				{
					Assert.Contains(popup, screen);
				}
			}
		}

		[Fact]
		public void tooltipsAndBoxesShowAndCloseAsThePlayerActs()
		{
			using (GameSession game = new GameSession())
			{
				game.run("hover PlayButton");
				Assert.Contains("[LobbyInfoPopup]\n  Text: Play the story levels", game.show());
				game.passLevels(3);
				game.toMap();
				// A click 40 ms after opening level 4 leaves the start window up; only a click
				// after another 100 ms closes it.
				game.run("click PlayLevelButton4", "wait 40", "click anywhere");
				Assert.Contains("[LevelStartWindow] (modal)\n  TutorialText: Gather mana", game.show());
				game.run("wait 100", "click anywhere");
				Assert.DoesNotContain("LevelStartWindow", game.show());
				// Closing the start window unpauses the game.
				Assert.False(ni.utils.GeneralUtils.isGamePaused());
				game.run("hover pearlIcon");
				Assert.Contains("pearlIcon (button) <pearlIcon>\n  Text: Pearl", game.show());
				// After Continue both the soul gate's tutorial box and the pearl tooltip are gone.
				game.run("leave pearlIcon", "click soulgate1");
				Assert.Contains("[TutorialBox] (modal)\n  TutorialText: A soul comes out", game.show());
				game.run("click ContinueButton");
				Assert.DoesNotContain("TutorialBox", game.show());
				Assert.DoesNotContain("Text: Pearl", game.show());
			}
		}
	}
}
