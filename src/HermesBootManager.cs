/*
 * Boots and runs the game layer on top of BaseBootManager: it registers features, actions, AI,
 * window and manuscript factories, builds persistent UI objects, and sets per-role speed and
 * work-time delegates. At startup, onStartBeginProcess registers factories and frame settings, and
 * onStartEndProcess queues loading jobs that call initGameLogic, initGUI and started in that
 * order. Navigation, trigger and resource events go to listeners registered in initGameLogic.
 * Those listeners write the results of a completed level (stars, shop points, faith, eggs,
 * collectibles) into the user profile under keys prefixed by the gameplay mode name. Timed
 * shop-building upgrades are stored in the profile, and their levels for the current mode are
 * cached in a static map.
 */
#region Using directives

using System;
using System.Collections.Generic;

using hermes.ai;
using hermes.logic;
using hermes.logic.actions;
using hermes.logic.battle;
using hermes.logic.features;
using hermes.logic.tatanos;
using hermes.manuscript;
using hermes.settings;
using hermes.ui;
using hermes.ui.extra;
using ni.camera;
using ni.core;
using ni.debug;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.basedNpc;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.buildings;
using ni.game.logic.calculators;
using ni.game.logic.craft;
using ni.game.logic.downloader;
using ni.game.logic.features;
using ni.game.logic.script;
using ni.game.logic.sound;
using ni.game.logic.trigger;
using ni.game.logic.workqueue;
using ni.game.spell;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.ui.battle;
using ni.utils;
using ni.utils.calc;
using ni.utils.condition;
using ni.utils.graph;
using ni.utils.loader;
using ni.utils.material;
using ni.utils.math;
using ni.utils.mesh;
using ni.utils.path;
using ni.utils.screen;
using ni.utils.str;
using ni.utils.uniqueid;

using UnityEngine;
using UnityEngine.Events;

using ni.utils.debug;
using ni.utils.log;

using BaseObject = ni.game.based.BaseObject;

using ni.ui.tooltip;
using ni.manuscript.events;

#endregion

namespace hermes
{
	public class HermesBootManager : BaseBootManager
	{
		/// <summary>
		/// Static, so it outlives a single boot manager instance; it is null until initGameLogic
		/// runs, which is why the UI toggles check it first.
		/// </summary>
		public static LevelMainUIWindow myLevelMainUIWindow;
		/// <summary>
		/// Parent of the two screen-border planes; created once in createOuterBorders and only
		/// shown or hidden afterwards.
		/// </summary>
		static BaseObject myScreenBordersHolder;
		public LevelWinPopup myLevelWinPopup;
		public LevelMenuPopup myLevelMenuPopup;
		HermesPauseWindow myPauseWindow;
		AchieveFoundWindow myAchieveFoundTooltip;
		/// <summary>
		/// Rocket prefab and its particle system are static and created only when still null, so a
		/// second initGameLogic call reuses them; startFireworks and stopAndHideFireworks expect
		/// both to be set.
		/// </summary>
		static PrefabObject myRocket;
		static ParticleSystem myRocketParticleSystem;

		/// <summary>
		/// Two pause-box layouts; initGameLogic picks the collector one only when both the build
		/// and the skin setting say collector.
		/// </summary>
		static readonly Str str_DataWindows_PauseGameBoxCollector		= Str.create("Data/Windows/PauseGameBoxCollector");
		static readonly Str str_DataWindows_PauseGameBoxStandard		= Str.create("Data/Windows/PauseGameBoxStandard");
		//
		static readonly Str str_DataWindows_achieves						= Str.create("Data/Windows/achieves");
		static readonly Str str_DataWindows_collectibles					= Str.create("Data/Windows/collectibles");
		static readonly Str str_DataWindows_AchieveFound					= Str.create("Data/Windows/AchieveFound");
		static readonly Str str_DataWindows_CraftCompleteWindow				= Str.create("Data/Windows/CraftCompleteWindow");
		static readonly Str str_DataWindows_LevelWinPopup					= Str.create("Data/Windows/LevelWinPopup");
		static readonly Str str_DataWindows_authors							= Str.create("Data/Windows/authors");
		static readonly Str str_DataWindows_changePlayerWindow				= Str.create("Data/Windows/changePlayerWindow");
		/// <summary>
		/// The two main-menu paths are also what the UIWindowLoadedEvent listener compares against
		/// to detect that a main menu finished loading.
		/// </summary>
		static readonly Str str_DataWindows_mainMenuStandard				= Str.create("Data/Windows/mainMenuStandard");
		static readonly Str str_DataWindows_mainMenuCollector				= Str.create("Data/Windows/mainMenuCollector");
		static readonly Str str_DataWindows_infoWindow						= Str.create("Data/Windows/infoWindow");
		static readonly Str str_DataWindows_MessageGodBox					= Str.create("Data/Windows/MessageGodBox");		
		static readonly Str str_DataWindows_ExtraBox						= Str.create("Data/Windows/ExtraBox");		
		//
		public static List<Str> collectibleNames = new List<Str>
		{
			Str.create("cornucopia"),
			Str.create("corinthianhelmet"),
			Str.create("goldenapple"),
			Str.create("goldfeather"),			
			Str.create("eyecyclops"),
			Str.create("brotherlystaff"),
			Str.create("treasurefiv"),	
			Str.create("kanfarcup"),	
			Str.create("flutemarsyas"),
			Str.create("knowledgepriests"),	
			Str.create("sirenamulet"),
			Str.create("caduceus"),			
		};
		/// <summary>
		/// Role name for easter-egg entities; getCollectedEggsCount subtracts how many entities
		/// still carry it.
		/// </summary>
		static readonly Str easterEggLabel				= Str.create("easterEgg");
		//
		public static List<Str> myShopBuildingNames		= new List<Str>
		{
			Str.create("questbuilding1"),
			Str.create("questbuilding2"),
			Str.create("questbuilding3"),
			Str.create("questbuilding4"),
			Str.create("questbuilding5")
		};
		/// <summary>
		/// Cache of upgrade levels for the current gameplay mode only, keyed by shop building name;
		/// filled by initializeShop and bumped by finishShopBuildingUpgrade.
		/// </summary>
		static readonly HashMap<Str, int> myShopBuildingsLevels		= new HashMap<Str, int>();

		public override Str particleTexture					{ get { return HermesStrings.str_particlestar; } }
		public override int maxWorkerIconsToShow			{ get { return HermesSettings.getMaxWorkerIconsInCarousel(); } }


		#region Offline

		/// <summary>
		/// Left empty on purpose of the override: no game-specific processing is applied to the
		/// data model.
		/// </summary>
		protected override void onProcessDataModel(DataModel model)
		{
		}

		/// <summary>
		/// The base boot manager gets its data model from here, so game variables use the Hermes
		/// model type.
		/// </summary>
		protected override DataModel createDataModel()
		{
			return new HermesGameDataModel();
		}

		#endregion


		#region GUI

		public override void toggleShowUI()
		{
			// Skips silently when the main UI window has not been built yet.
			if (myLevelMainUIWindow != null)
			{
				myLevelMainUIWindow.toggleShowUI();
			}
		}

		public override void showUI(bool isShow)
		{
			if (myLevelMainUIWindow != null)
			{
				// The load window forces the UI hidden whatever isShow asks for, e.g. showUI(true)
				// during a load window still passes false.
				myLevelMainUIWindow.showUI(!ProjectContext.isLoadWindow() && isShow);
			}
		}

		#endregion


		#region Start processing

