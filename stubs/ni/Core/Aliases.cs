// Stand-in for the framework: the other names that reach the same services as ProjectContext.
namespace ni.game.logic
{
	public static class BootManager
	{
		public static EventHandler eventManager => ProjectContext.eventHandler;
		public static UserProfileManager userProfile => ProjectContext.userProfileManager;
		public static LocaleTable localeTable => ProjectContext.localeTable;
		public static readonly ResourceManager resourceManager = new ResourceManager();
		public static WindowManager windowManager => ProjectContext.windowManager;
		public static Str getGameplayMode() => ProjectContext.getGameplayMode();
		public static int getGameplayModeIndex() => ProjectContext.getGameplayModeIndex();
		public static Str getGameplayModeByIndex(int i) => ProjectContext.getGameplayModeName(i);
		public static int getGameplayModesAmount() => ProjectContext.getGameplayModesCount();
		public static void setGameplayMode(Str mode) => ProjectContext.setGameplayMode(mode);
		public static void addToMainContainer(BaseObject o) => ProjectContext.addToContentRoot(o);
	}

	// Art is not loaded here: a resource is an empty placeholder.
	public class ResourceManager
	{
		public class Resource<T>
		{
			public T getResource() => default;
		}

		public Resource<T> provideResource<T>(Str path) => new Resource<T>();
	}
}
namespace ni.game.based
{
	public static class Manager
	{
		public static ni.game.logic.EventHandler eventDispatcher => ProjectContext.eventHandler;
		public static JobProcessor runners => ProjectContext.jobProcessor;
		public static GameData variables => ProjectContext.gameData;
		public static WindowManager objectsFactory => ProjectContext.windowManager;
		public static TweenUtils tween => TweenUtils.instance;
		public static ni.tween.TweenManager tweenRunner => ni.tween.TweenManager.runner;
		public static void add(BaseObject o) => ProjectContext.addToContentRoot(o);
	}

	public static class myApplication
	{
		public static ni.game.logic.EventHandler myEvents => ProjectContext.eventHandler;
		public static JobProcessor myJobExecutor => ProjectContext.jobUIProcessor;
		public static JobProcessor myGlobalJobExecutor => ProjectContext.jobUIProcessor;
		public static GameData myGDManager => ProjectContext.gameData;
		public static UserProfileManager myAttribs => ProjectContext.userProfileManager;
		public static Logger myLogger => ProjectContext.logger;
		public static WindowManager myUIManager => ProjectContext.windowManager;
		public static GameObjectDescriptorManager myEntityManager => ProjectContext.descriptorManager;
		public static readonly AnalyticsManager myAnalyticsManager = new AnalyticsManager();
	}
}
