/*
 * Drives play through the map: level buttons and their states, rewards saved to the profile on a
 * win, failure and restart, best stars, egg counting, and leaving a level around its win popup.
 * saved reads newbie-mode profile integers. win plays one level from a given button, waits the
 * chosen play time, completes it and returns by the popup's Map button. Rewards and the win popup
 * follow levelCompleted after delays, so several tests check state before and after set waits.
 */
using ni.events;
using ni.game.logic;
using ni.ui;
using ni.utils;
using Xunit;

namespace tests
{
	public class MapTests
	{
		static int saved(string key) { return ProjectContext.userProfileManager.getInt("newbie_" + key); }

		// Plays a level from the map: the level's clicks, the time taken, its goal, and back by the win popup's Map.
		static void win(GameSession game, string button, int seconds, params string[] clicks)
		{
			game.run("click " + button);
			foreach (string click in clicks)
			{
				game.run("click " + click);
			}
			game.run("wait " + seconds * 1000, "trigger levelCompleted", "wait 10000", "click MapButton");
		}

		[Fact]
		public void mapShowsLevelsAndPlaysTheLevelToPlay()
		{
			using (GameSession game = new GameSession())
			{
				UIWindowBaseObject window = null;
				// Keeps the map window as it loads so its layout can be measured; any other window
				// leaves the value unchanged.
				ProjectContext.eventHandler.registerListener<UIWindowLoadedEvent>(evt => window = evt.windowPath.String == "Data/Windows/map" ? evt.windowObject : window);
				string map = game.toMap();
				// InfoText is centred: its x is half the width of ButtonsBack0.
				Assert.Equal(window.getChildByName<Multiline>("ButtonsBack0").getWindowWidth() / 2, window.getChildByName("InfoText").transform.localPosition.x);
				Assert.Contains("PlayLevelButton1 (button) <mapico2>", map);
				// Level 2 stays disabled until level 1 is won, and has no text row.
				Assert.Contains("PlayLevelButton2 (button, disabled) <mapico1>", map);
				Assert.DoesNotContain("PlayLevelText2", map);
				Assert.Contains("InfoText: Passed levels: 0 of ", map);
				Assert.Contains("FaithInGodsCount: 0", map);
				Assert.Contains("CollectibleWindowButton (button, disabled)", map);
				Assert.Contains("[CollectionButtonInfoPopup]\n  Text: The collection opens after level 2", game.run("hover CollectibleWindowButton", "show"));
				Assert.Contains("[MapInfoPopup]\n  Text: 1", game.run("leave CollectibleWindowButton", "hover PlayLevelButton1", "show"));
				string level = game.run("click PlayButton", "show");
				Assert.DoesNotContain("[map]", level);
				Assert.Contains("  altar1\n", level);
			}
		}

		[Fact]
		public void levelCompletedPaysRewardsThenShowsTheWinPopup()
		{
			using (GameSession game = new GameSession())
			{
				game.toMap();
				game.run("click PlayButton", "click altar1", "click altar1", "click egg1", "click cornucopia1", "trigger levelCompleted", "wait 1500");
				// At 1500 ms the rewards are already saved but the popup is not open; it shows
				// after another 7000 ms.
				Assert.DoesNotContain("[LevelWinPopup]", game.show());
				Assert.Equal(3, saved("SHOP_POINTS"));
				Assert.Equal(150, saved("GLOBAL_FAITH_IN_GODS"));
				Assert.Equal(1, saved("TOTAL_EGGS_COUNT_"));
				Assert.Equal(1, saved("found_cornucopia"));
				Assert.Contains("[LevelWinPopup] (modal)\n  TimeText: 0:00\n  Stars: <stars 3>", game.run("wait 7000", "show"));
				string map = game.run("click MapButton", "show");
				Assert.Contains("PlayLevelButton1 (button) <mapico0>\n  starsIcon: <stars 3>", map);
				Assert.Contains("PlayLevelButton2 (button) <mapico2>", map);
				Assert.Contains("InfoText: Passed levels: 1 of ", map);
				Assert.Contains("FaithInGodsCount: 150", map);
			}
		}