		protected override void onStartBeginProcess()
		{
			// Feature factories map a feature name to a delegate that builds a fresh instance for
			// each request.
			FeatureFabric.registerFeatureFabric(
				SystemStrings.str_workCompleted,
				delegate { return new WorkCompletedFeature(); });

			FeatureFabric.registerFeatureFabric(Str.create("catchFeature"), delegate { return new CatchFeature(); });

			// Global hook run on every feature click; it returns the final clickable state, so it
			// can only keep or turn off a click. Features named boosterUpgradeProduction bypass
			// all of it and return the incoming state.
			FeatureBase.myClickConditionHook = delegate (IEntity entity, FeatureBase feature, bool allConditionsCheckState)
			{
				if (feature.getName() != HermesStrings.str_boosterUpgradeProduction)
				{
					if (allConditionsCheckState == false)
					{
						// A failed condition only triggers the path display when at least one main
						// base exists, since the path is searched from a worker base.
						List<GameEntity> bases = ProjectContext.gameSceneController.getEntitiesWithRole(HermesStrings.str_mainbase);
						if (bases != null && bases.Count > 0)
						{
							WorkerBaseFeature selectedEntityWorkerBaseFeature;
							// findPathTo fills selectedEntityWorkerBaseFeature through its out
							// parameter, and the same call passes that value to
							// showImpassablePath, so the argument is read after the search has set
							// it.
							WorkerBaseFeature.showImpassablePath(WorkerBaseFeature.findPathTo(entity, out selectedEntityWorkerBaseFeature, SystemStrings.str_worker, true, true, null), selectedEntityWorkerBaseFeature);
							ProjectContext.eventHandler.fireEvent(new CantDoActionsEvent(null));
						}
					}
					else
					if (feature.hasActions() == false)
					{
						// Conditions passed but the feature has nothing to do, so the same
						// cannot-do event is raised without a path display.
						ProjectContext.eventHandler.fireEvent(new CantDoActionsEvent(null));
					}

					// Even a click whose conditions passed is refused when the entity's click
					// actions are disabled.
					if (EntityUtils.isClickActionsDisabled(entity))
					{
						return false;
					}
				}

				return allConditionsCheckState;
			};

			// Each action name is bound to one shared instance, so later lookups by that name
			// reuse this object.
			ActionFabric.registerAction(Str.create("freeCaughtWorker"),		new FreeCaughtWorkerAction());
			ActionFabric.registerAction(Str.create("setSelectorByName"),		new SetSelectorByObjName());
			ActionFabric.registerAction(Str.create("fireResourceAddedEvent"),	new FireResourceAddedEvent());
			ActionFabric.registerAction(Str.create("createIconsCarousel"),		new CreateIconsCarouselAction());
			ActionFabric.registerAction(Str.create("createFaithInGodsEffect"),	new CreateFaithInGodsEffectAction());
			ActionFabric.registerAction(Str.create("createBaseOfWorker"),		new CreateBaseOfWorker());
			ActionFabric.registerAction(Str.create("insertBrain"),				new InsertBrain());
			ActionFabric.registerAction(Str.create("traderCounterAction"),		new TraderCounterAction());
			ActionFabric.registerAction(Str.create("orientBird"),				new BirdOrientationAction());
			ActionFabric.registerAction(Str.create("limitedRotateToTarget"),	new LimitedRotateToTargetAction());
			ActionFabric.registerAction(Str.create("runAround"),				new RunAroundAction());

			/// Actions
			ActionFabric.registerAction(Str.create("delayProgressbar"),		new DelayProgressbarAction(0));
			ActionFabric.registerAction(Str.create("harvestEffect"),			new HarvestEffectAction());
			ActionFabric.registerAction(Str.create("repeater"),				new RepeaterAction());
			ActionFabric.registerAction(Str.create("checkCraft"),				new CheckCraftAction());
			ActionFabric.registerAction(Str.create("addActorToBase"),			new AddActorToBase());
			ActionFabric.registerAction(Str.create("saveDotPositions"),		new SaveDotPositionsToBlackBoardAction());
			ActionFabric.registerAction(Str.create("changePart"),				new ChangePartAction());
			ActionFabric.registerAction(Str.create("circlesEffect"),			new CirclesEffectAction());
			ActionFabric.registerAction(Str.create("weatherlightning"),		new WeatherLightningAction());
			ActionFabric.registerAction(Str.create("openFailedMenu"),			new OpenFailedMenuAction());
			ActionFabric.registerAction(Str.create("sendWorker"),				new SendWorkerAction());
			ActionFabric.registerAction(Str.create("throwObject"),			new ThrowObject());
			ActionFabric.registerAction(Str.create("waitEvent"),				new WaitEventAction());
			ActionFabric.registerAction(Str.create("tryCancelWork"),			new TryCancelWorkAction());
			ActionFabric.registerAction(Str.create("checkNearest"),			new CheckNearestAction());
			ActionFabric.registerAction(Str.create("checkCollectingAllHidden"),		new CheckCollectingAllHidden());
			ActionFabric.registerAction(Str.create("workerRunAndWorkCoefficient"),	new WorkerRunAndWorkCoefficientAction());
			
			ActionFabric.registerAction(Str.create("launchArmageddon"),		new LaunchArmageddonAction());
			
			// With vSync on, Unity ignores targetFrameRate, so the configured frame rate is
			// applied only when the vSync count is 0; otherwise -1 leaves the platform default.
			QualitySettings.vSyncCount = ConfigurationContext.getVsyncCount();

			if (ConfigurationContext.getVsyncCount() == 0)
			{
				Application.targetFrameRate = ConfigurationContext.getFrameRate();
			}
			else
			{
				Application.targetFrameRate = -1;
			}

			// AI is set up after all actions are registered, and before level types are bound.
			HermesAI.initAI();

			// Level 101 gets its own level class; every other level uses the default type set in
			// onStartEndProcess.
			ProjectContext.levelManager.setLevelObjectType(Str.create("Data/Levels/level101"), typeof(OlympicVillageLevel));
		}

		public override Type getTutorialWindowClass()
		{
			return typeof(HermesTutorialWindow);
		}

		protected override Type getLevelType()
		{
			return typeof(HermesLevel);
		}

		#endregion


		#region End start processing

		/// <summary>
		/// Loading jobs are added in this order, so cursor textures and gameplay modes are in place
		/// before initGameLogic and initGUI, and started() is queued last.
		/// </summary>
		protected override void onStartEndProcess()
		{
			addLoadingJob(delegate { ProjectContext.achieveManager.readCursorTextures(ResourcePaths.getProgramRelativePath()); });
			addLoadingJob(delegate {
				// Modes are registered by index 0 to 2; updateShopBuildingStatus later walks modes
				// by these indices, and the flag pattern differs only for relax.
				ProjectContext.registerGameplayMode(0, HermesStrings.str_newbie, true, true);
				ProjectContext.registerGameplayMode(1, HermesStrings.str_expert, true, true);
				ProjectContext.registerGameplayMode(2, HermesStrings.str_relax, false, true);
			});

			addLoadingJob(delegate { initGameLogic(); });
			addLoadingJob(delegate { initGUI(); });
			addLoadingJob(delegate { started(); });

			ProjectContext.eventHandler.registerListener<UIWindowLoadedEvent>(
				delegate(UIWindowLoadedEvent evt)
				{
					// Every loaded window, not only menus, starts a 0.5 second unshading tween.
					ProjectContext.levelManager.createUnshadingTween(0.5f);

					if (evt.windowPath == str_DataWindows_mainMenuStandard ||
						evt.windowPath == str_DataWindows_mainMenuCollector)
					{
						onMainMenuLoaded(evt.windowObject);
						ProjectContext.levelManager.fadingOn();

						// In dev builds a non-negative autostart level fires PLAY_LEVEL_<n>, which
						// the ActionEvent listener in initGameLogic parses back into a level id;
						// e.g. 3 becomes "PLAY_LEVEL_3" and then playLevel("3").
						if (ConfigurationContext.isDevBuild() &&
							ConfigurationContext.getAutostartLevel() >= 0)
						{
							ProjectContext.eventHandler.fireEvent(new ActionEvent("PLAY_LEVEL_" + ConfigurationContext.getAutostartLevel().ToString(), null));
						}
					}
				});

			// Forwards every feature bind to onBindFeature so production timers get their
			// coefficient.
			ProjectContext.eventHandler.registerListener<BindFeatureEvent>(
				delegate(BindFeatureEvent evt)
				{
					onBindFeature(evt.myEntity, evt.myFeature);
				});

			// Default level class for every level not bound to a specific type, such as the level
			// 101 binding made earlier.
			ProjectContext.levelManager.setLevelObjectType(typeof(HermesLevel));
		}

