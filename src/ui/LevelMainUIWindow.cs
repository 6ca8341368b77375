/*
 * Builds the HUD lazily. The first showUI(true) loads the window layout and creates the kill mode,
 * faith, craft and booster panels and the level info popup as children; later calls only switch
 * activity. It also subscribes to level load and unload so that the faith panel mirrors the faith
 * variable of the running level.
 */
using ni.camera;
using ni.game.based;
using ni.game.logic;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
	// The level HUD: resource icons, kill mode, faith, craft and booster panels, and the object info popup.
	public class LevelMainUIWindow : UIWindowBase
	{
		static readonly Str str_LevelMainUIPath = Str.create("Data/Windows/LevelMainUI");

		public FaithInGodsPanel myLevelFaithInGodsPanel;
		public HermesLevelInfoPopup myHermesLevelInfoPopup;
		KillModePanel myKillModePanel;

		public void toggleShowUI()
		{
			showUI(!isActive());
		}

		public void showUI(bool isShow)
		{
			// myKillModePanel doubles as the built-once flag, because createPanels sets it near
			// its start; a second show therefore never creates the panels again.
			if (isShow && myKillModePanel == null)
			{
				createPanels();
			}
			setActive(isShow);
		}

		void createPanels()
		{
			loadFromFile(str_LevelMainUIPath);

			myKillModePanel = ProjectContext.windowManager.createAsControl<KillModePanel>("KillModePanel");
			myKillModePanel.loadFromFile(HermesStrings.str_KillModePanelPath);
			addChild(myKillModePanel, Vector3.zero);
			myKillModePanel.initListeners();
			myKillModePanel.setPosition();

			myLevelFaithInGodsPanel = ProjectContext.windowManager.createAsControl<FaithInGodsPanel>("LevelFaithInGodsPanel");
			myLevelFaithInGodsPanel.loadFromFile(HermesStrings.str_LevelFaithInGodsPanelPath);
			addChild(myLevelFaithInGodsPanel, Vector3.zero);
			myLevelFaithInGodsPanel.setPosition();

			LevelCraftPanel craftPanel = ProjectContext.windowManager.createAsControl<LevelCraftPanel>("LevelCraftPanel");
			craftPanel.isUseGameplayTime = true;
			craftPanel.isHoverableIcons = true;
			// The craft panel sits 1.2 units inside the left camera edge and the booster panel 1.6
			// units inside the right edge, both at y 0.
			addChild(craftPanel, new Vector3(CameraUtils.getMinX() + 1.2f, 0));
			craftPanel.initialize();

			LevelBoosterProgressPanel boosterPanel = ProjectContext.windowManager.createAsControl<LevelBoosterProgressPanel>("LevelBoosterProgressPanel");
			addChild(boosterPanel, new Vector3(CameraUtils.getMaxX() - 1.6f, 0));
			boosterPanel.initialize();

			// If the boot manager returns a popup of any other type, this cast throws
			// InvalidCastException.
			myHermesLevelInfoPopup = (HermesLevelInfoPopup)ProjectContext.getBootManager().getLevelInfoPopup(true);
			myHermesLevelInfoPopup.initialize(ScreenSizeHelper.getSizeX(), ScreenSizeHelper.getSizeY());
			addChild(myHermesLevelInfoPopup, Vector3.zero);

			// The faith panel follows the level's faith while the level runs.
			CalcVarBase faith = null;
			// Both handlers close over faith and faithListenerId, so the unload handler removes
			// exactly the listener that the load handler added.
			ulong faithListenerId = 0;
			listenEvents<LevelLoadedEvent>(delegate(LevelLoadedEvent evt)
			{
				faith = ProjectContext.gameData.tryGetVariable(HermesStrings.str_faithingods);
				// When a level has no faith variable, faith stays null, the panel keeps its last
				// text, and the unload handler has nothing to remove.
				if (faith != null)
				{
					faithListenerId = faith.addValueListener(delegate(CalcVarBase calcVar, float oldValue, float newValue)
					{
						myLevelFaithInGodsPanel.setFaithInGodsValue(StringUtils.formatInt(TypeConvert.asInt(newValue)));
					});
					// The current value is written at once, so the panel is correct before any
					// change arrives.
					myLevelFaithInGodsPanel.setFaithInGodsValue(StringUtils.formatInt(TypeConvert.asInt(faith.getValue())));
				}
			});
			listenEvents<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt)
			{
				if (faith != null)
				{
					faith.removeValueListener(faithListenerId);
					// Cleared so that an unload with no matching load removes nothing a second
					// time.
					faith = null;
				}
			});
		}
	}
}
