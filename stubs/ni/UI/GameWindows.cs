// Stand-in for the framework: the generic windows (map, pause, options, dialogs, tutorial).
namespace ni.ui
{
	// Level buttons are named "PlayLevelButton<n>", children of the scrollable layer.
	public class MapWindow : UIWindowBase
	{
		protected bool myIsPlayButtonPressed;
		protected int myFirstNotPassedLevel, myLevelToPlay;
		MeshAnimatorObject myLayer;
		Vector2 myLayerSize;

		protected virtual Str mapIconOpen { get { return null; } }
		protected virtual Str mapIconLocked { get { return null; } }
		protected virtual string mapIconName { get { return null; } }
		protected virtual void setStars(NIButtonBaseMesh button, int levelNum) { }

		protected override void onCreated()
		{
			base.onCreated();
			myLevelToPlay = LogicHelper.getLevelToPlay();
			myFirstNotPassedLevel = LogicHelper.getFirstNotPassedLevel();
		}

		protected virtual void setLevelButtonState(NIButtonMesh b)
		{
			int levelNum;
			int.TryParse(b.name.Substring(15), out levelNum);
			if (levelNum <= 0)
			{
				return;
			}
			b.setMesh(mapIconOpen);
			setStars(b, levelNum);
			b.addListener(delegate
			{
				if (!myIsPlayButtonPressed)
				{
					myIsPlayButtonPressed = true;
					lockAllButtons();
					ProjectContext.eventHandler.fireEvent(new ActionEvent("PLAY_LEVEL_" + levelNum, null));
				}
			});
		}

		protected void lockAllButtons()
		{
			forEachChildren<NIButtonMesh>(delegate (BaseObject child)
			{
				((NIButtonMesh)child).setEnabled(false);
				return true;
			});
		}

		protected void setLayerScrollable(MeshAnimatorObject layer, float width, float height)
		{
			myLayer = layer;
			myLayerSize = new Vector2(width, height);
		}

		protected void setScrollLocked(bool locked) { }

		// The layer stays within its size around the camera's view.
		protected void setScrollableLayerPosition(float x, float y)
		{
			if (myLayer != null)
			{
				float maxX = Math.Max(0, myLayerSize.x / 2 - CameraUtils.getMaxX()), maxY = Math.Max(0, myLayerSize.y / 2 - CameraUtils.getMaxY());
				myLayer.transform.localPosition = new Vector3(Math.Clamp(x, -maxX, maxX), Math.Clamp(y, -maxY, maxY), myLayer.transform.localPosition.z);
			}
		}
	}

	// Shown with showNow by the boot manager; pauses the game while shown.
	public class PauseWindow : UIWindowBase
	{
		protected override bool hidesOnClose { get { return true; } }
		protected override void onShow() { GeneralUtils.setGamePaused(true); }

		protected override void onHide()
		{
			GeneralUtils.setGamePaused(false);
			if (OptionsWindow.lastTutorialScriptsState)
			{
				ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, true);
			}
		}
	}

	public class OptionsWindow : UIWindowBase
	{
		public static bool lastTutorialScriptsState;

		protected override void processBackButtonPress(string buttonAction)
		{
			base.processBackButtonPress(buttonAction);
			ProjectContext.eventHandler.fireEvent(new GameOptionsChangedEvent());
		}
	}

	// Children: "FirstText", "ActionButton", "CancelButton" (closes and calls the closed delegate).
	public class ConfirmationWindowMesh : UIWindowBase
	{
		EventCallback.EventHandler myActionDelegate;

		protected override void onCreated()
		{
			base.onCreated();
			getChildByName<NIButtonMesh>("ActionButton").addListener(delegate
			{
				myActionDelegate?.Invoke();
				if (isAlive())
				{
					destroy();
				}
			});
			getChildByName<NIButtonMesh>("CancelButton").addListener(delegate { processBackButtonPress("BACK"); });
		}

		public void setFirstText(string text) { getChildByName<TextObjectTMP>("FirstText").setText(text); }
		public void setActionButtonText(string text) { getChildByName<NIButtonMesh>("ActionButton").setText(text); }
		public void setCancelButtonText(string text) { getChildByName<NIButtonMesh>("CancelButton").setText(text); }
		public void setActionDelegate(EventCallback.EventHandler action) { myActionDelegate = action; }
	}

	public class InfoWindow : UIWindowBase
	{
		public void setInfoText(string text) { getChildByName<TextObjectTMP>("InfoText").setText(text); }
	}

	public class AuthorsWindow : UIWindowBase { }

	// One button per player, named by the player, and "NewPlayerButton" for a new one.
	public class ChangePlayerWindow : UIWindowBase
	{
		protected override void onCreated()
		{
			base.onCreated();
			var players = ProjectContext.userProfileManager.getPlayers();
			for (int i = 0; i < players.Count; i++)
			{
				var player = players[i];
				var button = BaseObject.createObject<NIButtonMesh>(player);
				button.text = player;
				addChild(button, new Vector3(0, 1 - i * 0.6f, 0));
				button.addListener(delegate { choose(player); });
			}
			getChildByName<NIButtonMesh>("NewPlayerButton")?.addListener(delegate
			{
				int n = players.Count + 1;
				while (players.Contains("Player" + n))
				{
					n++;
				}
				choose("Player" + n);
			});
		}

		void choose(string player)
		{
			destroy();
			BaseBootManager.tryToChangePlayer(player, null);
		}
	}

	// Children: "TimeText" gets the level time, "Stars" the frame of the level's stars.
	public class LevelWinPopup : UIWindowBase
	{
		protected override bool hidesOnClose { get { return true; } }

		public void initialize()
		{
			int seconds = ProjectContext.gameData.getVariableValueAsInt(SystemStrings.str_lastLevelTime);
			getChildByName<TextObjectTMP>("TimeText")?.setTextAsIs(seconds / 60 + ":" + (seconds % 60).ToString("00"));
			getChildByName<MeshAnimatorObject>("Stars")?.setFrame(ProjectContext.gameData.getVariableValueAsInt(SystemStrings.str_lastLevelStars));
		}
	}

	public class LevelMenuPopup : UIWindowBase
	{
		protected override bool hidesOnClose { get { return true; } }
	}

	// Children: "DialogText", and a button whose BACK closes it.
	public class BaseDialogWindow : UIWindowBase
	{
		protected override void onCreated()
		{
			base.onCreated();
			Dialog.isActive = true;
			addDestroyHandler(delegate { Dialog.isActive = false; });
		}

		public void setText(string text) { getChildByName<TextObjectTMP>("DialogText").setText(text); }
	}
}

