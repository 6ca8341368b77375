/*
 * Runs the level map screen: a scrollable back map with level buttons, a faith-in-gods panel, a
 * passed-levels counter, a play button and two bonus buttons. onCreated wires these in order, and
 * setLevelButtonState, called for each level button, relies on myFirstNotPassedLevel and the
 * inherited level to play being set beforehand. The three hover popups are static, so they are
 * created once, shared by later map windows and hidden on creation and destroy. A tutorial
 * variable listener suppresses the popups while a tutorial runs, and onUpdateEvent keeps the level
 * popup attached to the hovered button as the map scrolls.
 */
using System;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.utils.str;
using hermes.logic;
using ni.ui;
using ni.game.logic;
using UnityEngine;
using ni.utils.calc;
using ni.utils.math;
using ni.animation.mesh;
using ni.camera;

namespace hermes.ui {

public class HermesMapWindowFabric : BaseObjectFabric<HermesMapWindow> {
	public HermesMapWindowFabric() : base(false, true) {
	}
}

public class HermesMapWindow : MapWindow {
	private static readonly Str PASSED_LEVELS = Str.create("%PASSED_LEVELS%");
	/// <summary>
	/// Set on each level-button hover and read by onUpdateEvent, so the popup keeps the 0.7 upward
	/// offset used for the button showing the hermes icon.
	/// </summary>
	private static bool isHermesButton = false;
	private static readonly Str str_highlightName = Str.create("mapselector");
	private static readonly Str str_hermesMapIco = Str.create("mapico2");

	private BaseObject myBackMap;
	private FaithInGodsPanel myFaithInGodsPanel;
	private Multiline myButtonsBack0;
	private TextObjectTMP myInfoText;
	/// <summary>
	/// Cleared while the tutorial variable is positive. Hovering a bonus button then still locks
	/// scrolling but shows no popup.
	/// </summary>
	private bool myIsBonusButtonInfoPopupShowEnabled = true;
	/// <summary>
	/// Static like myMapInfoPopup: created on first use, added to the content root and reused by
	/// later map windows.
	/// </summary>
	static BonusButtonInfoPopup myOlympicVillageButtonInfoPopup;
	static BonusButtonInfoPopup myCollectionButtonInfoPopup;

	Str myMapIconOpen = Str.create("mapico0");
	Str myMapIconLocked = Str.create("mapico1");
	protected override ni.utils.str.Str mapIconOpen { get { return myMapIconOpen; } }
	protected override ni.utils.str.Str mapIconLocked { get { return myMapIconLocked; } }
	protected override string mapIconName { get { return "mapbtn"; } }
	protected static MapInfoPopup myMapInfoPopup;
	/// <summary>
	/// Transform of the last hovered level button. The map popup is only shown from a hover that
	/// sets it first, and onUpdateEvent reads it only while that popup is active.
	/// </summary>
	static Transform myTransformForPopup;

