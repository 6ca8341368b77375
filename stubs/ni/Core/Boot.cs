// Stand-in for the framework: the boot manager, its frame, the project context and gameplay modes.
namespace ni.game.logic
{
	public static partial class ProjectContext
	{
		public static EventHandler eventHandler = new EventHandler();
		public static JobProcessor jobProcessor = new JobProcessor(), jobUIProcessor = new JobProcessor();
		public static GameData gameData = new GameData(), globalData = new GameData();
		public static UserProfileManager userProfileManager = new UserProfileManager();
		public static LocaleTable localeTable = new LocaleTable();
		public static readonly SoundPlayer soundPlayer = new SoundPlayer();
		public static readonly ExceptionHandler exceptionHandler = new ExceptionHandler();
		public static readonly AchieveManager achieveManager = new AchieveManager();
		public static readonly Logger logger = new Logger();
		// Set by the level manager: true while the screen is a window (menu, map), false in a level.
		public static bool loadWindow = true;
		internal static BaseBootManager bootManager;
		static readonly List<Str> myModes = new List<Str>();
		static int myMode;

		// Fresh framework services for a new boot in the same process.
		public static void reset()
		{
			UnitWorkQueue.clear();
			EntityRegistry.all.Clear();
			ManuscriptEngine.reset();
			eventHandler = new EventHandler();
			jobProcessor = new JobProcessor();
			jobUIProcessor = new JobProcessor();
			gameData = new GameData();
			globalData = new GameData();
			userProfileManager = new UserProfileManager();
			localeTable = new LocaleTable();
			loadWindow = true;
			myModes.Clear();
			myMode = 0;
			GameTimer.reset();
			GeneralUtils.setGamePaused(false);
			windowManager = new WindowManager();
			Comics.isActive = Dialog.isActive = false;
			ourEntities = null;
			ourScene = null;
			ourLevels = null;
		}

		public static BaseBootManager getBootManager() => bootManager;
		public static Logger getLogger(LogLevel level) => logger;
		public static bool isLoadWindow() => loadWindow;
		public static bool isStopwatchValid() => GameTimer.isStopwatchValid();
		public static float getStopwatchValue() => GameTimer.getStopwatchValue();

		public static void registerGameplayMode(int index, Str name, bool isAvailable, bool isVisible)
		{
			myModes.Remove(name);
			myModes.Insert(Math.Min(index, myModes.Count), name);
		}

		public static int getGameplayModesCount() => myModes.Count;
		public static Str getGameplayModeName(int i) => i >= 0 && i < myModes.Count ? myModes[i] : null;
		public static int getGameplayModeIndex() => myMode;
		public static Str getGameplayMode() => getGameplayModeName(myMode);

		// The mode is kept in the player's profile and announced with GameplayModeEvent.
		public static void setGameplayMode(Str mode)
		{
			int i = myModes.IndexOf(mode);
			if (i >= 0)
			{
				myMode = i;
				globalData.setVariableValue(SystemStrings.str_gameplayModeIndex, i);
				userProfileManager.setString("GAMEPLAY_MODE", mode.String);
				eventHandler.fireEvent(new GameplayModeEvent(mode));
			}
		}
	}

	public static class PrefixData
	{
		public static Str getCurrent() => ProjectContext.getGameplayMode();
	}

	public class BootContext
	{
		public EventHandler getEventBoard() => ProjectContext.eventHandler;
		public GameData getVarBoard() => ProjectContext.gameData;
		public JobProcessor getJobBoard() => ProjectContext.jobProcessor;
		public SoundPlayer getSoundBoard() => ProjectContext.soundPlayer;
	}

	public class SoundPlayer
	{
		public void playSound(string name, bool loop, int channel, bool single = false) { }
		public void playSfx(string name) { }
		public void setSoundPauseEnabled(bool enabled) { }
		public void playMusicThroughPlaylist() { }
	}

	public class AnalyticsManager
	{
		public void trackEvent(string name, bool a, int b, bool c) { }
	}

	// Boot: data model, the game's start steps and loading jobs, the profile, then GOTO_MENU. Update is the frame.
	public partial class BaseBootManager : MonoBehaviour
	{
		public static readonly Str str_DataWindows_map = Str.create("Data/Windows/map"), str_DataWindows_mapExtra = Str.create("Data/Windows/mapExtra"),
			str_DataWindows_debugMap = Str.create("Data/Windows/debugMap"), str_DataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen"),
			str_DataWindows_options = Str.create("Data/Windows/options");
		public const int INDICATOR_LAYER = 10;
		public static readonly BootContext ourContext = new BootContext();
		public static bool quitRequested;
		readonly List<ACallable> myLoadingJobs = new List<ACallable>();
		string myLevelId;

