/*
 * Extends the pause window with an optional guide button that opens the single guide window with
 * fog and a scale tween. The window opens only while a level object exists, and without a
 * GuideButton child nothing is wired.
 */
using ni.ui;
using ni.application.flow;
using ni.events;
using ni.game.based.ui;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.levels.classes;

using hermes.ui;
using hermes.ui.extra;

using ni.utils.str;
using ni.message;
using ni.log;


namespace hermes.ui

{
	public class HermesPauseWindow : PauseWindow
	
	{
		private static readonly Str str_DataWindows_SingleGuideWindow = Str.create("Data/Windows/SingleGuideWindow");
		
		private NIButtonMesh myGuideButton;

		protected override void onCreated()

		{
			base.onCreated();

			myGuideButton = getChildByName<NIButtonMesh>("GuideButton");
			if (myGuideButton != null) {
				myGuideButton.addListener(delegate(NIButtonBaseMesh evt) {
					if (LevelObject.getLevelObject() != null)
						ProjectContext.windowManager.openWindowWithFog<SingleGuideWindow>(str_DataWindows_SingleGuideWindow, WindowType.System, TweenUtils.tweenWindowWithScale);
				});
			}
		}

	}
}