	protected override void onCreated() {
		base.onCreated();

		// Scrolling is set up only when BackMap is a mesh animator object, but myBackMap is kept
		// either way as the parent of the level highlight.
		var backMap = getChildByName<BaseObject>("BackMap") as MeshAnimatorObject;
		if (backMap != null) {
			setLayerScrollable(backMap, 25.6f, 20.48f);
		}
		myBackMap = getChildByName<BaseObject>("BackMap");

		myButtonsBack0 = getChildByName<Multiline>("ButtonsBack0");
		myInfoText = getChildByName<TextObjectTMP>("InfoText");

		myFaithInGodsPanel = ProjectContext.windowManager.createAsControl<FaithInGodsPanel>("LevelFaithInGodsPanel");
		myFaithInGodsPanel.loadFromFile(HermesStrings.str_LevelFaithInGodsPanelPath);
		addChild(myFaithInGodsPanel, new Vector3(0, 0, -0.4f));
		// The panel shows the current faith-in-gods amount formatted as an integer and then
		// positions itself. onChangeScreenSize repeats the positioning.
		int amount = HermesLogicHelper.getFaithInGodsAmount();
		myFaithInGodsPanel.setFaithInGodsValue(StringUtils.formatInt(amount));
		myFaithInGodsPanel.setPosition();

		setLogoPosition();
		HermesUIHelper.setMapBottomPanelPositionAndSize(myButtonsBack0, myInfoText);

		// Created only by the first map window. Each window hides it, so a popup left open on an
		// earlier screen does not stay visible.
		if (myMapInfoPopup == null) {
			myMapInfoPopup = createObject<MapInfoPopup>(null);
			myMapInfoPopup.initialize(ScreenSizeHelper.getSizeX(), ScreenSizeHelper.getSizeY());
			ProjectContext.addToContentRoot(myMapInfoPopup);
		}
		myMapInfoPopup.hidePopup(true);

		if (myOlympicVillageButtonInfoPopup == null) {
			myOlympicVillageButtonInfoPopup = createObject<BonusButtonInfoPopup>(null);
			myOlympicVillageButtonInfoPopup.name = "OlympicVillageButtonInfoPopup";
			myOlympicVillageButtonInfoPopup.initialize(ScreenSizeHelper.getSizeX(), ScreenSizeHelper.getSizeY());
			ProjectContext.addToContentRoot(myOlympicVillageButtonInfoPopup);
		}
		myOlympicVillageButtonInfoPopup.hidePopup(true);

		if (myCollectionButtonInfoPopup == null) {
			myCollectionButtonInfoPopup = createObject<BonusButtonInfoPopup>(null);
			myCollectionButtonInfoPopup.name = "CollectionButtonInfoPopup";
			myCollectionButtonInfoPopup.initialize(ScreenSizeHelper.getSizeX(), ScreenSizeHelper.getSizeY());
			ProjectContext.addToContentRoot(myCollectionButtonInfoPopup);
		}
		myCollectionButtonInfoPopup.hidePopup(true);

		// Resetting the flag reopens the play button and the level hover popups. initBack then
		// scrolls to the level to play.
		myIsPlayButtonPressed = false;
		initBack();
		string passedLevels = ProjectContext.localeTable.getLocaleValue(PASSED_LEVELS);
		// The locale text gets the passed count as the first argument and the total as the second.
		// The total comes from the chose-level-window count in that mode, so 12 passed of 40 fills
		// the text with 12 and 40.
		passedLevels = string.Format(passedLevels, StringUtils.formatAsInt(LogicHelper.getPassedLevelsCount()), ((ConfigurationContext.isChoseLevelWindowMode() ? ni.game.logic.LogicHelper.getLevelsCountForChoseLevelWindow() : ni.game.logic.LogicHelper.getLevelsCount())).ToString());
		myInfoText.setTextAsIs(passedLevels);
		// Must be stored before the loop below, since setLevelButtonState compares each button's
		// level with it to lock later levels.
		myFirstNotPassedLevel = LogicHelper.getFirstNotPassedLevel();
		this.forEachChildren<NIButtonMesh>(delegate(BaseObject child){
			if (child.name.StartsWith("PlayLevelButton")) {
				setLevelButtonState(child as NIButtonMesh);
			}
			return true;
		});
		NIButtonMesh playBtn = getChildByName<NIButtonMesh>("PlayButton");
		if (playBtn != null) {
			playBtn.addListener(delegate (NIButtonBaseMesh btn) {
				// The first click wins: later clicks, and hovers on level buttons, are ignored
				// while the level starts.
				if (myIsPlayButtonPressed == false) {
					myIsPlayButtonPressed = true;
					lockAllButtons();
					(ProjectContext.getBootManager() as HermesBootManager).playLevel(LogicHelper.getLevelToPlay().ToString());
				}
			});
		}

		setupOlympicVillageButton();
		setupCollectionButton();
		var tutorialVar = ProjectContext.gameData.getVariable(SystemStrings.str_IsTutorialActive);
		// While the tutorial variable is above zero, all three popups are hidden at once and bonus
		// popups stay off. A value of zero or less enables them again.
		var tutorialVarListenerId = tutorialVar.addValueListener(delegate (CalcVarBase calcVar, float oldValue, float newValue) {
			if (TypeConvert.asFloat(newValue) > 0f) {
				myMapInfoPopup.hidePopup(true);
				myOlympicVillageButtonInfoPopup.hidePopup(true);
				myCollectionButtonInfoPopup.hidePopup(true);
				myIsBonusButtonInfoPopupShowEnabled = false;
			} else {
				myIsBonusButtonInfoPopupShowEnabled = true;
			}
		});
		// The listener sits on shared game data, so its id is kept and removed here when the
		// window is destroyed. The static popups are hidden because they outlive the window.
		addDestroyHandler(delegate {
			myMapInfoPopup.hidePopup(true);
			myOlympicVillageButtonInfoPopup.hidePopup(true);
			myCollectionButtonInfoPopup.hidePopup(true);
			tutorialVar.removeValueListener(tutorialVarListenerId);
		});
	}