namespace ni.game.based.text
{
	// Children: "TooltipMainWindow" (Multiline), "TutorialText", "HideTutorialsText", "ClickToContinueText",
	// "HideTutorialsCheckbox", "MouseIcon". The tutorial flag is on while the window lives.
	public class BaseTutorialWindow : UIWindowBase
	{
		protected Multiline myTooltipMainWindowAsMeshAnimator;
		protected TextObjectTMP myTutorialText, myHideTutorialsText, myClickToContinueText;
		protected NIButtonMesh myHideTutorialsCheckbox;
		protected MeshAnimatorObject myMouseIcon;
		protected Vector3 myOriginalTutorialTextPosition;

		protected virtual void resizeBox() { }

		protected override void onCreated()
		{
			base.onCreated();
			myTooltipMainWindowAsMeshAnimator = getChildByName<Multiline>("TooltipMainWindow");
			myTutorialText = getChildByName<TextObjectTMP>("TutorialText");
			myHideTutorialsText = getChildByName<TextObjectTMP>("HideTutorialsText");
			myClickToContinueText = getChildByName<TextObjectTMP>("ClickToContinueText");
			myHideTutorialsCheckbox = getChildByName<NIButtonMesh>("HideTutorialsCheckbox");
			myMouseIcon = getChildByName<MeshAnimatorObject>("MouseIcon");
			if (myTutorialText != null)
			{
				myOriginalTutorialTextPosition = myTutorialText.transform.localPosition;
			}
			var tutorial = ProjectContext.gameData.getVariable(SystemStrings.str_IsTutorialActive);
			tutorial.setValue(1);
			addDestroyHandler(delegate { tutorial.setValue(0); });
		}

		public void setText(string text)
		{
			myTutorialText.setText(text);
			resizeBox();
		}

		public override Vector2 getWindowSize()
		{
			var box = myTooltipMainWindowAsMeshAnimator;
			return box == null ? base.getWindowSize() : new Vector2(box.getWindowWidth(), box.getWindowHeight());
		}
	}
}

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		public static bool isTutorialActive()
		{
			var tutorial = ProjectContext.gameData.tryGetVariable(SystemStrings.str_IsTutorialActive);
			return tutorial != null && tutorial.getValue() > 0;
		}

		public static void openFogScreen()
		{
			var manager = ProjectContext.windowManager;
			if (manager.tutorialFog == null || !manager.tutorialFog.isAlive())
			{
				manager.tutorialFog = manager.createFogScreen(WindowType.SystemTop);
			}
		}

		// A tutorial text in the boot manager's tutorial box (Data/Windows/TutorialBox); its Continue button closes it.
		public static BaseTutorialWindow showTutorial(string text)
		{
			var box = (BaseTutorialWindow)ProjectContext.windowManager.open(Str.create("Data/Windows/TutorialBox"), ProjectContext.getBootManager().getTutorialWindowClass(), WindowType.SystemTop, false, true, null);
			box.setText(text);
			return box;
		}

		public static void closeFogScreen()
		{
			var manager = ProjectContext.windowManager;
			manager.tutorialFog?.destroy();
			manager.tutorialFog = null;
		}
	}
}

namespace ni.game.logic
{
	public static class Comics
	{
		public static bool isActive;
	}

	public static class Dialog
	{
		public static bool isActive;
	}
}
