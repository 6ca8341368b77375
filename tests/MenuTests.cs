/*
 * Drives the menus through a GameSession script of clicks, hovers, keys, waits and triggers, and
 * checks both the text dump that "show" returns and global state read back from ProjectContext,
 * the profile and static managers. Each test opens its own session in a using block, so the
 * session is disposed when the test ends. Every test begins with menu commands, so a new session
 * is expected to open at the main menu. The shared helper passes every level and returns to the
 * menu, which is the condition for the extra-mode unlock box that several tests examine. Most
 * checks are substring checks on the dump.
 */
using hermes;
using ni.game.achievements;
using ni.game.logic;
using ni.manuscript;
using ni.utils;
using ni.utils.str;
using Xunit;

namespace tests
{
	public class MenuTests
	{
		/// <summary>
		/// An expression-bodied property is evaluated on every access, so each read returns
		/// whatever profile manager ProjectContext holds at that moment.
		/// </summary>
		static UserProfileManager profile => ProjectContext.userProfileManager;

		// The player has passed every level of the current mode and comes back to the menu from the map.
		static string passAllLevelsAndReturnToMenu(GameSession game)
		{
			// The level count is read when the helper is called, so after a mode switch the helper
			// passes that mode's levels.
			game.passLevels(LogicHelper.getLevelsCount(), 3);
			game.toMap();
			// Returns the dump of the menu reached from the map.
			return game.run("click MenuButton", "show");
		}

		[Fact]
		public void mainMenuSetsTheModeShowsTooltipsAndPlays()
		{
			using (GameSession game = new GameSession())
			{
				// Arrow 1 moves from the session's starting mode to Expert; the mode-switch tests
				// elsewhere rely on this single click reaching expert.
				Assert.Contains("GameplayModeText: Expert mode", game.run("click ChangeGameplayModeButton1", "show"));
				Assert.Contains("Text: Relax mode: no hurry", game.run("hover RelaxModeButton", "show"));
				// Choosing a mode leaves both mode buttons listed as disabled, and the chosen mode
				// is then read from ProjectContext rather than from the screen text.
				string menu = game.run("click RelaxModeButton", "show");
				Assert.Equal("relax", ProjectContext.getGameplayMode().String);
				Assert.Contains("RelaxModeButton (button, disabled)", menu);
				Assert.Contains("NewbieModeButton (button, disabled)", menu);
				// Play from the normal menu starts the story comics and does not enter extra mode.
				string screen = game.run("click PlayButton", "show");
				Assert.Contains("PlayButton (button, disabled)", screen);
				Assert.False(LogicHelper.isExtraMode());
				Assert.Contains("ComicsText: Hermes sets out", screen);
			}
		}

		[Fact]
		public void modeArrowsWrapBothWays()
		{
			using (GameSession game = new GameSession())
			{
				// Arrows 0 and 1 step in opposite directions, so one step back and one step
				// forward return to the starting mode, which the profile records as newbie.
				Assert.Contains("GameplayModeText: Relax mode", game.run("click ChangeGameplayModeButton0", "show"));
				Assert.Contains("GameplayModeText: Newbie mode", game.run("click ChangeGameplayModeButton1", "show"));
				Assert.Equal("newbie", profile.getString("GAMEPLAY_MODE"));
			}
		}

		[Fact]
		public void exitQuitsOnlyOnYes()
		{
			using (GameSession game = new GameSession())
			{
				// Cancel must neither log "[exitGame]" nor set the static quit flag; only
				// ActionButton in the same dialog sets it.
				Assert.Contains("FirstText: Exit the game?", game.run("click ExitButton", "show"));
				Assert.DoesNotContain("[exitGame]", game.run("click CancelButton", "show"));
				Assert.False(BaseBootManager.quitRequested);
				game.run("click ExitButton", "click ActionButton");
				Assert.True(BaseBootManager.quitRequested);
			}
		}

