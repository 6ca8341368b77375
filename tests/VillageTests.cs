/*
 * Checks the Olympic village against the newbie profile: faith taken for buildings, upgrade timers
 * kept and resumed across screens, player and mode switches, the village level, and the effects of
 * bought deals. Each test builds its state through the village helper, which writes profile keys
 * and then reboots the host so the game loads them, before walking into the village. Results are
 * read both from the screen dump and from newbie-prefixed profile keys.
 */
using ni.game.logic;
using ni.game.logic.features;
using ni.utils;
using ni.utils.str;
using Xunit;

namespace tests
{
	// The Olympic village: shop deals on its buildings, upgrades in time, the village level and the bought coefficients.
	public class VillageTests
	{
		/// <summary>
		/// Evaluated on every access, so each read returns the profile manager ProjectContext holds
		/// at that moment.
		/// </summary>
		static UserProfileManager profile { get { return ProjectContext.userProfileManager; } }
		/// <summary>
		/// Prefixes "newbie", so callers pass the rest of the key, e.g. "_GLOBAL_FAITH_IN_GODS"; -1
		/// means the key was never written.
		/// </summary>
		static float saved(string key) { return profile.getFloat("newbie" + key, -1); }
		/// <summary>
		/// Returns the first live entity with that name, or null when there is none.
		/// </summary>
		static GameEntity entity(string name) { return EntityRegistry.live.Find(e => e.name == name); }

		// Levels 1-4 passed (the village opens), 1000 faith and the given newbie "key=value"s; the game restarts and the
		// player goes from the menu through the map to the village.
		static GameSession village(params string[] keys)
		{
			GameSession game = new GameSession();
			profile.setBool("MAP_COMICS_PLAYED", true);
			profile.setInt("newbie_GLOBAL_FAITH_IN_GODS", 1000);
			game.passLevels(4);
			foreach (string pair in keys)
			{
				// Each pair is split at '=', e.g. "questbuilding1_LEVEL=2" writes
				// newbiequestbuilding1_LEVEL as the string "2".
				profile.setString("newbie" + pair.Split('=')[0], pair.Split('=')[1]);
			}
			// The reboot comes after every key is written, so the game loads them on startup.
			game.host.boot();
			game.run("click PlayButton", "click OlympicVillageButton");
			return game;
		}

		[Fact]
		public void buildingsCostTheirDealsFaithTakeItsTimeAndOpenByItsCondition()
		{
			using (GameSession game = village())
			{
				// The second building is not sold yet, so faith stays 1000; the first costs 50
				// (1000 to 950), its level is still unwritten after 9800 ms and is 1 after 300 ms
				// more, and then the second costs 100 (950 to 850).
				game.run("click questbuilding2");
				Assert.Contains("FaithInGodsCount: 1000", game.show());
				game.run("click questbuilding1", "wait 9800");
				Assert.Contains("FaithInGodsCount: 950", game.show());
				Assert.Equal(950, saved("_GLOBAL_FAITH_IN_GODS"));
				Assert.Equal(-1, saved("questbuilding1_LEVEL"));
				game.run("wait 300", "click questbuilding2");
				Assert.Equal(1, saved("questbuilding1_LEVEL"));
				Assert.Contains("FaithInGodsCount: 850", game.show());
			}
		}

		[Theory]
		[InlineData(9000, 0)]
		[InlineData(11000, 1)]
		public void upgradeLeftInTheVillageFinishesOnlyBelowZeroAndOnlyOnce(int ms, int level)
		{
			using (GameSession game = village())
			{
				game.run("click questbuilding1", "click MapButton");
				// Leaving the village saves 10 s remaining; 9 s away leaves level 0 with the
				// update time still stored, while 11 s away finishes it, and 2 s more brings the
				// level to 1 in both cases, never to 2.
				Assert.Equal(10, saved("questbuilding1_REMAINING_TIME"));
				game.run("wait " + ms, "click OlympicVillageButton");
				Assert.Equal(level, profile.getInt("newbiequestbuilding1_LEVEL"));
				Assert.Equal(level == 0, profile.isContain("newbiequestbuilding1_UPDATE_TIME"));
				Assert.Contains("VillageLevelCount: " + level, game.show());
				game.run("click MapButton", "wait 2000", "click OlympicVillageButton");
				Assert.Equal(1, saved("questbuilding1_LEVEL"));
			}
		}

		[Fact]
		public void playerChangeRecordsTheTimeWithoutSpendingIt()
		{
			using (GameSession game = village())
			{
				// A player change after 5 s on the map stores an update time above 5 but leaves
				// the remaining 10 s untouched.
				game.run("click questbuilding1", "click MapButton", "wait 5000", "click MenuButton", "click OptionsButton", "click ChangePlayerButton", "click Player");
				Assert.Equal(10, saved("questbuilding1_REMAINING_TIME"));
				Assert.True(saved("questbuilding1_UPDATE_TIME") > 5);
			}
		}

