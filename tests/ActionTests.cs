/*
 * Runs level 5's scripted actions by clicking its entities and reading the results from game state
 * rather than from the screen. The helpers read integer game variables (v), find live entities by
 * name, read blackboard values and count named children. level5 reaches the level through the real
 * menu and map after marking levels 1-4 passed and setting a saved egg count. Assertions follow
 * timed waits, so the wait lengths in ms are part of what each case checks.
 */
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace tests
{
	// Level 5's scripts: the actions and features the boot manager registers, run from its descriptors as the player acts.
	public class ActionTests
	{
		/// <summary>
		/// Label under which UnitWorkQueue counts workers.
		/// </summary>
		static readonly Str worker = Str.create("worker");
		static int v(string name) { return ProjectContext.gameData.getVariableValueAsInt(Str.create(name)); }
		/// <summary>
		/// First live entity with this name, or null when none matches.
		/// </summary>
		static GameEntity entity(string name) { return EntityRegistry.live.Find(e => e.name == name); }
		/// <summary>
		/// Reads one value from the entity's BlackboardComponent data; the trap tests read its
		/// worker slot with it.
		/// </summary>
		static object board(string name, string key) { return entity(name).getComponent<BlackboardComponent>().data.get(Str.create(key)); }
		static int count(BaseObject parent, string name)
		{
			int n = 0;
			// Adds one for each direct child whose name matches.
			parent.forEachChildren<BaseObject>(c => { n += c.name == name ? 1 : 0; return true; });
			return n;
		}

		// Levels 1-4 passed (and the given eggs found before): the player opens level 5 from the map.
		static GameSession level5(int savedEggs = 0)
		{
			GameSession game = new GameSession();
			ProjectContext.userProfileManager.setBool("MAP_COMICS_PLAYED", true);
			// The key carries the newbie_ prefix that MapTests' saved helper also uses, so the egg
			// total belongs to newbie mode.
			ProjectContext.userProfileManager.setInt("newbie_TOTAL_EGGS_COUNT_", savedEggs);
			game.passLevels(4);
			// Booting again after passLevels brings back the menu from which Play and the level 5
			// button are clicked.
			game.host.boot();
			game.run("click PlayButton", "click PlayLevelButton5");
			// Stops early if level 5 did not load, since every case looks up its entities.
			Assert.NotNull(entity("hut"));
			return game;
		}

		/// <summary>
		/// The hut's first spawn only sets firstWorker; the barracks adds a worker without setting
		/// it.
		/// </summary>
		[Theory]
		[InlineData("hut", 1, 0)]
		[InlineData("barracks", 0, 1)]
		public void addActorToBaseCountsTheFirstSpawnOrAddsWorkers(string house, int firstWorker, int workers)
		{
			using (GameSession game = level5())
			{
				game.run("click " + house);
				Assert.Equal(firstWorker, v("firstWorker"));
				Assert.Equal(workers, UnitWorkQueue.getTotalWorkersCount(worker));
			}
		}

		/// <summary>
		/// bird1 expects camera index 7 and bird2 index 6: the animator's camera shows which nest
		/// each bird turned to.
		/// </summary>
		[Theory]
		[InlineData("bird1", 7)]
		[InlineData("bird2", 6)]
		public void orientBirdTurnsToTheDeeperOrShallowerNest(string bird, int cameraIndex)
		{
			using (GameSession game = level5())
			{
				game.run("click " + bird);
				Assert.Equal(cameraIndex, entity(bird).getComponent<MeshComponent>().getAnimator().cameraIndex);
			}
		}

		[Theory]
		[InlineData(true, 1)]
		[InlineData(false, 0)]
		public void checkCollectingAllHiddenCountsWhenSavedAndFoundEggsMakeNinety(bool pickEgg, int collectedAll)
		{
			// With 89 eggs saved, picking egg1 makes 90 and the oracle sets
			// collectAllHiddenObjects to 1; without it the total stays 89 and the flag 0.
			using (GameSession game = level5(89))
			{
				game.run(pickEgg ? "click egg1" : "", "click oracle");
				Assert.Equal(collectedAll, v("collectAllHiddenObjects"));
			}
		}

		[Fact]
		public void checkCraftSpendsTheLevelsCostForItsResultOnlyWhenAffordable()
		{
			using (GameSession game = level5())
			{
				game.run("click forge", "click forge");
				// Two forge clicks yield one weapon: the first craft leaves gold 2 and stone 0, so
				// the second cannot afford the cost.
				Assert.Equal(new[] { 2, 0, 1 }, new[] { v("gold"), v("stone"), v("weapon") });
			}
		}

		[Theory]
		[InlineData("scoutNear", "near")]
		[InlineData("scoutFar", "far")]
		public void checkNearestRunsTrueActionsWhenTheDotSharesTheTargetsSpot(string scout, string branch)
		{
			using (GameSession game = level5())
			{
				game.run("click " + scout);
				Assert.Equal(1, v(branch));
				// The sum shows exactly one branch ran for each scout.
				Assert.Equal(1, v("near") + v("far"));
			}
		}

		[Theory]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void circlesEffectPulsesUntilTheNextClick(bool clickAgain, bool circlesLeft)
		{
			using (GameSession game = level5())
			{
				BaseObject shrine = entity("shrine").obj;
				game.run("click shrine", "wait 1000");
				// One second after the click the shrine carries two red circle children.
				Assert.Equal(2, count(shrine, "circle_red"));
				// A click elsewhere stops the pulsing, so 4000 ms later no circle remains; without
				// it they are still there.
				game.run(clickAgain ? "click nowhere" : "", "wait 4000");
				Assert.Equal(circlesLeft, count(shrine, "circle_red") > 0);
			}
		}

		[Fact]
		public void createFaithInGodsEffectLetsTheNextActionRun()
		{
			using (GameSession game = level5())
			{
				game.run("click temple");
				// faithingods reaches 3 only if the action after the effect ran.
				Assert.Equal(3, v("faithingods"));
			}
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public void createIconsCarouselShowsMissingResourcesOverTheStorageButNotWhileItWorks(bool worker, bool shown)
		{
			using (GameSession game = level5())
			{
				// Without a worker the storehouse shows the gold icon after 7500 ms; while the
				// barracks' worker is busy the carousel stays hidden and its icon has no resource.
				game.run(worker ? "click barracks" : "", "click storehouse", "wait 7500");
				BaseObject storehouse = entity("storehouse").obj;
				Assert.Equal(shown, storehouse.getChildByName("iconBackground").isActive());
				Assert.Equal(shown ? "goldicon" : null, storehouse.getChildByName<MeshAnimatorObject>("icon").resName?.String);
			}
		}

		[Fact]
		public void catchFeatureCatchesOneRunningWorkerAtItsBlockerAndRunsItsActionsOnce()
		{
			using (GameSession game = level5())
			{
				// The first worker is caught on its way to the field within 2000 ms: caught is 1,
				// the queue holds no worker and the trap's blackboard holds it.
				game.run("click barracks", "click field", "wait 2000");
				Assert.Equal(1, v("caught"));
				Assert.Equal(0, UnitWorkQueue.getTotalWorkersCount(worker));
				Assert.NotNull(board("trap", "worker"));
				// A second worker passes: caught stays 1, so the trap catches once, and harvest
				// reaches 1.
				game.run("click barracks", "click field", "wait 4000");
				Assert.Equal(new[] { 1, 1 }, new[] { v("caught"), v("harvest") });
			}
		}

		[Fact]
		public void freeCaughtWorkerSendsTheCaughtWorkerBack()
		{
			using (GameSession game = level5())
			{
				game.run("click barracks", "click field", "wait 3000");
				Entity caught = (Entity)board("trap", "worker");
				// The caught worker waits on sequence idle1.
				Assert.Equal("idle1", caught.getComponent<MeshComponent>().getAnimator().sequence.String);
				game.run("click trap");
				// Clicking the trap frees the worker and clears the trap's worker slot.
				Assert.Null(board("trap", "worker"));
			}
		}

		[Fact]
		public void harvestEffectFliesToTheHudIconAndCompletesAfterTheFade()
		{
			using (GameSession game = level5())
			{
				MeshAnimator pile = entity("goldpile").getComponent<MeshComponent>().getAnimator();
				// Gold arrives in two steps around the fade: 7 at 1440 ms while alpha is between
				// 0.01 and 0.99, 12 after another 200 ms once alpha is 0.
				game.run("click goldpile", "wait 1440");
				Assert.Equal(7, v("gold"));
				Assert.InRange(pile.getAlpha(), 0.01f, 0.99f);
				game.run("wait 200");
				Assert.Equal(12, v("gold"));
				Assert.Equal(0, pile.getAlpha());
				Vector3 icon = hermes.HermesBootManager.myLevelMainUIWindow.getChildByName("goldIcon").transform.position;
				// The pile's local x ends on the HUD gold icon's x, to two decimal places.
				Assert.Equal(icon.x, pile.transform.localPosition.x, 2);
			}
		}

		[Fact]
		public void launchArmageddonDropsAMeteorThenRunsTheOnHitActions()
		{
			using (GameSession game = level5())
			{
				Str meteor = Str.create("armageddon");
				game.run("click enemycamp");
				Assert.Single(EntityLabels.getEntitiesWithLabel(meteor));
				// The meteor hits between 1800 and 2200 ms: hits is 0 at 1800, 1 at 2200, and by
				// 3200 ms the meteor entity is gone.
				game.run("wait 1800");
				Assert.Equal(0, v("hits"));
				game.run("wait 400");
				Assert.Equal(1, v("hits"));
				game.run("wait 1000");
				Assert.Empty(EntityLabels.getEntitiesWithLabel(meteor));
			}
		}

		[Fact]
		public void weatherLightningPlaysLightningAndAFlickerThatEnds()
		{
			using (GameSession game = level5())
			{
				game.run("click cloud");
				ParticlesObject lightning = LevelObject.getLevelObject().GridgroundLayer.getChildByName<ParticlesObject>("autoLightning");
				Assert.True(lightning.ParticleSystem.isPlaying);
				// The flicker uses sysblackpixel and syswhitepixel objects; after 1000 ms neither
				// is left in BaseObject.all.
				Assert.Contains(BaseObject.all, o => o.name == "sysblackpixel");
				game.run("wait 1000");
				Assert.DoesNotContain(BaseObject.all, o => o.name == "sysblackpixel" || o.name == "syswhitepixel");
			}
		}

		[Fact]
		public void waitEventGoesOnOnlyAtItsTrigger()
		{
			using (GameSession game = level5())
			{
				// The gate's wait ignores other triggers, and of two gate.open triggers only one
				// continues it, so opened is 1.
				game.run("click gate", "trigger other");
				Assert.Equal(0, v("opened"));
				game.run("trigger gate.open", "trigger gate.open");
				Assert.Equal(1, v("opened"));
			}
		}

		[Theory]
		[InlineData(false, 5)]
		[InlineData(true, 0)]
		public void workCompletedRunsAfterTheWorkUnlessTryCancelWorkStopsIt(bool cancel, int food)
		{
			using (GameSession game = level5())
			{
				// Stopping the farm at 1000 ms cancels the completion, so food stays 0 instead of
				// 5; either way the worker is back at base by 4000 ms.
				game.run("click barracks", "click farm", "wait 1000", cancel ? "trigger farm.stop" : "", "wait 3000");
				Assert.Equal(food, v("food"));
				Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(worker));
			}
		}
	}
}