		[Fact]
		public void extraModeUnlocksOncePerModeAfterTheTutorialBox()
		{
			using (GameSession game = new GameSession())
			{
				// While the extra button is locked, hovering shows the unlock condition and
				// clicking starts no comics.
				string locked = game.run("hover PlayButtonExtra", "click PlayButtonExtra", "show");
				Assert.Contains("Text: Pass every level", locked);
				Assert.DoesNotContain("ComicsText", locked);
				string menu = passAllLevelsAndReturnToMenu(game);
				Assert.Contains("TutorialText: The extra levels are open now!", menu);
				// The box is clicked only after a 200 ms wait; one second later the locker is
				// still drawn, and it is gone after 2100 ms more, 3.3 s after the box was clicked.
				Assert.Contains("PlayButtonExtraLocker: <locker>", game.run("wait 200", "click TutorialText", "wait 1000", "show"));
				menu = game.run("wait 2100", "show");
				Assert.DoesNotContain("PlayButtonExtraLocker", menu);
				Assert.Contains("PlayButtonExtra (button): Play Extra", menu);
				// The flag is prefixed with the mode name, so it is kept separately for each mode.
				Assert.True(profile.getBool("newbie_EXTRA_UNLOCKING_SHOWN"));
				// A second return to the menu in the same mode shows no box.
				Assert.DoesNotContain("TutorialText", game.run("click PlayButton", "click MenuButton", "show"));
				// Arrow 1 switches to another mode whose flag is not yet set, so passing its
				// levels shows the box again.
				game.run("click ChangeGameplayModeButton1");
				Assert.Contains("TutorialText", passAllLevelsAndReturnToMenu(game));
			}
		}

		[Fact]
		public void theUnlockBoxLiesAboveTheMenuAndBlocksItTillClickedAway()
		{
			using (GameSession game = new GameSession())
			{
				string menu = passAllLevelsAndReturnToMenu(game);
				// The modal box must be listed before the main menu in the dump.
				Assert.True(menu.IndexOf("[LikeTutorialBox] (modal)") < menu.IndexOf("[mainMenuStandard]"));
				// An exact match: the modal box leaves the options button with nothing to click,
				// and the box stays on screen.
				Assert.Equal("nothing to click: OptionsButton\n", game.run("click OptionsButton"));
				Assert.Contains("TutorialText", game.show());
				// 200 ms later the extra button still cannot be clicked, but the locker now shows;
				// 3100 ms after that, the same click opens the extra comics.
				Assert.Equal("nothing to click: PlayButtonExtra\n", game.run("wait 200", "click PlayButtonExtra"));
				Assert.Contains("PlayButtonExtraLocker: <locker>", game.show());
				Assert.Contains("ComicsText: New trials", game.run("wait 3100", "click PlayButtonExtra", "show"));
			}
		}

		[Fact]
		public void navigationPlaysTheBriefingOnceAndReturnsToTheLastMap()
		{
			using (GameSession game = new GameSession())
			{
				// The first Play shows the "[Map]" briefing and Continue goes on to "[map]"; once
				// MAP_COMICS_PLAYED is set, Play from the menu goes straight to "[map]".
				Assert.Contains("[Map]", game.run("click PlayButton", "show"));
				Assert.Contains("[map]", game.run("click ContinueButton", "show"));
				Assert.True(profile.getBool("MAP_COMICS_PLAYED"));
				Assert.Contains("[map]", game.run("click MenuButton", "click PlayButton", "show"));
				game.run("click PlayLevelButton1");
				Assert.Equal(1, LevelObject.getLevelObject().getLevelNum());
				LevelObject first = LevelObject.getLevelObject();
				game.run("key Escape", "click RestartButton");
				// Restart must build a new LevelObject rather than reuse the old one.
				Assert.NotSame(first, LevelObject.getLevelObject());
				// The 9000 ms wait after the win trigger comes before Next is clicked; Next then
				// loads level 2.
				game.run("wait 400", "trigger levelCompleted", "wait 9000", "click NextButton");
				Assert.Equal(2, LevelObject.getLevelObject().getLevelNum());
				Assert.Contains("[map]", game.run("key Escape", "click MapButton", "show"));
				Assert.Contains("[achieves]", game.run("click AchievesButton", "show"));
				game.run("click BackButton", "click MenuButton");
				Assert.Contains("AuthorsText: Made by", game.run("click ExtraButton", "click AuthorsButton", "show"));
				Assert.Contains("NewPlayerButton", game.run("click BackButton", "click OptionsButton", "click ChangePlayerButton", "show"));
			}
		}

		[Fact]
		public void nextOnTheLastLevelLeadsBackToTheMap()
		{
			using (GameSession game = new GameSession())
			{
				// With levels 1-4 passed, Next on level 5 returns to the map and leaves no current
				// level object.
				game.passLevels(4);
				game.playLevel(5);
				game.run("trigger levelCompleted", "wait 9000");
				Assert.Contains("[map]", game.run("click NextButton", "wait 500", "show"));
				Assert.Null(LevelObject.getLevelObject());
			}
		}

		[Fact]
		public void extraMapIsRememberedForReturnToMap()
		{
			using (GameSession game = new GameSession())
			{
				passAllLevelsAndReturnToMenu(game);
				game.run("wait 200", "click TutorialText", "wait 3100");
				Assert.Contains("ComicsText: New trials", game.run("click PlayButtonExtra", "show"));
				Assert.True(LogicHelper.isExtraMode());
				Assert.Contains("[mapExtra]", game.run("click ContinueButton", "show"));
				game.run("click PlayLevelButton1", "key Escape", "click MapButton");
				Assert.Contains("[mapExtra]", game.show());
				Assert.True(profile.getBool("EXTRA_MAP_COMICS_PLAYED"));
			}
		}

