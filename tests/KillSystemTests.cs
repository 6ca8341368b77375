/*
 * Covers the kill power: the kill button, highlighting of affordable targets, spending power on a
 * chosen monster or soul, and the rewards once it dies. level4 and line are public and reused by
 * LevelPanelTests through a static using. line finds an entity's row in show's text, where level
 * entities are indented by two spaces and followed by their state, such as hp, price or
 * highlighted. A chosen target is damaged by clicks, and a 1600 ms wait lets its death and rewards
 * complete.
 */
using System;
using System.Linq;
using ni.game.logic;
using Xunit;

namespace tests
{
	public class KillSystemTests
	{
		// Levels 1-3 passed: the player opens level 4 from the map and clicks its goal box away.
		public static GameSession level4()
		{
			GameSession game = new GameSession();
			game.passLevels(3);
			game.playLevel(4);
			return game;
		}

		// The level's line of that entity in what the player sees, or null.
		public static string line(string screen, string name)
		{
			// The name must be followed by a space or end the row, so harpy1 never matches a
			// harpy10 row; FirstOrDefault gives null once the entity is gone.
			return screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + " ") || l == "  " + name);
		}

		[Fact]
		public void killingAMonsterSpendsItsPriceAndGrantsItsRewards()
		{
			using (GameSession game = level4())
			{
				// The button is dark until kill power is available.
				Assert.Contains("KillButtonDark (button)", game.show());
				game.run("click spring1", "click KillButton", "click harpy1");
				string screen = game.show();
				// Choosing harpy1 spends its price, leaving a count of 2.
				Assert.Contains("KillPowerCount: 2", screen);
				Assert.Equal("  harpy1 hp: 100%", line(screen, "harpy1"));
				game.run("click harpy1", "wait 200", "click harpy1");
				// After two hits the harpy is still listed with hp.
				Assert.Matches("harpy1 hp: [1-9]", game.show());
				// Six more hits and 1600 ms kill it: its row is gone and 20 faith is granted, the
				// same as its spoils popup in LevelPanelTests.
				game.run("click harpy1", "click harpy1", "click harpy1", "click harpy1", "click harpy1", "click harpy1", "wait 1600");
				screen = game.show();
				Assert.Null(line(screen, "harpy1"));
				Assert.Contains("FaithInGodsCount: 20", screen);
				Assert.Equal(1, ProjectContext.gameData.getVariableValueAsInt(ni.utils.str.Str.create("killsystemActivations")));
			}
		}

		[Fact]
		public void shotsInFlightGoWithTheirLevelOnRestart()
		{
			using (GameSession game = level4())
			{
				game.run("click spring1", "click KillButton", "click harpy1");
				game.run("click harpy1", "click harpy1", "click harpy1", "click harpy1", "click harpy1", "click harpy1", "click harpy1");
				// Restarting from the pause menu with shots in flight drops them, so no faith or
				// gold arrives in the restarted level.
				game.run("key Escape", "click RestartButton", "wait 400", "click anywhere", "wait 1600");
				string screen = game.show();
				Assert.Contains("FaithInGodsCount: 0", screen);
				Assert.Equal(0, ProjectContext.gameData.getVariableValueAsInt(ni.utils.str.Str.create("gold")));
			}
		}

		[Fact]
		public void aVictimLosesItsKillLabelAndTheShownCountStopsAt999()
		{
			using (GameSession game = level4())
			{
				// Two temple clicks raise the power past 999; once harpy1 is chosen, pressing the
				// button again marks harpy2 but no longer harpy1, and the count shows 999.
				game.run("click temple1", "click temple1", "click KillButton", "click harpy1", "click KillButton");
				string screen = game.show();
				Assert.DoesNotContain("highlighted", line(screen, "harpy1"));
				Assert.EndsWith("(highlighted)", line(screen, "harpy2"));
				Assert.Contains("KillPowerCount: 999", screen);
			}
		}

		[Fact]
		public void theSightMarksOnlyAffordableTargetsAndAnotherClickSwitchesItOff200msLater()
		{
			using (GameSession game = level4())
			{
				game.run("click spring1", "click KillButton");
				string screen = game.show();
				Assert.EndsWith("(highlighted)", line(screen, "harpy1"));
				Assert.DoesNotContain("highlighted", line(screen, "cyclops1"));
				Assert.Contains("ActiveEffect", screen);
				// Another click turns the sight off 200 ms later: harpy1 is still marked at 100
				// ms, while at 220 ms neither the mark nor the effect remains.
				game.run("click nowhere", "wait 100");
				Assert.EndsWith("(highlighted)", line(game.show(), "harpy1"));
				game.run("wait 120");
				screen = game.show();
				Assert.DoesNotContain("highlighted", line(screen, "harpy1"));
				Assert.DoesNotContain("ActiveEffect", screen);
			}
		}

		[Fact]
		public void aSoulFromTheGateCanBeChosenAndKilled()
		{
			using (GameSession game = level4())
			{
				// Opening the soul gate and continuing releases soul1, which is then chosen and
				// killed like a monster.
				game.run("click spring1", "click soulgate1", "click ContinueButton", "click KillButton", "click soul1");
				string screen = game.show();
				Assert.Contains("KillPowerCount: 7", screen);
				Assert.Equal("  soul1 hp: 100%", line(screen, "soul1"));
				game.run("click soul1", "click soul1", "click soul1", "click soul1", "click soul1", "click soul1", "click soul1", "click soul1", "wait 1600");
				screen = game.show();
				Assert.Null(line(screen, "soul1"));
				Assert.Contains("FaithInGodsCount: 5", screen);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void tagsStayWhileASoulIsAboutThoughNothingIsAffordable(bool soul)
		{
			using (GameSession game = level4())
			{
				if (soul)
				{
					game.run("click soulgate1", "click ContinueButton");
				}
				game.run("click spring1", "click KillButton", "click harpy1");
				// cyclops1 shows its price of 25 only while a soul is about, though nothing is
				// affordable after harpy1.
				Assert.Equal(soul, line(game.show(), "cyclops1").Contains("priceCount: 25"));
			}
		}
	}
}
