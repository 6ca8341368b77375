using hermes.ui;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.ui;
using ni.utils;
using ni.utils.str;

namespace hermes
{
	// The game's level: runs the kill system while it is loaded, shows the level HUD and, when the level
	// has a goal text, a start window that holds the game paused until it is clicked away.
	public class HermesLevel : EELevelObject
	{
		static readonly Str str_goal = Str.create("goal");
		static readonly Str str_DataWindows_LevelStartWindow = Str.create("Data/Windows/LevelStartWindow");

		// Worker speed factors of the Thanatos levels; 1 elsewhere.
		public static float myWorkerRunSpeedTanatosCoeff = 1;
		public static float myWorkerJobSpeedTanatosCoeff = 1;
		public static AnyClickWindow myLevelStartWindow;

		public override void onLoaded()
		{
			base.onLoaded();
			EnemyKillSystem.onLevelLoaded();
			addDestroyHandler(delegate
			{
				EnemyKillSystem.clear();
				if (myLevelStartWindow != null)
				{
					myLevelStartWindow.myClosedDelegate = null;
					myLevelStartWindow.destroy();
					myLevelStartWindow = null;
				}
			});
			ProjectContext.getBootManager().showUI(true);

			Str goal = getLevelString(str_goal);
			if (Str.isNullOrEmpty(goal))
			{
				startGameplay();
				return;
			}
			GeneralUtils.setGamePaused(true);
			myLevelStartWindow = ProjectContext.windowManager.openWindow<AnyClickWindow>(str_DataWindows_LevelStartWindow, WindowType.System);
			myLevelStartWindow.setText(goal.String);
			myLevelStartWindow.myClosedDelegate = delegate
			{
				myLevelStartWindow = null;
				startGameplay();
			};
		}

		static void startGameplay()
		{
			GeneralUtils.setGamePaused(false);
			ProjectContext.eventHandler.fireEvent(new ActionEvent("gameplay:started"));
		}
	}
}