		[Fact]
		public void theCollectorsBuildOpensItsOwnMenu()
		{
			// Session arguments are "key=value" settings for the host.
			using (GameSession game = new GameSession("collectorsBuild=true"))
			{
				Assert.Contains("[mainMenuCollector]", game.show());
			}
		}

		[Fact]
		public void aDevBuildPlaysItsAutostartLevelAtOnceAndItsMapLeadsNowhereWithoutAMapEntered()
		{
			// The dev build starts in level 2 at once; because no map was ever entered, MapButton
			// after the win leaves the level on screen.
			using (GameSession game = new GameSession("devBuild=true", "autostartLevel=2"))
			{
				Assert.Contains("  helmet1", game.show());
				string screen = game.run("trigger levelCompleted", "wait 9000", "click MapButton", "show");
				Assert.Contains("  helmet1", screen);
				Assert.DoesNotContain("[map]", screen);
			}
		}

		[Fact]
		public void playerAndModeChangesReloadAchievementsAndShopLevels()
		{
			using (GameSession game = new GameSession())
			{
				// Achievement 0 is completed and an expert building level is written straight into
				// the profile, then arrow 1 switches to expert so that the stored level is loaded.
				game.run("trigger achieveCompleted 0");
				profile.setInt("expertquestbuilding1_LEVEL", 2);
				game.run("click ChangeGameplayModeButton1");
				Assert.Equal(2, HermesBootManager.getShopBuildingLevel(Str.create("questbuilding1")));
				// A new player starts with no achievements and level 0 buildings; switching back
				// to "Player" reloads 1 achievement and level 2.
				Assert.Contains("Hello, <color=#16CDEA>Player2", game.run("click OptionsButton", "click ChangePlayerButton", "click NewPlayerButton", "show"));
				Assert.Equal(0, AchieveManager.getCompletedAchievesCount());
				Assert.Equal(0, HermesBootManager.getShopBuildingLevel(Str.create("questbuilding1")));
				game.run("click ChangePlayerButton", "click Player");
				Assert.Equal(1, AchieveManager.getCompletedAchievesCount());
				Assert.Equal(2, HermesBootManager.getShopBuildingLevel(Str.create("questbuilding1")));
			}
		}

		[Fact]
		public void pauseStopsTheGameAndTutorialsAndOpensTheGuide()
		{
			using (GameSession game = new GameSession())
			{
				// Pausing must stop the game and turn off tutorial scripts; closing the guide and
				// then continuing must turn both back on.
				game.playLevel(1);
				string screen = game.run("key Escape", "show");
				Assert.Contains("[PauseGameBoxStandard] (modal)", screen);
				Assert.True(GeneralUtils.isGamePaused());
				Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
				Assert.Contains("GuideText: Gather", game.run("click GuideButton", "show"));
				Assert.DoesNotContain("Pause", game.run("click BackButton", "click ContinueButton", "show"));
				Assert.False(GeneralUtils.isGamePaused());
				Assert.True(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
			}
		}

		[Fact]
		public void pauseOpensOnlyInALevelWithNothingInTheWay()
		{
			using (GameSession game = new GameSession())
			{
				// Escape on the menu opens no pause.
				Assert.DoesNotContain("Pause", game.run("key Escape", "show"));
				game.playLevel(1);
				// An achievement popup that is open blocks Escape until OK closes it.
				Assert.Contains("[AchieveFound]", game.run("trigger achieveCompleted 0", "wait 2500", "key Escape", "show"));
				Assert.DoesNotContain("Pause", game.show());
				Assert.Contains("Pause", game.run("click OkButton", "key Escape", "show"));
			}
		}

		[Fact]
		public void aLevelsDialogKeepsThePauseMenuClosedTillItIsClosed()
		{
			using (GameSession game = new GameSession())
			{
				// Level 3 opens with a dialog that blocks the pause menu until its Continue is
				// clicked.
				game.passLevels(2);
				game.playLevel(3);
				string screen = game.show();
				Assert.Contains("[DialogScreen]\n  DialogText: Hermes, Pandora's box is somewhere here", screen);
				Assert.DoesNotContain("Pause", game.run("key Escape", "show"));
				Assert.Contains("[PauseGameBoxStandard] (modal)", game.run("click ContinueButton", "key Escape", "show"));
			}
		}
	}
}