	private void setupCollectionButton() {
		var collectionButton = getChildByName<NIButtonMesh>("CollectibleWindowButton");
		if (collectionButton != null) {
			// Available in a collectors build, in extra mode, or once the first not passed level
			// is 3 or higher. With a first not passed level of 2 the button is disabled, yet
			// hovering still shows the unavailable text.
			bool isCollectionAvailable = false;
			if (ConfigurationContext.isCollectorsBuild()) {
				isCollectionAvailable = true;
			} else {
				if (LogicHelper.isExtraMode()) {
					isCollectionAvailable = true;
				} else {
					if (3 <= LogicHelper.getFirstNotPassedLevel()) {
						isCollectionAvailable = true;
					}
				}
			}
			collectionButton.setEnabled(isCollectionAvailable);
			collectionButton.addOnHoverEnterDelegate(delegate {
				setScrollLocked(true);
				if (myIsBonusButtonInfoPopupShowEnabled) {
					myCollectionButtonInfoPopup.setTexts(isCollectionAvailable ? "%collection_title%" : "%collection_unavailable%");
					var collectionButtonPosition = collectionButton.transform.position;
					// The popup sits 2 units below the button, and scrolling stays locked while
					// the pointer is over the button.
					myCollectionButtonInfoPopup.showPopup(new Vector3(collectionButtonPosition.x, collectionButtonPosition.y - 2, collectionButtonPosition.z), -1);
				}
			});
			collectionButton.addOnHoverLeaveDelegate(delegate{
				setScrollLocked(false);
				myCollectionButtonInfoPopup.hidePopup(false);
			});
			// Closing an additional map window enables the button regardless of the availability
			// rules above.
			listenEvents<AdditionalMapWindowClosedEvent>(delegate(AdditionalMapWindowClosedEvent evt) {
				collectionButton.setEnabled(true);
			});
		}
	}