		public void Start()
		{
			ConfigurationContext.load();
			ProjectContext.reset();
			BaseObject.resetVisuals();
			ProjectContext.bootManager = this;
			quitRequested = false;
			var events = ProjectContext.eventHandler;
			events.registerListener<ChangeProfileEvent>(onChangePlayerHandler);
			events.registerListener<GameplayModeEvent>(onSetGameplayModeHandler);
			events.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
			events.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
			onSetupEnumerations();
			// The game's actions and features are registered before the descriptors that use them are read.
			onStartBeginProcess();
			DataModel model = createDataModel();
			model.loadFromFiles();
			onProcessDataModel(model);
			ProjectContext.gameData.keepModelVariables();
			onStartEndProcess();
			for (int i = 0; i < myLoadingJobs.Count; i++)
			{
				myLoadingJobs[i]();
			}
			// A profile that cannot be read stays unloaded: the game's main menu handler takes its error path.
			try
			{
				ProjectContext.userProfileManager.loadOrCreateDefaultUserProfileIfNotExists();
			}
			catch (Exception) { }
			events.fireEvent(new ActionEvent("GOTO_MENU"));
		}

		public virtual void Update() => GameTimer.update(Time.deltaTime * 1000);

		protected void addLoadingJob(ACallable job) => myLoadingJobs.Add(job);
		protected void started() { }
		// Entity binding itself is the descriptor manager's; the boot manager adds nothing of its own.
		protected void bindHandler(GameEntity entity) { }
		protected void unbindHandler(GameEntity entity) { }

		// Switches to the player (made if new); the game's handler runs around this base one.
		public static void tryToChangePlayer(string name, ACallable callback)
		{
			ProjectContext.eventHandler.fireEvent(new ChangeProfileEvent(name ?? "Player"));
			callback?.Invoke();
		}

		protected virtual void onChangePlayerHandler(ChangeProfileEvent evt)
		{
			var profile = ProjectContext.userProfileManager;
			profile.setPlayer(evt.myPlayerName);
			profile.signIn();
		}

		protected virtual void onSetGameplayModeHandler(GameplayModeEvent evt) => GameplayCoefficientsManager.reload();

		protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent) => GameTimer.startStopwatch();

		protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) => GameTimer.stopStopwatch(false);

		public void playLevel(string id)
		{
			myLevelId = id;
			GeneralUtils.setGamePaused(false);
			ProjectContext.levelManager.loadLevelOrWindow(Str.create("Data/Levels/level" + id), NIMathUtils.ParseToInt(id));
		}

		public void replayLevel() => playLevel(myLevelId ?? LogicHelper.getLevelToPlay().ToString());
		// There is no level after the last one: the player goes back to the map.
		public void playNextLevel()
		{
			int next = NIMathUtils.ParseToInt(myLevelId) + 1;
			if (next > LogicHelper.getLevelsCount())
				ProjectContext.eventHandler.fireEvent(new ActionEvent("RETURN_TO_MAP"));
			else
				playLevel(next.ToString());
		}
		// A briefing is the comics window Data/Briefings/<name>; its Continue (BACK) closes it and the story goes on.
		public void loadAndRunBriefing(Str name, ACallable callback)
		{
			Comics.isActive = true;
			var comics = ProjectContext.windowManager.openWindow<UIWindowBase>(Str.create("Data/Briefings/" + name), WindowType.System);
			comics.addDestroyHandler(delegate { Comics.isActive = false; });
			comics.setClosedDelegate(delegate { callback(); });
		}

		// Afterwords have no pictures here: the story goes straight on.
		public void processAfterword(Str windowName, ACallable callback) => callback();
		public static void quit() => quitRequested = true;
		public static void loadCameraFilterIfNecessary() { }
		public static void stabilizeIndicatorScaleAndAngle(MeshAnimator indicator, ADBasedPropertyComponent position) => indicator.transform.localScale = Vector3.one;

		public virtual Str particleTexture => null;
		public virtual int maxWorkerIconsToShow => 3;
		protected virtual DataModel createDataModel() => new DataModel();
		protected virtual void onProcessDataModel(DataModel model) { }
		protected virtual void onStartBeginProcess() { }
		protected virtual void onStartEndProcess() { }
		public virtual void onSetupEnumerations() { }
		public virtual void toggleShowUI() { }
		public virtual void showUI(bool isShow) { }
		public virtual Type getTutorialWindowClass() => null;
		protected virtual Type getLevelType() => typeof(LevelObject);
		public virtual bool openPauseMenu() => false;
		public virtual void addGlobalResource() { }
		public virtual void addGameplayResources() { }
		public virtual int getIntSourceConstant(string key) => 0;
		public virtual float getFloatSourceConstant(string key) => 0;
		public virtual bool getBoolSourceConstant(string key) => false;
		public virtual Str getStrSourceConstant(string key) => Str.Empty;
		public virtual BaseDialogWindow createDialogWindow() => null;
		public virtual LevelInfoPopup createLevelInfoPopup() => null;
		LevelInfoPopup myLevelInfoPopup;
		// The level's one info popup, made by createLevelInfoPopup when first asked for; the entity hover shows it.
		public LevelInfoPopup getLevelInfoPopup(bool create) => create ? myLevelInfoPopup ??= createLevelInfoPopup() : myLevelInfoPopup;
	}

	// The build's flags and debug settings, read once at boot from Config/build (shipped: the standard release build).
	public static class ConfigurationContext
	{
		internal static JsonSerializer settings = new JsonSerializer();
		internal static void load() => settings = JsonSerializer.createFromTextFile(Str.create("Config/build"));
		public static bool isCollectorsBuild() => settings.getBool("collectorsBuild");
		public static bool isDevBuild() => settings.getBool("devBuild");
		public static bool isSpecialEdition() => settings.getBool("specialEdition");
		public static bool isAllLevelsUnlocked() => settings.getBool("allLevelsUnlocked");
		public static bool isChoseLevelWindowMode() => settings.getBool("choseLevelWindowMode");
		public static bool is21x9Aspect() => settings.getBool("aspect21x9");
		public static int getAutostartLevel() => settings.getInt("autostartLevel", -1);
		public static int getVsyncCount() => settings.getInt("vsyncCount", 1);
		public static int getFrameRate() => settings.getInt("frameRate", 60);
	}

	public static class BootManagerFactory
	{
		public static bool isBuildVersion() => ConfigurationContext.settings.getBool("buildVersion", true);
		public static bool isExtraUnlockSkipped() => ConfigurationContext.settings.getBool("extraUnlockSkipped");
		public static Str getExitGameWindowPath() => Str.create("Data/Windows/exitGame");
		public static Str getLevelFailedWindowPath() => Str.create("Data/Windows/levelFailed");
	}

	public static class SystemStrings
	{
		static Str c(string s) => Str.create(s);
		public static readonly Str str_IsTutorialActive = c("IsTutorialActive"), str_actionsAtPlace = c("actionsAtPlace"), str_actorWork = c("actorWork"),
			str_autoproduction = c("autoproduction"), str_blocker = c("blocker"), str_blue = c("blue"), str_changeVariables = c("changeVariables"),
			str_character = c("character"), str_createObject = c("createObject"), str_definedSelectorColor = c("definedSelectorColor"), str_effect = c("effect"),
			str_emptyBrain = c("emptyBrain"), str_extraModeAvailable = c("extraModeAvailable"), str_extraModeFlag = c("extraModeFlag"),
			str_featuresMenu = c("featuresMenu"), str_forceSelector = c("forceSelector"), str_gameplayModeIndex = c("gameplayModeIndex"), str_green = c("green"),
			str_hidePopup = c("hidePopup"), str_idle0 = c("idle0"), str_idle1 = c("idle1"), str_itemProduction = c("itemProduction"),
			str_lastLevelBestTime = c("lastLevelBestTime"), str_lastLevelNum = c("lastLevelNum"), str_lastLevelStars = c("lastLevelStars"),
			str_lastLevelTime = c("lastLevelTime"), str_lastMapEntered = c("lastMapEntered"), str_levelCompletedDelay = c("levelCompletedDelay"),
			str_levelLogicResource = c("levelLogicResource"), str_pathFollowing = c("pathFollowing"), str_red = c("red"), str_returnedToBase = c("returnedToBase"),
			str_run0 = c("run0"), str_runToWork = c("runToWork"), str_tutorial = c("tutorial"), str_whitePixelPath = c("whitePixelPath"), str_work0 = c("work0"),
			str_work1 = c("work1"), str_work2 = c("work2"), str_work3 = c("work3"), str_work4 = c("work4"), str_workCompleted = c("workCompleted"),
			str_workPercentage = c("workPercentage"), str_worker = c("worker");
	}
}
