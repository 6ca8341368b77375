/*
 * Every member except componentRegistry forwards to ProjectContext, LevelObject or GameTimer on
 * each access, so callers always reach the service stored there at the moment of the call,
 * including one that was replaced.
 */
using ni.game.based;
using ni.game.logic;
using ni.utils;
using ni.utils.str;

namespace hermes
{
	// Short access to the framework's services for the game's actions and features.
	public static class Hermes
	{
		public static ni.game.logic.EventHandler eventManager { get { return ProjectContext.eventHandler; } }
		public static GameData globalVariables { get { return ProjectContext.gameData; } }
		public static UserProfileManager savedValues { get { return ProjectContext.userProfileManager; } }
		public static GameObjectDescriptorManager entityManager { get { return ProjectContext.entityManager; } }
		public static LevelObject getLevelObject() { return LevelObject.getLevelObject(); }
		public static void addObject(BaseObject obj) { ProjectContext.addToContentRoot(obj); }
		/// <summary>
		/// This registry is made once, when Hermes is first used, and kept for the process; unlike
		/// the other members it does not follow ProjectContext.
		/// </summary>
		public static EntityRegistry componentRegistry { get; } = new EntityRegistry();
		public static FastList<OnEventFrameListener> frameListeners { get { return GameTimer.frameListeners; } }
	}
}