	private void setupOlympicVillageButton() {
        var olympicVillageButton = getChildByName<NIButtonMesh>("OlympicVillageButton");
        if (olympicVillageButton != null) {
			bool isOlympusAvailable = false;
			if (ConfigurationContext.isCollectorsBuild()) {
				isOlympusAvailable = true;
			} else {
				if (LogicHelper.isExtraMode()) {
					isOlympusAvailable = true;
				} else {
					// Same rule as the collection button, but the level threshold comes from the
					// settings.
					if (hermes.settings.HermesSettings.getOlympicVillageUnlockLevel() <= LogicHelper.getFirstNotPassedLevel()) {
						isOlympusAvailable = true;
					}
				}
			}
			olympicVillageButton.setEnabled(isOlympusAvailable);
			olympicVillageButton.addOnHoverEnterDelegate(delegate {
				setScrollLocked(true);
				if (myIsBonusButtonInfoPopupShowEnabled) {
					myOlympicVillageButtonInfoPopup.setTexts(isOlympusAvailable ? "%olympic_village%" : "%olympic_village_unavailable%");
					var olympicVillageButtonPosition = olympicVillageButton.transform.position;
					myOlympicVillageButtonInfoPopup.showPopup(new Vector3(olympicVillageButtonPosition.x, olympicVillageButtonPosition.y - 2, olympicVillageButtonPosition.z), -1);
				}
			});
			olympicVillageButton.addOnHoverLeaveDelegate(delegate{
				setScrollLocked(false);
				myOlympicVillageButtonInfoPopup.hidePopup(false);
			});

			// Once the window has loaded, an available button gets a select tween. The tween is
			// destroyed together with the button if the animator is still alive.
			listenEvents<UIWindowLoadedEvent>(delegate (UIWindowLoadedEvent evt) {
				// animation
				if (olympicVillageButton != null & isOlympusAvailable) {
					MeshAnimator olympusMeshAnimator = olympicVillageButton.myMeshAnimator;
					var olympusSelectTween = TweenUtils.createNewTween_Select(olympusMeshAnimator);
					ni.tween.TweenManager.addTween(olympusSelectTween);
					olympicVillageButton.addDestroyHandler(delegate {
						if (olympusMeshAnimator.isAlive()) {
							olympusSelectTween.setEnabled(false);
							olympusSelectTween.destroy();
						}
					});
				}
			});
        }
	}

	protected override void setLevelButtonState(NIButtonMesh b) {
		base.setLevelButtonState(b);
		// The name prefix PlayLevelButton is 15 characters, so PlayLevelButton7 gives 7. A name
		// that does not parse leaves 0, and the button gets no extra setup.
		string levelNumStr = b.name.Substring(15);
		int levelNum = 0;
		int.TryParse(levelNumStr, out levelNum);
		if (levelNum > 0) {
			// The button for the level to play swaps to the hermes icon and keeps its original
			// mesh on a child clone just in front of it in z. The clone's hover collider is
			// cleared and its state mirrors the button's.
			if (levelNum == myLevelToPlay) {
				var cloneButton = createObject<NIButtonMesh>(null);
	    		cloneButton.setMesh(b.getResName());
	    		cloneButton.clearHoverCollider();
	    		b.setMesh(str_hermesMapIco);
				b.addChild(cloneButton, new Vector3(0f, 0f, 0.001f));
				b.addOnSetStateDelegate(delegate(NIButtonStates previousState, NIButtonStates currentState) {
					cloneButton.setState(currentState);
				});
				// The highlight is created in a UI job. It goes on the back map slightly left of
				// and 0.45 below the button, scaled 1.2, with its click action disabled.
				ProjectContext.jobUIProcessor.addJob(0, delegate {
					Entity highlightEntity = EELevelObject.createEntityForAnimator(HermesMapWindow.str_highlightName, SystemStrings.str_idle0);
					highlightEntity.getComponent<ClickActionComponent>(ClickActionComponent.ID).setEnabled(false);
					TransformDataComponent transformData = b.TransformDataComponent;
					TransformDataComponent highlightTransformData = highlightEntity.getComponent<TransformDataComponent>(TransformDataComponent.ID);
					myBackMap.addChild(
						highlightTransformData.getGameObject(),
						new Vector3(transformData.x - 0.02f, transformData.y - 0.45f, transformData.z + 0.001f)
					);
					highlightEntity.getComponent<TransformDataComponent>(TransformDataComponent.ID).setScale(1.2f, 1.2f);
				}, "highlight button", false, 0);
			} else {
				// Levels after the first not passed one are locked, with their level text and
				// stars hidden, unless a collectors build has all levels unlocked.
				if (levelNum > myFirstNotPassedLevel) {
					if (!(ConfigurationContext.isCollectorsBuild() && ConfigurationContext.isAllLevelsUnlocked())) {
				    	b.setMesh(mapIconLocked);
						b.setEnabled(false);
			            BaseObject completedText = b.getChildByName("PlayLevelText" + EELevelObject.getLevelTitle(levelNum).ToString());
			            if (completedText != null) {
			                completedText.setActive(false);
			            }
			            BaseObject starsSprite = b.getChildByName("starsIcon");
			            if (starsSprite != null) {
			                starsSprite.setActive(false);
			            }
					}
				}
			}
			// Hover first hides the popup, then shows it again for this level at z 100, raised 0.7
			// for the hermes icon button. Nothing shows once play has been pressed.
			b.addOnHoverEnterDelegate(delegate{
				myMapInfoPopup.hidePopup(true);
				if (myIsPlayButtonPressed == false) {
					myMapInfoPopup.setTexts(levelNum);
					myTransformForPopup = b._sys_transform;
					var pos = b._sys_transform.position;
					isHermesButton = HermesMapWindow.str_hermesMapIco == b.getResName();
					if (isHermesButton) {
						myMapInfoPopup.showPopup(new Vector3(pos.x, pos.y + 0.7f, 100), -1);
					} else {
						myMapInfoPopup.showPopup(new Vector3(pos.x, pos.y, 100), -1);
					}
				}
			});
			b.addOnHoverLeaveDelegate(delegate{
				myMapInfoPopup.hidePopup(false);
			});
		}
	}