		#endregion


		#region GUI

		public void initGUI()
		{
			// Forces quality level 0 and applies expensive changes right away, since the second
			// argument is true.
			QualitySettings.SetQualityLevel(0, true);
		}

		#endregion

		
		#region Game logic

		public void initGameLogic()
		{
			// Captured by the levelCompleted trigger handler and the win-window job it schedules:
			// the handler creates the fog screen, and the job destroys it before showing the win
			// popup.
			BaseObject fogScreen = null;

			// These static hooks replace any earlier ones; each runs the base bind or unbind
			// handler first and then the game-specific one.
			GameObjectDescriptorManager.bindHook = delegate (GameEntity entity)
			{
				bindHandler(entity);
				onBindEntity(entity);
			};

			GameObjectDescriptorManager.unbindHook = delegate (GameEntity entity)
			{
				unbindHandler(entity);
				onUnbindEntity(entity);
			};

			registerWindowFabrics();
			registerManuscriptFabrics();

			// Single router for navigation actions: named actions are matched in the switch and
			// return; anything else falls through to the PLAY_LEVEL_ prefix check.
			ProjectContext.eventHandler.registerListener<ActionEvent>(
				delegate(ActionEvent evt)
				{
					switch (evt.ACTION)
					{
						case "REPLAY_LEVEL":
							replayLevel();
							return;

						case "PLAY_NEXT_LEVEL":
							playNextLevel();
							return;

						case "GOTO_EXTRA_MAP_FROM_LOBBY":
						case "GOTO_EXTRA_MAP":
							// The map path is stored as the last map entered so RETURN_TO_MAP can
							// reopen the same map later.
							ProjectContext.userProfileManager.setString(SystemStrings.str_lastMapEntered.String, str_DataWindows_mapExtra.String);
							// The briefing is skipped when it was already played for this profile,
							// or in dev builds whose debug config turns comics off; in both cases
							// the map loads at once.
							if (ProjectContext.userProfileManager.getBool("EXTRA_MAP_COMICS_PLAYED", false) ||
								(ConfigurationContext.isDevBuild() && !DebugConfig.getBool("ShowComicsAndDialogs", true)))
							{
								ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
								return;
							}
							// The played flag is set only in the briefing's completion callback,
							// so a briefing left unfinished plays again next time.
							loadAndRunBriefing(Str.create("MapExtra"), delegate
							{
								ProjectContext.userProfileManager.setBool("EXTRA_MAP_COMICS_PLAYED", true);
								ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
							});
							return;

						case "GOTO_MAP_FROM_LOBBY":
						case "GOTO_MAP":
							ProjectContext.userProfileManager.setString(SystemStrings.str_lastMapEntered.String, str_DataWindows_map.String);
							if (ProjectContext.userProfileManager.getBool("MAP_COMICS_PLAYED", false) ||
								(ConfigurationContext.isDevBuild() && !DebugConfig.getBool("ShowComicsAndDialogs", true)))
							{
								ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_map, 0);
								return;
							}
							loadAndRunBriefing(Str.create("Map"), delegate
							{
								ProjectContext.userProfileManager.setBool("MAP_COMICS_PLAYED", true);
								ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_map, 0);
							});
							return;

						case "RETURN_TO_MAP":
							// Reads back the path stored by one of the GOTO map actions.
							ProjectContext.levelManager.loadLevelOrWindow(ProjectContext.userProfileManager.getStr(SystemStrings.str_lastMapEntered.String), 0);
							return;

						case "GOTO_DEBUG_MAP":
							ProjectContext.userProfileManager.setString(SystemStrings.str_lastMapEntered.String, str_DataWindows_debugMap.String);
							ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_debugMap, 0);
							return;

						case "GOTO_MENU":
							// The collector build reopens its own main menu layout; every other
							// build uses the standard one.
							if (ConfigurationContext.isCollectorsBuild())
							{
								ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_mainMenuCollector, 0);
								return;
							}
							ProjectContext.levelManager.loadLevelOrWindow(str_DataWindows_mainMenuStandard, 0);
							return;

						case "GOTO_ACHIEVES":
							ProjectContext.windowManager.openWindowWithFog<AchievesWindow>(
								str_DataWindows_achieves, WindowType.System, TweenUtils.tweenWindowWithScale);
							return;

						case "GOTO_COLLECTIBLE_WINDOW":
							ProjectContext.windowManager.openWindowWithFog<MapCollectiblesWindow>(
								str_DataWindows_collectibles, WindowType.System, TweenUtils.tweenWindowWithScale);
							return;

						case "GOTO_AUTHORS":
							openAuthorsWindow();
							return;

						case "EXTRA_WINDOW":
							ProjectContext.windowManager.openWindowWithFog<ExtraBoxWindow>(
								str_DataWindows_ExtraBox, WindowType.System, TweenUtils.tweenWindowWithScale);
							return;

						case "CHANGE_PLAYER":
							openChangePlayerWindow();
							return;
					}

