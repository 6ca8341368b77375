/*
 * Checks the delayed achievement popup and the achievement and collectible windows by driving a
 * GameSession with text commands and reading its rendered screen. Most tests start inside level 1
 * through inLevel or cornucopiaFound. They then issue clicks, triggers and waits through run and
 * assert on substrings of show's text. In that text a window appears as "[name]" followed by
 * indented "key: value" lines. Achievements are triggered by index with "trigger achieveCompleted
 * N".
 */
using Xunit;

namespace tests
{
	public class AchievementTests
	{
		/// <summary>
		/// Shared start: a new session already playing level 1, so achievement triggers fire inside
		/// a level.
		/// </summary>
		static GameSession inLevel()
		{
			GameSession game = new GameSession();
			game.playLevel(1);
			return game;
		}

		[Fact]
		public void levelTriggerShowsTheAchievementWithinTwoAndAHalfSecondsUntilOk()
		{
			using (GameSession game = inLevel())
			{
				game.run("trigger achieveCompleted 0");
				// The popup is delayed: right after the trigger nothing shows, and only the 2500
				// ms wait brings it up.
				Assert.DoesNotContain("[AchieveFound]", game.show());
				game.run("wait 2500");
				string screen = game.show();
				Assert.Contains("[AchieveFound]\n  Title: Achievement!\n  AchieveIcon: <achievementsico1>\n  AchieveName: Swift messenger\n  AchieveDescription: Complete the first level", screen);
				// The popup is modal, so a fog screen covers the level beside it.
				Assert.Contains("[FogScreen] (modal)", screen);
				game.run("click OkButton");
				Assert.DoesNotContain("AchieveFound", game.show());
			}
		}

		[Fact]
		public void queuedAchievementsShowOneAtATime()
		{
			using (GameSession game = inLevel())
			{
				// Index 1 is triggered twice, yet after the second Ok and 5000 ms nothing is left,
				// so the duplicate adds no third popup.
				game.run("trigger achieveCompleted 1", "trigger achieveCompleted 2", "trigger achieveCompleted 1", "wait 2500");
				string screen = game.show();
				Assert.Contains("Favourite of Zeus", screen);
				// Only the first queued achievement is on screen; the second waits until the first
				// is dismissed.
				Assert.DoesNotContain("Treasure hunter", screen);
				// Ok on the first lets the next through after another 2500 ms delay.
				game.run("click OkButton", "wait 2500");
				Assert.Contains("AchieveName: Treasure hunter", game.show());
				game.run("click OkButton", "wait 5000");
				Assert.DoesNotContain("AchieveFound", game.show());
			}
		}

		[Fact]
		public void noAchievementShowsWhileThePauseMenuIsOpen()
		{
			using (GameSession game = inLevel())
			{
				// Escape opens the pause menu; an achievement triggered under it stays hidden even
				// after 5000 ms and appears 2500 ms after Continue.
				game.run("key Escape", "trigger achieveCompleted 3", "wait 5000");
				Assert.DoesNotContain("AchieveFound", game.show());
				game.run("click ContinueButton", "wait 2500");
				Assert.Contains("AchieveName: Voice of Olympus", game.show());
				// The window's shown flag is static: leave it closed for the next boot in this process.
				game.run("click OkButton");
			}
		}

		[Fact]
		public void theShownAchievementClosesOnLevelCompletion()
		{
			using (GameSession game = inLevel())
			{
				// The popup is left open for 5000 ms first, so its closing comes from
				// levelCompleted and not from timing.
				game.run("trigger achieveCompleted 0", "wait 2500", "wait 2500");
				Assert.Contains("[AchieveFound]", game.show());
				game.run("trigger levelCompleted");
				Assert.DoesNotContain("AchieveFound", game.show());
			}
		}

		[Fact]
		public void achievesButtonListsEveryAchievementWithItsIconWhenCompleted()
		{
			using (GameSession game = new GameSession())
			{
				// Triggered on the map rather than in a level; no delay is awaited because only
				// the achievements list is read.
				game.toMap();
				game.run("trigger achieveCompleted 2", "click AchievesButton");
				string screen = game.show();
				Assert.Contains("[achieves] (modal)", screen);
				Assert.Contains("achieveLogo: <achievementsico3>\n  achieveName: Treasure hunter", screen);
				// Split pieces minus one is the occurrence count: with one of four completed, the
				// three others keep icon achievementsico0.
				Assert.Equal(3, screen.Split("achieveLogo: <achievementsico0>").Length - 1);
				Assert.Contains("CollectedText: Completed: 1/4", screen);
			}
		}

		// Level 1 won with its cornucopia picked up; the win popup is open.
		static GameSession cornucopiaFound()
		{
			// The cornucopia is clicked before completion so the level counts it as found.
			GameSession game = inLevel();
			game.run("click cornucopia1", "trigger levelCompleted", "wait 8500");
			return game;
		}

		[Fact]
		public void collectionButtonListsTheCollectiblesFoundAndBackClosesIt()
		{
			using (GameSession game = cornucopiaFound())
			{
				// Level 2 is won too, since the map's collection button opens only after level 2,
				// then the collection is opened from the map.
				game.run("click NextButton", "wait 500", "trigger levelCompleted", "wait 8500", "click MapButton", "wait 500", "click CollectibleWindowButton");
				string screen = game.show();
				Assert.Contains("[collectibles] (modal)", screen);
				Assert.Contains("subTitle: Found: 1/12", screen);
				Assert.Contains("icon: <extracollection7>\n  item_name: Cornucopia", screen);
				// The unfound helmet is still listed, with sequence 1 of its icon, unlike the
				// found cornucopia.
				Assert.Contains("icon: <extracollection9 sequence 1>\n  item_name: Corinthian helmet", screen);
				game.run("click BackButton");
				screen = game.show();
				Assert.DoesNotContain("[collectibles]", screen);
				// The trailing newline shows the button listed with no disabled flag.
				Assert.Contains("CollectibleWindowButton (button)\n", screen);
			}
		}

		[Fact]
		public void aCollectibleOfOneModeIsNotFoundInTheNextModesLevels()
		{
			using (GameSession game = cornucopiaFound())
			{
				// Newbie mode: both the cornucopia and the helmet are found across levels 1 and 2,
				// then the menu is opened from the map.
				game.run("click NextButton", "wait 500", "click helmet1", "trigger levelCompleted", "wait 8500", "click MapButton", "wait 500", "click MenuButton", "wait 500");
				// The mode is switched with ChangeGameplayModeButton1, and that mode's levels 1
				// and 2 are won without clicking any collectible.
				game.run("click ChangeGameplayModeButton1", "click PlayButton", "wait 500", "click PlayButton", "wait 500", "trigger levelCompleted", "wait 8500");
				game.run("click NextButton", "wait 500", "trigger levelCompleted", "wait 8500", "click MapButton", "wait 500", "click MenuButton", "wait 500");
				// The collection opened in the new mode counts none of the other mode's finds.
				Assert.Contains("subTitle: Found: 0/12", game.run("click ExtraButton", "click CollectiblesButton", "show"));
			}
		}
	}
}