    protected override void setStars(NIButtonBaseMesh button, int levelNum) {
        string levelStarsStr = "_STARS_LEVEL_" + levelNum.ToString();
        // The key is the gameplay mode name followed by _STARS_LEVEL_ and the level number, for
        // level 4 ending in _STARS_LEVEL_4. A null mode gives an empty prefix, and the stored star
        // count selects the frame of the stars icon.
        int playerLevelStars = ProjectContext.userProfileManager.getInt(ProjectContext.getGameplayMode()?.ToString() + levelStarsStr);
        MeshAnimatorObject starsAnimObj = button.getChildByName<MeshAnimatorObject>("starsIcon");
        if (starsAnimObj != null) {
        	starsAnimObj.setFrame(playerLevelStars);
        }
    }

	protected override void setLogoPosition() {
		HermesUIHelper.setLogoPosition(getLogo());
	}

	/// <summary>
	/// After a resize the panel and bottom bar are laid out again, and the map scrolls back to the
	/// level to play.
	/// </summary>
	protected override void onChangeScreenSize(ChangeScreenSizeEvent evt) {
		base.onChangeScreenSize(evt);
		myFaithInGodsPanel.setPosition();
		HermesUIHelper.setMapBottomPanelPositionAndSize(myButtonsBack0, myInfoText);
		initBack();
	}

	protected override void onUpdateEvent() {
		base.onUpdateEvent();
		// The popup is moved every frame to follow the hovered button as the map scrolls, and the
		// camera's horizontal limits are passed along with the position.
		if (myMapInfoPopup != null && myMapInfoPopup.isActiveDeeply()) {
			Vector3 pos = myTransformForPopup.position;
			if (isHermesButton) {
				myMapInfoPopup.setPosition(new Vector3(pos.x, pos.y + 0.7f, 100f), CameraUtils.getMinX(), CameraUtils.getMaxX());
			} else {
				myMapInfoPopup.setPosition(new Vector3(pos.x, pos.y, 100f), CameraUtils.getMinX(), CameraUtils.getMaxX());
			}
		}
	}

	private void initBack() {
		int levelNum = LogicHelper.getLevelToPlay();
		NIButtonMesh targetLevelBtn = getChildByName<NIButtonMesh>("PlayLevelButton" + levelNum.ToString());
		if (targetLevelBtn != null) {
			// The layer is offset by the negated local position of the button, so a button at (3,
			// -1) gives a layer position of (-3, 1). Without that button the layer goes to the
			// origin.
			setScrollableLayerPosition(-targetLevelBtn.transform.localPosition.x, -targetLevelBtn.transform.localPosition.y);
		} else {
			setScrollableLayerPosition(0, 0);
		}
	}
}

/// <summary>
/// Carries no data. The map window listens for it to re-enable the collection button.
/// </summary>
public class AdditionalMapWindowClosedEvent : AbstractEvent {
	
}
}