		// The expert mode holds the building at level 2; the newbie upgrade left pending finishes as newbie's level 1.
		[Fact]
		public void anUpgradeFinishesAtTheLevelOfItsOwnMode()
		{
			using (GameSession game = village())
			{
				profile.setInt("expertquestbuilding1_LEVEL", 2);
				// The upgrade finishes while expert is active, yet only newbie's level changes,
				// and expert's shop level stays 2.
				game.run("click questbuilding1", "click MapButton", "click MenuButton", "click ChangeGameplayModeButton1", "wait 11000", "click PlayButton", "click PlayButton");
				Assert.Equal(1, profile.getInt("newbiequestbuilding1_LEVEL"));
				Assert.Equal(2, hermes.HermesBootManager.getShopBuildingLevel(Str.create("questbuilding1")));
			}
		}

		[Fact]
		public void villageRestoresBuildingsAndResumesAPendingUpgradeForFree()
		{
			using (GameSession game = village("questbuilding1_LEVEL=2", "questbuilding2_REMAINING_TIME=4"))
			{
				// Level 2 picks the matching descriptor and two workers; 4 s left of a 10 s
				// upgrade gives 0.6 progress, checked to one decimal place.
				Assert.Equal("questbuilding1_2_se", entity("questbuilding1").descriptor.name.String);
				Assert.Equal(2, UnitWorkQueue.getTotalWorkersCount(SystemStrings.str_worker));
				game.run("wait 100");
				Assert.Equal(0.6, entity("questbuilding2").getComponent<ProgressBarComponent>().getValue(SystemStrings.str_workPercentage), 1);
				Assert.Contains("VillageLevelCount: 2", game.show());
				// Finishing adds one to the village level (2 to 3) and costs no faith.
				game.run("wait 4300");
				Assert.Equal(1, saved("questbuilding2_LEVEL"));
				Assert.Contains("VillageLevelCount: 3", game.show());
				Assert.Contains("FaithInGodsCount: 1000", game.show());
			}
		}

		// Every level passed, the extra levels' unlock seen before.
		[Fact]
		public void theFourthBuildingIsSoldOnceTheLastLevelIsPassed()
		{
			using (GameSession game = village("_STARS_LEVEL_5=1", "_EXTRA_UNLOCKING_SHOWN=1"))
			{
				// The fourth building costs 200 (1000 to 800).
				Assert.Contains("FaithInGodsCount: 800", game.run("click questbuilding4", "show"));
			}
		}

		[Fact]
		public void resumedUpgradeFinishesAsTheLevelItWasQueuedFor()
		{
			using (GameSession game = village("questbuilding1_LEVEL=2"))
			{
				// The queued upgrade survives leaving the village and raises the village level to
				// 3; faith is read after one more click, so 1000 to 650 covers both upgrades.
				game.run("click questbuilding1", "wait 1000", "click MapButton", "wait 2000", "click OlympicVillageButton", "wait 30000");
				Assert.Contains("VillageLevelCount: 3", game.show());
				Assert.Contains("FaithInGodsCount: 650", game.run("click questbuilding1", "show"));
			}
		}

		// The first deal shortens the workers' work to 8 s, the second cheapens the next buildplace from 150 to 120.
		[Fact]
		public void boughtDealsShortenWorkAndCheapenBuildplaces()
		{
			using (GameSession game = village())
			{
				// 50 and 100 are spent (850), the second building finishes within 8.1 s, and the
				// third buildplace costs 120 (850 to 730).
				game.run("click questbuilding1", "wait 10100", "click questbuilding2", "wait 8100");
				Assert.Contains("VillageLevelCount: 2", game.show());
				Assert.Contains("FaithInGodsCount: 730", game.run("click questbuilding3", "show"));
			}
		}

		// The goldmine produces every 10 s; the bought deal scales that from its base time to 8 s once it is set up again.
		[Fact]
		public void boughtDealScalesProductionTime()
		{
			using (GameSession game = village("questbuilding4_LEVEL=1"))
			{
				game.run("click questbuilding4", "wait 20500", "click MapButton", "click OlympicVillageButton", "wait 16500");
				// Only the final gold count is checked.
				Assert.Equal(2, ProjectContext.gameData.getVariableValueAsInt(Str.create("gold")));
			}
		}

		[Theory]
		[InlineData(3, true)]
		[InlineData(2, false)]
		public void exclusiveDealsWaitForTheExtraMode(int level, bool exclusive)
		{
			using (GameSession game = village("questbuilding3_LEVEL=" + level))
			{
				game.run("click questbuilding3");
				// At level 3 the click takes no faith; at level 2 it does.
				Assert.Equal(exclusive, saved("_GLOBAL_FAITH_IN_GODS") == 1000);
			}
		}
	}
}