		[Fact]
		public void levelFailedOffersRestartOrMap()
		{
			using (GameSession game = new GameSession())
			{
				game.toMap();
				// Two wins pass levels 1 and 2 and enable the collection button before level 3 is
				// lost by clicking box1.
				win(game, "PlayButton", 0);
				win(game, "PlayButton", 0);
				Assert.Contains("CollectibleWindowButton (button)\n", game.show());
				string failed = game.run("click PlayButton", "click box1", "show");
				Assert.Contains("[levelFailed] (modal)\n  FirstText: Pandora's box is open: the level is lost!\n  ActionButton (button): Restart\n  CancelButton (button): Map", failed);
				// The failure popup pauses the game and records the last level as not completed.
				Assert.True(GeneralUtils.isGamePaused());
				Assert.False(ProjectContext.userProfileManager.getBool("newbie_WAS_LAST_PLAYED_LEVEL_COMPLETED", true));
				// PLAY_TIMES_LEVEL_3 is 1 after the first loss and 2 after Restart and a second
				// loss.
				Assert.Equal(1, saved("PLAY_TIMES_LEVEL_3"));
				string replayed = game.run("click ActionButton", "show");
				Assert.DoesNotContain("[levelFailed]", replayed);
				Assert.Contains("  box1\n", replayed);
				Assert.Contains("[map]", game.run("click box1", "click CancelButton", "show"));
				Assert.Equal(2, saved("PLAY_TIMES_LEVEL_3"));
			}
		}

		// Level 1's star times are 60 and 180 s; stars 1..3 from 0 pay 30, 60, 100 faith, and a better result the difference.
		[Theory]
		[InlineData(200, 100, 2, 60)]
		[InlineData(0, 200, 3, 100)]
		public void bestStarsAreKeptAndOnlyNewStarsPay(int firstSeconds, int secondSeconds, int stars, int faith)
		{
			using (GameSession game = new GameSession())
			{
				game.toMap();
				win(game, "PlayButton", firstSeconds);
				win(game, "PlayLevelButton1", secondSeconds);
				Assert.Equal(stars, saved("STARS_LEVEL_1"));
				Assert.Equal(stars, saved("SHOP_POINTS"));
				Assert.Equal(faith, saved("GLOBAL_FAITH_IN_GODS"));
				Assert.Contains("FaithInGodsCount: " + faith, game.show());
			}
		}

		[Fact]
		public void easterEggsAreCountedOnce()
		{
			using (GameSession game = new GameSession())
			{
				game.toMap();
				// egg1 found again on replay adds nothing; only the new egg2 raises the total to
				// 2.
				win(game, "PlayButton", 0, "egg1");
				win(game, "PlayLevelButton1", 0, "egg1");
				Assert.Equal(1, saved("TOTAL_EGGS_COUNT_"));
				win(game, "PlayLevelButton1", 0, "egg1", "egg2");
				Assert.Equal(2, saved("TOTAL_EGGS_COUNT_"));
			}
		}

		// Level 5 shows its win popup at once; its Map leaves before the rewards are paid a second after the win.
		[Fact]
		public void aLevelLeftByTheWinPopupsMapAtOnceKeepsItsFaith()
		{
			using (GameSession game = new GameSession())
			{
				game.passLevels(4);
				game.playLevel(5);
				// The map opens at once when Map is clicked 100 ms after the win.
				Assert.Contains("[map]", game.run("click temple", "click temple", "trigger levelCompleted", "wait 100", "click MapButton", "show"));
				game.run("wait 1500");
				// 106 faith is saved 1500 ms later, so leaving early still pays the level's faith.
				Assert.Equal(106, saved("GLOBAL_FAITH_IN_GODS"));
			}
		}

		[Fact]
		public void winPopupIsCancelledWhenTheLevelIsLeftFirst()
		{
			using (GameSession game = new GameSession())
			{
				game.toMap();
				// Leaving through the pause menu 1500 ms after the win means the popup never
				// opens, even after 10000 ms, yet the 3 stars are kept.
				string screen = game.run("click PlayButton", "trigger levelCompleted", "wait 1500", "key Escape", "click MapButton", "wait 10000", "show");
				Assert.DoesNotContain("[LevelWinPopup]", screen);
				Assert.Contains("[map]", screen);
				Assert.Equal(3, saved("STARS_LEVEL_1"));
			}
		}
	}
}