					// IndexOf == 0 means the action starts with the prefix, and the rest is passed
					// on unchanged as the level id, e.g. "PLAY_LEVEL_12" gives "12".
					if (evt.ACTION.IndexOf("PLAY_LEVEL_") == 0)
					{
						playLevel(evt.ACTION.Substring("PLAY_LEVEL_".Length));
					}
				});

			// Built once here and parented to this manager, and kept inactive until showUI turns
			// it on.
			myLevelMainUIWindow = BaseObject.createObject<LevelMainUIWindow>(null, true);
			myLevelMainUIWindow.transform.parent = transform;

			// enabling/disabling
			myLevelMainUIWindow.setActive(false);

			if (myRocket == null)
			{
				myRocket = BaseObject.createObject<PrefabObject>(null, true);
				myRocket.setFromResource(Str.create("Prefabs/Rocket"));
				ProjectContext.addToContentRoot(myRocket);
				// Placed deep along z, behind the scene content, and kept inactive with its
				// particles stopped until startFireworks runs.
				myRocket.transform.localPosition = new Vector3(0, -5f, 510f);
				myRocket.setActive(false);
				myRocketParticleSystem = myRocket.getPrefabInstance().GetComponent<ParticleSystem>();
				myRocketParticleSystem.Stop();
			}

			myAchieveFoundTooltip = ProjectContext.windowManager.openWindow<AchieveFoundWindow>(
													str_DataWindows_AchieveFound, WindowType.SystemTopNoModal);
			// The tooltip opens as a non-modal top-level window, is hidden at once, and is parked
			// under the content root.
			myAchieveFoundTooltip.myPositionOffset = new Vector3(0.29f, HermesSettings.getAchieveTooltipYOffset(), -1f);
			myAchieveFoundTooltip.hideNow();
			ProjectContext.addToContentRoot(myAchieveFoundTooltip);

			// The popup is opened now and hidden, so later code only has to show it.
			myLevelMenuPopup = ProjectContext.windowManager.openWindow<LevelMenuPopup>(Str.create("Data/Windows/LevelMenuPopup"), WindowType.HUD);
			myLevelMenuPopup.hideNow();

			// Borders must exist before the visibility listener below can toggle them.
			createOuterBorders();

			// Init hooks
			ProjectContext.eventHandler.registerListener<LevelBordersVisibilityEvent>(
				delegate(LevelBordersVisibilityEvent evt)
				{
					// The event's own data is ignored; borders are shown exactly when no load
					// window is active.
					setOuterBordersVisible(!ProjectContext.isLoadWindow());
				});

			ProjectContext.eventHandler.registerListener<ShopUpdateEvent>(
				delegate(ShopUpdateEvent evt)
				{
					// A shop update counts down elapsed time on every pending upgrade, which can
					// finish them.
					updateShopBuildingStatus(true);
				});

			// init game
			myLevelWinPopup = ProjectContext.windowManager.openWindow<LevelWinPopup>(str_DataWindows_LevelWinPopup, WindowType.System);
			// Opened hidden ahead of time; the levelCompleted job later initializes and shows it.
			myLevelWinPopup.hideNow();
			ProjectContext.addToContentRoot(myLevelWinPopup);

			if (ConfigurationContext.isCollectorsBuild() && HermesSettings.isCollectorSkin())
			{
				myPauseWindow = ProjectContext.windowManager.openWindow<HermesPauseWindow>(
					str_DataWindows_PauseGameBoxCollector, WindowType.System);
			}
			else
			{
				myPauseWindow = ProjectContext.windowManager.openWindow<HermesPauseWindow>(
					str_DataWindows_PauseGameBoxStandard, WindowType.System);
			}
			// Both pause layouts are opened hidden; openPauseMenu shows whichever one was picked
			// here.
			myPauseWindow.hideNow();
			ProjectContext.addToContentRoot(myPauseWindow);

			ProjectContext.eventHandler.registerListener<TriggerCompletedEvent>(
				delegate (TriggerCompletedEvent action)
				{
					switch (action.TRIGGER_ACTION)
					{
						case "craft.open":
						{
							// The trigger parameter is the recipe name as a string; the recipe is
							// marked as opened by the user before the open event is fired.
							ProjectContext.gameSceneController.getCraftRecipeByName(Str.create((string)action.myParameter)).setIsOpenByUser(true);
							ProjectContext.eventHandler.fireEvent(new CraftRecipeOpenEvent((string)action.myParameter));
						}
						break;

						case "achieveCompleted":
						{
							// The parameter here is the achievement id as an int.
							AchieveManager.setAchieveCompleted((int)action.myParameter, true);
						}
						break;

						case "levelCompleted":
						{
							// A top-level fog screen covers the scene from completion until the
							// win-window job destroys it.
							fogScreen = ProjectContext.windowManager.createFogScreen(WindowType.SystemTop);
							fogScreen.name = "fog: levelCompleted";

							// Set completed.
							LevelObject levelObject = LevelObject.getLevelObject();
							// Guard checks the level object before it is used; the rest of this
							// handler needs it.
							Guard.NullLocalVariable(levelObject, "levelObject");
							levelObject.setCompleted(true);

							int gameTimeInSeconds = 0;
							int levelNum = levelObject.getLevelNum();
							// Time stays 0 unless the level number is non-negative and the
							// stopwatch is valid, so star rating then works with zero seconds.
							if (levelNum >= 0 && ProjectContext.isStopwatchValid())
							{
								gameTimeInSeconds = (int)ProjectContext.getStopwatchValue();
							}

							ProjectContext.eventHandler.fireEvent(new ActionEvent("levelCompleted", null));

							// Fireworks start 7000 ms before the win window; e.g. a 10000 ms delay
							// starts them at 3000 ms. A 5000 ms delay clamps them to 0, so they
							// start at once and the win window opens at 5000 ms.
							int levelCompletedDelay = calculateLevelCompletedTimeOut();
							int runFireworkCompletedDelay = levelCompletedDelay - 7000;
							if (runFireworkCompletedDelay < 0)
							{
								runFireworkCompletedDelay = 0;
							}
							if (levelCompletedDelay < 0)
							{
								levelCompletedDelay = 0;
							}

							// Runs on the UI job processor so it can be cancelled together with
							// the win-window job in the destroy handler below.
							WaitableJob runFirework = ProjectContext.jobUIProcessor.addJob(
								runFireworkCompletedDelay,
								delegate
								{
									startFireworks(true);
									playFireworksSound(0);
									// Two sound sequences 3000 ms apart, so cues play at 0, 1500,
									// 2250, 2500, 3000, 4500, 5250 and 5500 ms after the fireworks
									// start.
									playFireworksSound(3000);
								},
								"runFirework");

							// The last time and last stars are stored as game variables, which the
							// win popup can read.
							ProjectContext.gameData.setVariableValue(SystemStrings.str_lastLevelTime, gameTimeInSeconds);

							int levelStars = HermesLogicHelper.getLevelStarsAmount(gameTimeInSeconds, levelObject);
							string gameplayMode = ProjectContext.getGameplayMode().String;

							// A profile key per mode and level, e.g. "<mode>_STARS_LEVEL_5"; only
							// a better result overwrites it.
							int savedStars = ProjectContext.userProfileManager.getInt(gameplayMode + "_STARS_LEVEL_" + levelNum.ToString());
							if (levelStars > savedStars)
							{
								ProjectContext.userProfileManager.setInt(gameplayMode + "_STARS_LEVEL_" + levelNum.ToString(), levelStars);
							}

							ProjectContext.gameData.setVariableValue(SystemStrings.str_lastLevelStars, levelStars);
							
							LogicHelper.writeLevelInfoToProfile(gameplayMode, levelNum, gameTimeInSeconds);

							// Rewards run 1000 ms later; levelStars and savedStars are the values
							// read above, so the comparison uses the old best even though the
							// profile was already updated.
							ProjectContext.jobProcessor.addJob(1000, delegate
							{
								// Instant money.
								if (levelStars > savedStars)
								{
									// Shop points grow by the star improvement only, e.g. 3 stars
									// over a saved 1 adds 2 points.
									int shopPoint = ProjectContext.userProfileManager.getInt(gameplayMode + "_SHOP_POINTS");
									shopPoint += levelStars - savedStars;
									ProjectContext.userProfileManager.setInt(gameplayMode + "_SHOP_POINTS", shopPoint);

									ProjectContext.gameData.setVariableValue(HermesStrings.str_lastShopPoints, levelStars - savedStars);
								}

								// tatanos+
								int faith = TypeConvert.asInt(ProjectContext.gameData.getVariable(HermesStrings.str_faithingods).getValue());
								// Faith is stored per level, so only the gain over the best faith
								// recorded for this level counts, plus the star bonus.
								int savedFaith = ProjectContext.userProfileManager.getInt(gameplayMode + "_FAITH_IN_GODS_" + levelNum.ToString());
								int delta = faith - savedFaith;
								// Example: faith 50, saved 40, 2 stars over a saved 0 gives 10 +
								// 60 = 70.
								delta += getAdditionalFaithInGods(levelStars, savedStars);

								if (delta > 0)
								{
									// When the delta is positive, the level record keeps the raw
									// faith (50 in that example), while the mode's total faith
									// grows by the full delta (70).
									myLevelMainUIWindow.myLevelFaithInGodsPanel.setFaithInGodsValue(delta.ToString());

									ProjectContext.gameData.setVariableValue(HermesStrings.str_deltafaithingods, delta);

									ProjectContext.userProfileManager.setInt(gameplayMode + "_FAITH_IN_GODS_" + levelNum.ToString(), faith);

									HermesLogicHelper.setFaithInGodsAmount(
										HermesLogicHelper.getFaithInGodsAmount(gameplayMode) + delta,
										gameplayMode);
								}

								// Easter eggs.
								int eggsCount = getCollectedEggsCount();
								// Eggs are counted per level and added to a mode total only by the
								// increase, so replaying a level never counts the same eggs twice.
								int levelEggsCount = ProjectContext.userProfileManager.getInt(gameplayMode + "_EGGS_COUNT_ON_LVL_" + levelNum.ToString());
								int eggsDelta = eggsCount - levelEggsCount;

								if (eggsDelta > 0)
								{
									ProjectContext.userProfileManager.setInt(gameplayMode + "_EGGS_COUNT_ON_LVL_" + levelNum.ToString(), eggsCount);

									int totalEggs = ProjectContext.userProfileManager.getInt(gameplayMode + "_TOTAL_EGGS_COUNT_");
									ProjectContext.userProfileManager.setInt(gameplayMode + "_TOTAL_EGGS_COUNT_", totalEggs + eggsDelta);
								}

								// Records each collectible whose game variable is positive as
								// found in the profile.
								checkForCollectibles(gameplayMode);
							}, "levelCompleted");

							// The UI is shown again for the fireworks period while the win window
							// is pending.
							showUI(true);

							// run win window
							WaitableJob jobLevelCompleted = ProjectContext.jobUIProcessor.addJob(
								levelCompletedDelay,
								delegate
								{
									// Timer, fog and fireworks are stopped before the afterword,
									// so the popup opens on a clean scene.
									GameTimer.stopStopwatch(true);

									if (fogScreen != null)
									{
										fogScreen.destroy();
									}

									stopAndHideFireworks();

									// The win popup, music and win sound start only once the
									// afterword for this level's window has finished.
									processAfterword(levelObject.getWindowName(), delegate
									{
										AchieveManager.stopListen();

										myLevelWinPopup.initialize();
										myLevelWinPopup.show();

										ProjectContext.soundPlayer.setSoundPauseEnabled(false);
										ProjectContext.soundPlayer.playMusicThroughPlaylist();
										ProjectContext.soundPlayer.playSound("win_window", false, 8, false);
									});
								}, "LevelCompletedJob");

							levelObject.addDestroyHandler(
								delegate
								{	// must cancel all coroutines, so place it here.
									// Both waitable jobs come from jobUIProcessor, which is why
									// they can be cancelled here by handle.
									ProjectContext.jobUIProcessor.cancelWaitableJob(jobLevelCompleted);
									ProjectContext.jobUIProcessor.cancelWaitableJob(runFirework);
								},
								null);
						}
						break;
					}
				});

			ProjectContext.eventHandler.registerListener<ni.game.gameresources.events.ResourceSetEvent>(
				delegate(ni.game.gameresources.events.ResourceSetEvent evt)
				{
					// Resources with no matching game variable are ignored rather than created.
					ni.utils.calc.CalcVarBase var = ProjectContext.gameData.tryGetVariable(evt.RESOURCE_NAME);
					if (var != null) {
						var.setValue(evt.AMOUNT);
					}
				});

			// Runs for each entity with the character role; both features are looked up by class
			// GUID, with a fallback lookup through the entity manager when that yields null.
			ProjectContext.gameSceneController.registerRoleTypeHandler(SystemStrings.str_character,
				delegate (GameEntity character, Str role)
				{
					CalcModifiersHolder modifiers = character.getFeature<CalcModifiersHolder>(CalcModifiersHolder.classGUID);
					if (modifiers == null)
					{
						modifiers = character.getFeature<CalcModifiersHolder>(ProjectContext.entityManager.getEntityByGUID<CalcModifiersHolder>());
					}
					ActorMotionFeature actorMotionFeature = character.getFeature<ActorMotionFeature>(ActorMotionFeature.classGUID);
					if (actorMotionFeature == null)
					{
						actorMotionFeature = character.getFeature<ActorMotionFeature>(ProjectContext.entityManager.getEntityByGUID<ActorMotionFeature>());
					}

					if (role == SystemStrings.str_worker)
					{
						// Worker run speed is the product of four factors read on every call, so
						// later changes to the level or tanatos coefficients take effect without
						// rebinding. E.g. 2.0 * 1.0 * 1.5 * 0.5 = 1.5.
						actorMotionFeature.runSpeedCalculator = delegate { return HermesSettings.getWorkerSpeed()
																			* ni.game.based.EELevelObject.myWorkerRunSpeedCoeff
																			* GameplayCoefficientsManager.getCharacterSpeedCoefficient(SystemStrings.str_worker)
																			* HermesLevel.myWorkerRunSpeedTanatosCoeff; };
						// Work time for workers uses the same factor sources as run speed, without
						// a base speed.
						modifiers.workTimeModifier = delegate {
																return ni.game.based.EELevelObject.myWorkerJobSpeedCoeff
																		* GameplayCoefficientsManager.getCharacterWorkTimeCoefficient(SystemStrings.str_worker)
                                                                        * HermesLevel.myWorkerJobSpeedTanatosCoeff;
														  };
					}
					else
					if (role == HermesStrings.str_zeus)
					{
						// Zeus, Nioba and every other character differ only in their base speed
						// setting; all use the character-wide level coefficients and the gameplay
						// coefficient for their own role.
						actorMotionFeature.runSpeedCalculator = delegate
						{
							return HermesSettings.getZeusSpeed()
								   * ni.game.based.EELevelObject.myCharacterRunSpeedCoeff
								   * GameplayCoefficientsManager.getCharacterSpeedCoefficient(role);
						};
						modifiers.workTimeModifier = delegate
						{
							return ni.game.based.EELevelObject.myCharacterJobSpeedCoeff
									* GameplayCoefficientsManager.getCharacterWorkTimeCoefficient(role);
						};
					}
					else
					if (role == HermesStrings.str_nioba)
					{
						actorMotionFeature.runSpeedCalculator = delegate
						{
							return HermesSettings.getNiobaSpeed()
								   * ni.game.based.EELevelObject.myCharacterRunSpeedCoeff
								   * GameplayCoefficientsManager.getCharacterSpeedCoefficient(role);
						};
						modifiers.workTimeModifier = delegate
						{
							return ni.game.based.EELevelObject.myCharacterJobSpeedCoeff
									* GameplayCoefficientsManager.getCharacterWorkTimeCoefficient(role);
						};
					}
					else
					{
						actorMotionFeature.runSpeedCalculator = delegate
						{
							return HermesSettings.getMovingCharSpeed()
								   * ni.game.based.EELevelObject.myCharacterRunSpeedCoeff
								   * GameplayCoefficientsManager.getCharacterSpeedCoefficient(role);
						};
						modifiers.workTimeModifier = delegate
						{
							return ni.game.based.EELevelObject.myCharacterJobSpeedCoeff
									* GameplayCoefficientsManager.getCharacterWorkTimeCoefficient(role);
						};
					}
				});
		
			// Entities with the people role get only the base moving speed and the level
			// coefficients, with no gameplay-mode coefficient.
			ProjectContext.gameSceneController.registerRoleTypeHandler(Str.create("people"),
				delegate(GameEntity character, Str role)
				{
					CalcModifiersHolder modifiers = character.getFeature<CalcModifiersHolder>(CalcModifiersHolder.classGUID);
					if (modifiers == null)
					{
						modifiers = character.getFeature<CalcModifiersHolder>(ProjectContext.entityManager.getEntityByGUID<CalcModifiersHolder>());
					}
					ActorMotionFeature actorMotionFeature = character.getFeature<ActorMotionFeature>(ActorMotionFeature.classGUID);
					if (actorMotionFeature == null)
					{
						actorMotionFeature = character.getFeature<ActorMotionFeature>(ProjectContext.entityManager.getEntityByGUID<ActorMotionFeature>());
					}
			
					actorMotionFeature.runSpeedCalculator = delegate { return HermesSettings.getMovingCharSpeed() * ni.game.based.EELevelObject.myCharacterRunSpeedCoeff; };
					modifiers.workTimeModifier = delegate { return ni.game.based.EELevelObject.myCharacterJobSpeedCoeff; };
				});
		}
		
		/// <summary>
		/// Called from the delayed levelCompleted job with the current mode name; it checks each
		/// name in collectibleNames once.
		/// </summary>
		void checkForCollectibles( string gameplayMode )
		{
			for (int i = 0; i < collectibleNames.Count; i++)
			{
				checkForCollectibleSingle(gameplayMode, collectibleNames[i].String );
			}
		}

		void checkForCollectibleSingle(string gameplayMode, string collectibleName)
		{
			// This collectible TRUE?
			if (ProjectContext.gameData.getVariable(Str.create(collectibleName)).getValue() > 0)
			{
				// The found flag is only ever set to 1, never cleared, so a collectible stays
				// found once collected in any level of that mode.
				ProjectContext.userProfileManager.setInt(gameplayMode + "_found_" + collectibleName, 1);
			}
		}

		/// <summary>
		/// The hidden-object count minus the easter-egg entities that still carry the role; the
		/// levelCompleted job compares it with the count saved for the level.
		/// </summary>
		public static int getCollectedEggsCount()
		{
			List<GameEntity> easterEggs = EntityRegistry.getEntitiesThatHaveRole(easterEggLabel);

			return ProjectContext.gameData.getVariableValueAsInt(HermesStrings.str_hiddenObjectVar) - easterEggs.Count;
		}

		int calculateLevelCompletedTimeOut()
		{
			int levelCompletedDelay = ProjectContext.gameData.getVariableValueAsInt(SystemStrings.str_levelCompletedDelay);

			// minus real game time
			float startTime = Time.realtimeSinceStartup;
			
			// startTime is read just before this line, so realDelayTime is taken from the
			// stopwatch difference and the delay stays in whole seconds.
			int realDelayTime = (int) ((Time.realtimeSinceStartup - startTime));
			
			// Seconds are turned into milliseconds for the job processors, e.g. a delay variable
			// of 10 gives 10000.
			levelCompletedDelay = (levelCompletedDelay - realDelayTime) * 1000;
			return levelCompletedDelay;
		}

		public override bool openPauseMenu()
		{
			if (isCanOpenPauseMenu())
			{
				// The tutorial scripts' previous state is kept in the OptionsWindow static, and
				// the scripts are turned off only if they were on.
				OptionsWindow.lastTutorialScriptsState = ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial);
				if (OptionsWindow.lastTutorialScriptsState)
				{
					ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
				}
				myPauseWindow.showNow();
				return true;
			}
			
			return false;
		}

		bool isCanOpenPauseMenu()
		{
			// Pause is refused while a pause window is open or showing, or while a tutorial, the
			// level start window, comics, a dialog or the achievement tooltip is active; a missing
			// start window or tooltip counts as inactive.
			return	myPauseWindow != null && !myPauseWindow.isActive() && !myPauseWindow.isShowingNow &&
					!TutorialManager.isTutorialActive() && (HermesLevel.myLevelStartWindow == null || !HermesLevel.myLevelStartWindow.isActive()) &&
					!Comics.isActive && !Dialog.isActive && (myAchieveFoundTooltip == null || !myAchieveFoundTooltip.isActive());
		}

		/// <summary>
		/// Bonus faith for raising a level's star rating; e.g. current 3 over saved 1 gives 70. An
		/// equal or lower result, or any pair not listed, gives 0.
		/// </summary>
		int getAdditionalFaithInGods(int currentStars, int savedStars)
		{
			if (currentStars == 1)
			{
				if (savedStars == 0)
				{
					return 30;
				}
			}
			else
			if (currentStars == 2)
			{
				if (savedStars == 0)
				{
					return 60;
				}
				else
				if (savedStars == 1)
				{
					return 30;
				}
			}
			else
			if (currentStars == 3)
			{
				if (savedStars == 0)
				{
					return 100;
				}
				else
				if (savedStars == 1)
				{
					return 70;
				}
				else
				if (savedStars == 2)
				{
					return 40;
				}
			}

			return 0;
		}

		public static void startFireworks(bool loop = false)
		{
			// MainModule is a struct wrapper in Unity, but setting loop on it still changes the
			// particle system; the levelCompleted flow passes true.
			ParticleSystem.MainModule psMain = myRocketParticleSystem.main;
			psMain.loop = loop;
			myRocketParticleSystem.Play();
			myRocket.setActive(true);
		}

		public static void stopAndHideFireworks()
		{
			// Stops emission and hides the rocket; startFireworks shows it again.
			myRocketParticleSystem.Stop();
			myRocket.setActive(false);
		}

		//-------------------------------------------------------------------

		public void playFireworksSound(int delay)
		{
			// All four cues go on jobProcessor, so they are not part of the win-flow jobs that the
			// level destroy handler cancels.
			ProjectContext.jobProcessor.addJob(delay, 
				delegate {
					ProjectContext.soundPlayer.playSound("Fireworks1", false, 8, false);
				},
				"FireLaunch");

			ProjectContext.jobProcessor.addJob(delay + 1500,
				delegate {
					ProjectContext.soundPlayer.playSound("Fireworks2", false, 8, false);
				},
				"FireBoom1");

			ProjectContext.jobProcessor.addJob(delay + 2250,
				delegate {
					ProjectContext.soundPlayer.playSound("Fireworks3", false, 8, false);
				},
				"FireBoom2");

			ProjectContext.jobProcessor.addJob(delay + 2500,
				delegate {
					ProjectContext.soundPlayer.playSound("Fireworks3", false, 8, false);
				},
				"FireAfter");
		}
		#endregion


		#region outer borders

		void createOuterBorders()
		{
			// The holder is assigned to the static field, so setOuterBordersVisible controls both
			// planes at once.
			myScreenBordersHolder = BaseObject.createObject<BaseObject>(null, true);
			myScreenBordersHolder.name = "ScreenBordersHolder";
			ProjectContext.addToContentRoot(myScreenBordersHolder);

			BaseObject screenBorderObjectTop = BaseObject.createObject<BaseObject>(null, true);
			screenBorderObjectTop.name = "screenBorderObjectTop";
			// Each plane is 25.6 wide (4 * 6.4) and 7.4 tall, placed 12.8 above or below the
			// holder's centre.
			MeshUtils.createPlaneMesh(screenBorderObjectTop, 4 * 6.4f, 7.4f);
			screenBorderObjectTop.initializeRendererHolder();
			myScreenBordersHolder.addChild(screenBorderObjectTop, new Vector3(0, 12.8f, 0), false);

			// Both planes get the same HSBA material values, so top and bottom render alike.
			screenBorderObjectTop.rendererHolder.allocMaterial("top", MaterialUtils.shaderHSBA);
			screenBorderObjectTop.rendererHolder.setHSBA(new Vector4(0f, 0f, -100f, 1f));
			screenBorderObjectTop.rendererHolder.updateShader();

			BaseObject screenBorderObjectBottom = BaseObject.createObject<BaseObject>(null, true);

			screenBorderObjectBottom.name = "screenBorderObjectBottom";
			MeshUtils.createPlaneMesh(screenBorderObjectBottom, 4 * 6.4f, 7.4f);
			myScreenBordersHolder.addChild(screenBorderObjectBottom, new Vector3(0, -12.8f, 0), false);

			// Here the renderer holder is set up after addChild, unlike the top plane; either way
			// it is set up before the material is allocated.
			screenBorderObjectBottom.initializeRendererHolder();
			
			screenBorderObjectBottom.rendererHolder.allocMaterial("bottom", MaterialUtils.shaderHSBA);
			screenBorderObjectBottom.rendererHolder.setHSBA(new Vector4(0f, 0f, -100f, 1f));
			screenBorderObjectBottom.rendererHolder.updateShader();
		}

		public void setOuterBordersVisible(bool isVisible)
		{
			// Skips quietly when the borders have not been created yet.
			if (myScreenBordersHolder != null)
			{
				myScreenBordersHolder.setActive(isVisible);
			}
		}
		#endregion


		public static AuthorsWindow openAuthorsWindow()
		{
			// Shared by the GOTO_AUTHORS action and any external caller; returns the window so
			// callers can configure it.
			return ProjectContext.windowManager.openWindowWithFog<AuthorsWindow>(
				str_DataWindows_authors, WindowType.System, TweenUtils.tweenWindowWithScale);
		}

		public static void openChangePlayerWindow()
		{
			// Opened with fog but with no tween, unlike the authors window.
			ProjectContext.windowManager.openWindowWithFog<ChangePlayerWindow>(
				str_DataWindows_changePlayerWindow, WindowType.System);
		}

		public override void addGlobalResource()
		{
			Str gameplayMode = ProjectContext.getGameplayMode();
			int faithInGodGlobalAmount = HermesLogicHelper.getFaithInGodsAmount(null);

			// Adds 20000 to the global faith under the current mode's key and saves the profile at
			// once.
			ProjectContext.userProfileManager.setInt(gameplayMode + "_GLOBAL_FAITH_IN_GODS", faithInGodGlobalAmount + 20000);
			ProjectContext.userProfileManager.save(false);
		}


		#region registering Fabrics
		void registerWindowFabrics()
		{
			// The two main menus and the two maps each get their own factory instance; the debug
			// map and god message box get fresh ones inline.
			WindowFabric standardMainMenu = new MainMenuWindowFabric();
			WindowFabric collectorsMainMenu = new MainMenuWindowFabric();
			WindowFabric mapMain = new HermesMapWindowFabric();
			WindowFabric mapExtra = new HermesMapWindowFabric();

			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_mainMenuStandard, standardMainMenu);
			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_mainMenuCollector, collectorsMainMenu);
			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_map, mapMain);
			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_mapExtra, mapExtra);
			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_debugMap, new HermesMapWindowFabric());
			ProjectContext.windowManager.registerWindowFabric(str_DataWindows_MessageGodBox, new MessageGodBoxWindowFabric());
		}
		
		void registerManuscriptFabrics()
		{
			// Adds the face tutorial box factory so manuscripts can create it.
			Manuscript.addFactoryClass(new OpenFaceTutorialBox());
		}

		public override void onSetupEnumerations()
		{
		}
		#endregion

		public override void Update()
		{
			base.Update();

			// Every frame outside load windows, the main camera is adjusted between 21:9 and 4:3
			// framing.
			if (ConfigurationContext.is21x9Aspect() && !ProjectContext.isLoadWindow())
			{
				CameraUtils.adjustBetween_21x9_And_4x3(ProjectContext.getMainCamera(), (5.4f));
			}
		}

		protected override void onChangePlayerHandler(ChangeProfileEvent evt)
		{
			// Runs before the base handler and only stamps the update time on each pending
			// upgrade, so the time from now until the next ShopUpdateEvent is what gets counted.
			updateShopBuildingStatus(false);

			base.onChangePlayerHandler(evt);

			try
			{
				// A failure to load the achievement config is registered instead of thrown, so the
				// reset and the shop rebuild still run.
				AchieveManager.loadConfig("achieve");
			}
			catch (Exception e)
			{
				ProjectContext.exceptionHandler.registerException(e, "");
			}

			AchieveManager.reset("achieve");

			// Rebuilds the level cache from the profile that is active after the base handler
			// runs.
			initializeShop();
		}

		/// On MainMenu load, need to read additional profiles data and skins configs.
		void onMainMenuLoaded(UIWindowBaseObject windowObject)
		{
			// Only when no profile is loaded is a load or a default one tried; a failure switches
			// to the fallback profile setup and shows an info window.
			if (!ProjectContext.userProfileManager.isProfileLoaded())
			{
				//Loading or creating default profile fail
				try
				{
					ProjectContext.userProfileManager.loadOrCreateDefaultUserProfileIfNotExists();
				}
				catch (Exception)
				{
					ProjectContext.userProfileManager.initForAndroid();
					InfoWindow infoWindow = ProjectContext.windowManager.openWindowWithFog<InfoWindow>(str_DataWindows_infoWindow, WindowType.System);
					infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
					infoWindow.setClosedDelegate(
						()=>
						{
							/// start set or create player
							ProjectContext.jobProcessor.addJob(0,
								delegate
								{
									// The player change is deferred until the info window closes,
									// and the early return also skips the camera filter load on
									// this path.
									BaseBootManager.tryToChangePlayer(ProjectContext.userProfileManager.getLastPlayerName(), onPlayerChangedFirstTime);
									((MainMenuWindow)windowObject).setUserName(ProjectContext.userProfileManager.getPlayerName());
								}
								, "SetOrCreatePlayerJob");
						}
					);
					return;
				}
			}
			// Normal path: switch to the last player, show the name in the menu, then load the
			// camera filter if needed.
			BaseBootManager.tryToChangePlayer(ProjectContext.userProfileManager.getLastPlayerName(), onPlayerChangedFirstTime);
			((MainMenuWindow)windowObject).setUserName(ProjectContext.userProfileManager.getPlayerName());

			BaseBootManager.loadCameraFilterIfNecessary();
		}

		void onPlayerChangedFirstTime()
		{
		}

		protected override void onLevelLoadedHandler(LevelLoadedEvent anEvent)
		{
			base.onLevelLoadedHandler(anEvent);

			if (!ProjectContext.isLoadWindow())
			{
				// Level loads fade in with the same 0.5 second unshading tween, except while a
				// load window is up.
				ProjectContext.levelManager.createUnshadingTween(0.5f);
			}
		}

		protected override void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
		{
			base.onLevelUnLoadedHandler(anEvent);

			// The main UI is hidden whenever a level unloads; the levelCompleted flow turns it
			// back on with showUI(true).
			showUI(false);
		}


		/// @Override
		public override int getIntSourceConstant(string key)
		{
			// Source constants are read from HermesSettings by key; the other three typed getters
			// below do the same.
			return HermesSettings.getIntSourceConstant(key);
		}

		public override float getFloatSourceConstant(string key)
		{
			return HermesSettings.getFloatSourceConstant(key);
		}

		public override bool getBoolSourceConstant(string key)
		{
			return HermesSettings.getBoolSourceConstant(key);
		}

		public override Str getStrSourceConstant(string key)
		{
			return HermesSettings.getStrSourceConstant(key);
		}

		/// @Override
		public override BaseDialogWindow createDialogWindow()
		{
			// Dialogs open as fading popups using the dialog screen path.
			return ProjectContext.windowManager.openWindow<HermesDialogWindow>(str_DataWindows_DialogScreen, WindowType.Popup, TweenUtils.tweenWindowWithFade, false);
		}

		/// @Override
		protected override void onSetGameplayModeHandler(GameplayModeEvent evt)
		{
			// Switching mode rebuilds the level cache, since it holds levels for one mode only.
			base.onSetGameplayModeHandler(evt);
			initializeShop();
		}

		void onBindFeature(IEntity entity, FeatureBase feature)
		{
			GameEntity gameEntity = (GameEntity) entity;
			Str featureName = feature.getName();

			// apply production time coefficient on production
			if (featureName == SystemStrings.str_autoproduction ||
				featureName == SystemStrings.str_itemProduction)
			{
				// Applies only to autoproduction and itemProduction features, and scales from the
				// timer's base time, e.g. base 20 with coefficient 0.5 gives 10. A coefficient of
				// 0 or less leaves the timer untouched.
				float productionCoefficient =
					GameplayCoefficientsManager.getProductionTimeCoefficient(EntityUtils.getRole(gameEntity));

				if (productionCoefficient > 0)
				{
					TimerTween timer = EntityUtils.getTimerTween(gameEntity, feature);
					if (timer != null)
					{
						float baseTime = timer.getBaseTime();
						timer.setTime(baseTime * productionCoefficient);
					}
				}
			}
		}

		void onBindEntity(GameEntity entity)
		{
			// apply cost multiplier on producible entities
			Str role = EntityUtils.getRole(entity);
			// The role is read once at bind time, while the cost coefficient is looked up again on
			// every cost request.
			ActorWorkFeature workerFeature = EntityUtils.getActorWorkFeature(entity);
			if (workerFeature != null)
			{
				workerFeature.myCostFilterDelegate =
					delegate (List<CalcVarBase> baseCost)
					{
						return getCorrectedCostList(baseCost, GameplayCoefficientsManager.getCostCoefficient(role));
					};
			}
		}

		void onUnbindEntity(GameEntity entity)
		{
		}

		List<CalcVarBase> getCorrectedCostList(List<CalcVarBase> baseCost, float multiplier)
		{
			// A multiplier of exactly 1 returns the caller's own list; any other value builds a
			// new list of CalcVarInt entries.
			if (multiplier == 1)
			{
				return baseCost;
			}

			List<CalcVarBase> correctedCost = new List<CalcVarBase>();

			for (int i = 0; i < baseCost.Count; i++)
			{
				// Each value is scaled and converted back to int with TypeConvert.asInt, e.g. 15 *
				// 1.5 = 22.5 before conversion; names keep their order.
				correctedCost.Add(
					new CalcVarInt(baseCost[i].getName(), TypeConvert.asInt( baseCost[i].getValue() * multiplier)));
			}

			return correctedCost;
		}
		#region Shop

		void initializeShop()
		{
			// With no profile loaded the cache keeps its old entries; otherwise each building gets
			// "<mode><building>_LEVEL", which is 0 when the key is absent, going by the fallbacks
			// used elsewhere in this class.
			if (ProjectContext.userProfileManager.isProfileLoaded())
			{
				for (int i = 0; i < myShopBuildingNames.Count; i++)
				{
					int nextLevel = ProjectContext.userProfileManager.getInt(ProjectContext.getGameplayMode().String + myShopBuildingNames[i].String + "_LEVEL");
					myShopBuildingsLevels.put(myShopBuildingNames[i], nextLevel);
				}
			}
		}

		public static int getShopBuildingLevel(Str buildingName)
		{
			// Unknown buildings report level 0.
			if (myShopBuildingsLevels.isContain(buildingName))
			{
				return myShopBuildingsLevels.get(buildingName);
			}
			return 0;
		}
	
		public static Str getShopBuildingNextDealName(Str buildingName)
		{
			if (myShopBuildingsLevels.isContain(buildingName))
			{
				// The next deal is the building name plus the cached level + 1, e.g. level 2 gives
				// "questbuilding1_3"; without a cache entry it is "_1".
				return Str.create(buildingName.String + "_" + (myShopBuildingsLevels.get(buildingName) + 1));
			}

			return Str.create(buildingName.String + "_1");
		}

		void updateShopBuildingStatus(bool changeRemaining = true)
		{
			// Walks every registered gameplay mode, not only the current one, so upgrades keep
			// counting down in modes that are not active.
			for (int i = 0; i < ProjectContext.getGameplayModesCount(); i++)
			{
				Str gameMode = ProjectContext.getGameplayModeName(i);
				for (int j = 0; j < myShopBuildingNames.Count; j++)
				{
					Str building = myShopBuildingNames[j];

					// A missing key reads as -1, so buildings with no pending upgrade are
					// skipped.
					float remaining = ProjectContext.userProfileManager.getFloat(gameMode.String + building.String + "_REMAINING_TIME", -1);

					// Elapsed time since the last stamp is subtracted; e.g. remaining 100, stamped
					// at 500, now 560, gives 40 left, and both keys are rewritten. A missing stamp
					// reads as -1, so the whole current time counts as elapsed.
					if (remaining >= 0)
					{
						if (changeRemaining)
						{
							float lastUpdateTime = ProjectContext.userProfileManager.getFloat(gameMode.String + building.String + "_UPDATE_TIME", -1);
							float diff = GameTimer.getCurrentTime(false) - lastUpdateTime;
							float newRemaining = remaining - diff;		
							
							if (newRemaining < 0)
							{
								// Finishes once the count goes below zero; a result of exactly 0
								// is stored and finishes on the next update.
								finishShopBuildingUpgrade(gameMode, building);
							}
							else
							{
								ProjectContext.userProfileManager.setFloat(gameMode.String + building.String + "_UPDATE_TIME", GameTimer.getCurrentTime(false));
								ProjectContext.userProfileManager.setFloat(gameMode.String + building.String + "_REMAINING_TIME", newRemaining);
							}
						}
						else
						{
							// With changeRemaining false, only the stamp moves forward, so the
							// time since the last stamp is not counted.
							ProjectContext.userProfileManager.setFloat(gameMode.String + building.String + "_UPDATE_TIME", GameTimer.getCurrentTime(false));
						}
					}
				}
			}
		}
		
		public static void finishShopBuildingUpgrade(Str gameMode, Str buildingName)
		{
			string remainingTimeKey = gameMode.String + buildingName.String + "_REMAINING_TIME";

			// Acts only while an upgrade is pending, so a second call for the same building and
			// mode does nothing.
			if (ProjectContext.userProfileManager.isContain(remainingTimeKey))
			{
				ProjectContext.userProfileManager.delete(gameMode.String + buildingName.String + "_UPDATE_TIME");
				ProjectContext.userProfileManager.delete(remainingTimeKey);
				
				// The deal and level are the finished mode's own; the level cache holds the
				// current mode's only.
				int level = ProjectContext.userProfileManager.getInt(gameMode.String + buildingName.String + "_LEVEL") + 1;
				// The shop item for the new level, named "<building>_<level>", has its modifiers
				// applied before the level is saved.
				ShopManager.getShopItem(Str.create(buildingName.String + "_" + level)).applyModifiers();

				//++level for this building
				if (gameMode == ProjectContext.getGameplayMode())
					myShopBuildingsLevels.set(buildingName, level);
				// The new level is saved to the profile for the finished mode, which
				// initializeShop reads back when it rebuilds the cache.
				ProjectContext.userProfileManager.setInt(gameMode.String + buildingName.String + "_LEVEL", level);
			}
		}
		#endregion

		public override LevelInfoPopup createLevelInfoPopup()
		{
			// The popup is created and returned without further setup.
			HermesLevelInfoPopup popup = BaseObject.createObject<HermesLevelInfoPopup>(null, true);

			return popup;
		}

		public override void addGameplayResources()
		{
			base.addGameplayResources();

			// Kill power gets 100 more after the base gameplay resources are added.
			ProjectContext.gameData.getVariable(HermesStrings.str_killPower).inc(100);
		}
	}
}
