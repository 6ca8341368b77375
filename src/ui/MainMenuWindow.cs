/*
 * Builds the main menu screen. It finds named child buttons and texts, wires clicks and hover
 * tooltips, and runs the one-time unlocking animation for the extra map. onCreated runs every
 * setup step in a fixed order. It then listens for authorisation, option changes and popup-hide
 * events to refresh the greeting, the mode label and the lock. One static LobbyInfoPopup is shared
 * by all hover handlers and is shown only through showGameplayModesTooltip, which stays silent
 * while the lock animation plays. Play-mode buttons are matched to their hover handlers by
 * position in two lists, so the order in which handlers are registered matters.
 */
using System;
using System.Collections.Generic;
using ni.animation.mesh;
using ni.camera;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.tutorial;
using ni.ui;
using ni.utils.math;
using ni.utils.str;

namespace hermes.ui {
    public class MainMenuWindow : UIWindowBase {
        private NIButtonMesh myExitButton;
        private NIButtonMesh myDebugMapButton;
        private TextObjectTMP myUserName;
        
        private NIButtonMesh myPlayButton;
        private NIButtonMesh myPlayButtonExtra;
        private NIButtonMesh myOptionsButton;
        private MeshAnimatorObject myPlayButtonExtraLocker;
        
        private TextObjectTMP myGameplayModeText;
        private NIButtonMesh myChangeGameplayModeButton0;
        private NIButtonMesh myChangeGameplayModeButton1;
        public static readonly Str str_NewbieModeButtonName  = Str.create("NewbieModeButton");
        public static readonly Str str_ExpertModeButtonName = Str.create("ExpertModeButton");
        public static readonly Str str_RelaxModeButtonName = Str.create("RelaxModeButton");
        public static readonly Str str_helloPlayerKey = Str.create("%hello_player%");

        /// <summary>
        /// Static, so one tooltip popup outlives this window and is reused by later main menus. It
        /// is created on the first onCreated and added to the main container, not to this window.
        /// </summary>
        private static LobbyInfoPopup myGameplayModesTooltip;
        /// <summary>
        /// Set from the start of the lock sequence until the locker fade ends. While it is set,
        /// showGameplayModesTooltip returns without showing anything, and the options handler
        /// leaves the fade tween alone.
        /// </summary>
        private bool isShowingLockAnimation;
        
        /// <summary>
        /// Every hover-enter handler added in this window, in registration order.
        /// lockAllPlayModeButtons reads the tail of this list, so the play-mode handlers must be
        /// the last ones appended.
        /// </summary>
        private readonly List<EventCallback.EventHandler> myHoverEnterDelegateList = new List<EventCallback.EventHandler>();
        /// <summary>
        /// Play-mode buttons, in the same order as their handlers at the end of
        /// myHoverEnterDelegateList.
        /// </summary>
        private readonly List<NIButtonMesh> myPlayModeButtonList = new List<NIButtonMesh>();

        /// <summary>
        /// Fades the locker from alpha 1 to 0, and its completion ends the lock sequence. It is
        /// built once and then reset for each reuse.
        /// </summary>
        private QuickAnimation myExtraUnlockingTween1;
        /// <summary>
        /// Scales the locker from 1 to 1.3 alongside the fade, and is stopped when the fade
        /// completes.
        /// </summary>
        private QuickAnimation myExtraUnlockingTween2;

        /// <summary>
        /// Seconds used by both locker tweens, so the fade and the scale finish together.
        /// </summary>
        private const float removeLockerTweensDuration = 3f; 

        /// <summary>
        /// Opened when the lock sequence starts. While it is non-null, setupExtraMapLock returns
        /// early, so the sequence cannot start a second time.
        /// </summary>
        private FogScreen myFogScreen;

        protected override void onCreated() {
            base.onCreated();

            // Offline users get a menu with every button disabled. The
            // FinishUserAuthorisationEvent handler below turns them back on.
            if (!BootManager.userProfile.isOnline()) {
                setAllButtonsEnabled(false);
            }
        
    
            BootManager.eventManager.fireEvent(new ActionEvent("mainMenuWindowCreated"));
            // Lets other code close the shared tooltip at once.
            listenEvents<MainMenuHidePopupEvent>(evt => {
                if (myGameplayModesTooltip != null) {
                    myGameplayModesTooltip.hidePopup(true);
                }
            });

            // A changed option can change the mode. An old fade that has ended is stopped and
            // dropped so setupExtraMapLock builds a fresh one; one still running is left to end, as
            // its completion clears the flag, the fog and the scale tween. The mode label is
            // refreshed.
            listenEvents<GameOptionsChangedEvent>(evt => {
                if (myExtraUnlockingTween1 != null && !isShowingLockAnimation) {
                    QuickAnimationManager.forceStopAnimation(myExtraUnlockingTween1);
                    myExtraUnlockingTween1.destroy(false);
                    myExtraUnlockingTween1 = null;
                }

                setupExtraMapLock();
                if (myGameplayModeText != null) {
                    myGameplayModeText.setText("%" + BootManager.getGameplayMode().String + "_mode%", "");    
                }
                
            });

            // Runs when sign-in completes. It shows the greeting with the fetched name, re-applies
            // the text material's stencil values, re-enables all buttons and sets tutorial
            // permissions, matching what online users get at creation.
            listenEvents<FinishUserAuthorisationEvent>(evt => {

                string userName = BootManager.userProfile.provideUserName();
                setUserName(userName);
                myUserName.setActive(true);
                myUserName.getTextMesh().fontSharedMaterial.SetFloat("_Stencil", 0.0f); 
                myUserName.getTextMesh().fontSharedMaterial.SetFloat("_StencilComp", 3); 
                setAllButtonsEnabled(true);

                LogicHelper.setTutorialsPermissions();
            });

        
            // The order of these calls matters. setupPlayButtons and the hover zone add their
            // handlers before the three setupPlayModeButton calls, which leaves the play-mode
            // handlers last in myHoverEnterDelegateList.
            setupExitButton();
            
            setupOptionsButton();
            setupDebugMapButton();
            
            setupUserName();
            
            setupGameplayModeText();
            setupChangeGameplayModeButtons();
            
            setupPlayButtons();


            // Button for Info about Gameplay Mode
            MeshAnimatorObject gameplayModeHoverZone =
                getChildByName<MeshAnimatorObject>("GameplayModeHoverZone");
            // The hover zone is optional. Its tooltip key is built when the hover happens, so it
            // follows mode changes.
            if(gameplayModeHoverZone != null){
                var gameplayModeHoverZoneDelegate = new EventCallback.EventHandler(
                    () => {
                        showGameplayModesTooltip("%" + BootManager.getGameplayMode().String + "_mode_desc%");
                    }
                );
                gameplayModeHoverZone.addOnHoverEnterDelegate(gameplayModeHoverZoneDelegate);
                myHoverEnterDelegateList.Add(gameplayModeHoverZoneDelegate);
                gameplayModeHoverZone.addOnHoverLeaveDelegate(() => { 
                    if (myGameplayModesTooltip != null) {
                        myGameplayModesTooltip.hidePopup(false);
                    }
                }
                );   
            }
            
 
            
            // Offline users get these permissions later, from the authorisation handler.
            if (BootManager.userProfile.isOnline()) {
                LogicHelper.setTutorialsPermissions();
            }
            
            // Buttons for new Modes
            setupPlayModeButton(str_NewbieModeButtonName, "%newbie_mode_desc%", HermesStrings.str_newbie);
            setupPlayModeButton(str_ExpertModeButtonName, "%expert_mode_desc%", HermesStrings.str_expert);
            setupPlayModeButton(str_RelaxModeButtonName, "%relax_mode_desc%", HermesStrings.str_relax);
            
            // Only the first main menu creates the popup. Later ones reuse the static instance and
            // just hide it.
            if (myGameplayModesTooltip == null) {
                myGameplayModesTooltip = createObject<LobbyInfoPopup>(null, true);
                myGameplayModesTooltip.initialize(ScreenSizeHelper.getSizeX(), ScreenSizeHelper.getSizeY(), 0.25f);
                BootManager.addToMainContainer(myGameplayModesTooltip);
            }
            myGameplayModesTooltip.hidePopup(true);

            // Hides the shared popup when this window goes, because the popup is not destroyed
            // along with it.
            addDestroyHandler(() => myGameplayModesTooltip.hidePopup(true));
            
            // Looked up after setupPlayButtons, so setupExtraMapLock runs with the extra play
            // button already known.
            myPlayButtonExtraLocker = getChildByName<MeshAnimatorObject>("PlayButtonExtraLocker");
            setupExtraMapLock();
        }

        /// <summary>
        /// Sets up the plain and extra play buttons. Each click hides the tooltip, sets the
        /// extra-mode flag and disables every button, so no second choice can follow.
        /// </summary>
        private void setupPlayButtons() {
            myPlayButton = getChildByName<NIButtonMesh>("PlayButton");
            
            if (myPlayButton != null) {
                myPlayButton.addListener(_ => {
                    myGameplayModesTooltip.hidePopup(true);
                    LogicHelper.setExtraMode(false);
                    setAllButtonsEnabled(false);
                });
                var hoverEnter = new EventCallback.EventHandler(() => {
                    showGameplayModesTooltip("%play_button_desc%");
                });
                myPlayButton.addOnHoverEnterDelegate(hoverEnter);
                myHoverEnterDelegateList.Add(hoverEnter);
                myPlayButton.addOnHoverLeaveDelegate(() => {
                        myGameplayModesTooltip.hidePopup();
                    }
                );   
            }
            
            myPlayButtonExtra = getChildByName<NIButtonMesh>("PlayButtonExtra");
            if (myPlayButtonExtra != null) {
                
                // A click does nothing while extra mode is unavailable. Otherwise it also fires
                // the event that moves from the lobby to the extra map.
                myPlayButtonExtra.addListener(_ => {
                    if (LogicHelper.isExtraModeAvailable()) {
                        myGameplayModesTooltip.hidePopup(true);
                        LogicHelper.setExtraMode(true);
                        setAllButtonsEnabled(false);
                        
                        BootManager.eventManager.fireEvent(new ActionEvent("GOTO_EXTRA_MAP_FROM_LOBBY"));
                    }
                });

                // The availability check runs at hover time, so the tooltip tells whether the
                // extra map is open or still locked.
                var hoverEnter = new EventCallback.EventHandler(() => {
                    if (LogicHelper.isExtraModeAvailable()) {
                        showGameplayModesTooltip("%play_button_extra_desc%");
                    } else {
                        showGameplayModesTooltip("%collector_lock_desc%");
                    }
                });
                
                myPlayButtonExtra.addOnHoverEnterDelegate(hoverEnter);
                myHoverEnterDelegateList.Add(hoverEnter);
                myPlayButtonExtra.addOnHoverLeaveDelegate(() => {
                        myGameplayModesTooltip.hidePopup();
                    }
                );   
            }
            
        }
        
        /// <summary>
        /// Two arrows step through the mode list and wrap around at the ends: button 0 goes back
        /// and button 1 goes forward. With three modes, index 0 going back gives index 2, and index
        /// 2 going forward gives 0.
        /// </summary>
        private void setupChangeGameplayModeButtons() {
            myChangeGameplayModeButton0 = getChildByName<NIButtonMesh>("ChangeGameplayModeButton0");
            if (myChangeGameplayModeButton0 != null) {
                myChangeGameplayModeButton0.addListener(_ => {
                    int currentGameplayModeIndex = BootManager.getGameplayModeIndex();
                    Str nextMode;
                    if (currentGameplayModeIndex <= 0) {
                        nextMode = BootManager.getGameplayModeByIndex(BootManager.getGameplayModesAmount() - 1);
                    } else {
                        nextMode = BootManager.getGameplayModeByIndex(currentGameplayModeIndex - 1);
                    }
                    // The label is updated here directly after the new mode is set.
                    BootManager.setGameplayMode(nextMode);
                    
                    if (myGameplayModeText != null) {
                        myGameplayModeText.setText("%" + nextMode.String + "_mode%", "");    
                    }
                });
            }
            
            myChangeGameplayModeButton1 = getChildByName<NIButtonMesh>("ChangeGameplayModeButton1");
            if (myChangeGameplayModeButton1 != null) {
                myChangeGameplayModeButton1.addListener(_ => {
                    int currentGameplayModeIndex = BootManager.getGameplayModeIndex();
                    Str nextMode;
                    if (currentGameplayModeIndex >= BootManager.getGameplayModesAmount() - 1) {
                        nextMode = BootManager.getGameplayModeByIndex(0);
                    } else {
                        nextMode = BootManager.getGameplayModeByIndex(currentGameplayModeIndex + 1);
                    }
                    BootManager.setGameplayMode(nextMode);
                    
                    if (myGameplayModeText != null) {
                        myGameplayModeText.setText("%" + nextMode.String + "_mode%", "");    
                    }
                });
            }
        }
        
        private void setupGameplayModeText() {
            myGameplayModeText = getChildByName<TextObjectTMP>("GameplayModeText");
            if (myGameplayModeText != null) {
                // The mode label is the locale key "%<mode>_mode%".
                myGameplayModeText.setText("%" + BootManager.getGameplayMode()?.ToString() + "_mode%", "");
            }
        }

        private void setupUserName() {
    
            myUserName = getChildByName<TextObjectTMP>("UserName");
            
            // Offline users get an empty name, which hides the greeting until authorisation
            // supplies one.
            string name = BootManager.userProfile.isOnline() ? BootManager.userProfile.provideUserName() : string.Empty;
            if (!string.IsNullOrEmpty(name)) {
                setUserName(name);
            }else{
                myUserName.setActive(false);
            }
        }
        
        private void setupDebugMapButton(){

            myDebugMapButton = getChildByName<NIButtonMesh>("DebugMapButton");
            if (!BootManagerFactory.isBuildVersion() && myDebugMapButton != null) {
                myDebugMapButton.setActive(false);
            }

            // Whenever the button exists it ends up inactive, whatever the build type.
            if (myDebugMapButton != null) {
                myDebugMapButton.setActive(false);
            }

        }

        private void setupOptionsButton() {
    
            myOptionsButton = getChildByName<NIButtonMesh>("OptionsButton");
            // Opens the options window behind a fog, with a linear alpha fade-in.
            myOptionsButton.addListener(evt => {
          
                BootManager.windowManager.openWindowWithFog<OptionsWindow>(BaseBootManager.str_DataWindows_options, WindowType.System, Tween.tweenFabricAlpha0To1LinearOut);
            });
        }


        private void setupExitButton() {
        
            myExitButton = this.getChildByName<NIButtonMesh>("ExitButton");
            // Asks before quitting. The confirmation window's action button calls
            // BaseBootManager.quit, and cancelling is left to the window.
            myExitButton.addListener((btn) => {
                if (myGameplayModesTooltip != null) {
                    myGameplayModesTooltip.hidePopup(true);
                }
                ConfirmationWindowMesh exitGameWindow = BootManager.windowManager.openWindowWithFog<ConfirmationWindowMesh>(BootManagerFactory.getExitGameWindowPath(), WindowType.System, null);
                
                exitGameWindow.setFirstText("%EXIT_GAME?%");
                exitGameWindow.setActionButtonText("%YES_BTN%");
                exitGameWindow.setCancelButtonText("%NO_BTN%");
                exitGameWindow.setActionDelegate(new EventCallback.EventHandler(() => BaseBootManager.quit()));
            });
        }

        /// <summary>
        /// Makes the extra-play locker match the current mode, after first resetting it to visible
        /// at full scale and alpha. If extra mode is unavailable, the extra button is disabled. If
        /// the unlock was already shown for this mode, or is skipped in a build, the button is
        /// enabled and the locker hidden. Otherwise the one-time unlock sequence starts.
        /// </summary>
        private void setupExtraMapLock() {
            if (myPlayButtonExtraLocker != null) {
                myPlayButtonExtraLocker.setActive(true);
                myPlayButtonExtraLocker.transform.localScale = UnityEngine.Vector3.one;
                myPlayButtonExtraLocker.setAlpha(1);

                if (LogicHelper.isExtraModeAvailable()) {
                    // The profile key "<mode>_EXTRA_UNLOCKING_SHOWN" is kept per gameplay mode, so
                    // each mode shows the unlock once.
                    if (!BootManager.userProfile
                        .hasValue(BootManager.getGameplayMode()?.ToString() + "_EXTRA_UNLOCKING_SHOWN")) {
                        // Non-build versions always play the sequence. Build versions play it
                        // unless the unlock is marked as skipped.
                        if (!BootManagerFactory.isBuildVersion() || !BootManagerFactory.isExtraUnlockSkipped()) {
                            // An open fog screen means a sequence is already under way, so a
                            // repeat call stops here.
                            if (myFogScreen == null) {
                                myFogScreen = BootManager.windowManager.openWindow<FogScreen>(
                                    Str.create( "Data/Windows/FogScreen"),
                                    WindowType.Popup
                                );
                                // The fog window is opened with its FogSprite child hidden.
                                BaseObject fogSprite = myFogScreen.getChildByName<BaseObject>("FogSprite");
                                if (fogSprite != null) {
                                    fogSprite.setActive(false);
                                }
                                
                                
                            } else return;
                            
                            // Set before the tutorial box appears, so hovering over buttons shows
                            // no tooltip until the fade finishes.
                            isShowingLockAnimation = true;
                            // Runs when the tutorial box closes. It plays the fade and scale
                            // tweens together, then records the profile key so the sequence does
                            // not repeat.
                            EventCallback.EventHandler showAnimation = () => {
                                // The tween objects are built only once. Later runs just reset and
                                // re-register them.
                                if (myExtraUnlockingTween1 == null) {
                                    myExtraUnlockingTween1 = Tween.fadeChild(myPlayButtonExtraLocker, false, 1.0f, 0f, removeLockerTweensDuration);

                                    // When the fade ends, this clears the flag and removes the fog
                                    // and the locker. It then enables and fades in the extra
                                    // button, and stops the scale tween so it does not run on.
                                    myExtraUnlockingTween1.setOnTweenComplete(() => {
                                        
                                        isShowingLockAnimation = false;
                                        myFogScreen.destroy();
                                        myPlayButtonExtraLocker.setActive(false);
                                        
                                        if (myPlayButtonExtra != null) {
                                            MeshAnimator playButtonExtraMeshAnimator = myPlayButtonExtra.myMeshAnimator;
                                            myPlayButtonExtra.setEnabled(true);

                                            QuickAnimation tween = Tween.fadeChild(playButtonExtraMeshAnimator, false);

                                            QuickAnimationManager.registerAnimation(tween);

                                            // If the extra button is destroyed while its fade-in
                                            // tween still lives, the tween is dropped without
                                            // running its completion.
                                            myPlayButtonExtra.addDestroyHandler(() => {
                                                if (playButtonExtraMeshAnimator.isAlive()) {
                                                    tween.removeOnTweenCompleteCallback(false);
                                                    tween.destroy(false);

                                                }
                                            });

                                        }
                                        if (myExtraUnlockingTween2 != null) {
                                            QuickAnimationManager.forceStopAnimation(myExtraUnlockingTween2);
                                            myExtraUnlockingTween2.removeOnTweenCompleteCallback(false);
                                            myExtraUnlockingTween2.destroy(false);
                                            myExtraUnlockingTween2 = null;
                                        }
                                    });

                                    // Stops and drops the fade tween if this window is destroyed
                                    // partway through the sequence.
                                    addDestroyHandler(() => {
                                        if (myExtraUnlockingTween1 != null) {
                                            QuickAnimationManager.forceStopAnimation(myExtraUnlockingTween1);

                                            myExtraUnlockingTween1.destroy(false);

                                        }

                                    });
                                }

                                myExtraUnlockingTween1.resetAnimation();

                                QuickAnimationManager.registerAnimation(myExtraUnlockingTween1);

                                if (myExtraUnlockingTween2 == null) {
                                    myExtraUnlockingTween2 = Tween.animateScale(myPlayButtonExtraLocker.transform, 1f, 1.3f,
                                            false, removeLockerTweensDuration);
                                    addDestroyHandler(() => {
                                        if (myExtraUnlockingTween2 != null) {
                                            QuickAnimationManager.forceStopAnimation(myExtraUnlockingTween2);
                                            myExtraUnlockingTween2.destroy(false);
                                            myExtraUnlockingTween2 = null;
                                        }

                                    });
                                }

                                myExtraUnlockingTween2.resetAnimation();
                                QuickAnimationManager.registerAnimation(myExtraUnlockingTween2);

                                // The key is written when the animation starts and saved at once,
                                // so quitting during the fade still counts the unlock as shown.
                                BootManager.userProfile.setKeyCountValue(
                                    BootManager.getGameplayMode()?.ToString() + "_EXTRA_UNLOCKING_SHOWN",
                                    true);
                                BootManager.userProfile.autoSaveChanges(false);
                            };
                            
                            // The sequence waits for this box to be closed before it animates.
                            AnyClickWindow myLikeTutorialBase;
                            myLikeTutorialBase = BootManager.windowManager.openWindow<AnyClickWindow>(
                                Str.create( "Data/Windows/LikeTutorialBox"),
                                WindowType.System
                            );
                            
                            myLikeTutorialBase.setText("%tutorial_map_0_3%");
                            myLikeTutorialBase.myClosedDelegate = showAnimation.Invoke;
                   
              
                        } else { //Установить разблокированный экстра-мод 
                            myPlayButtonExtra.setEnabled(true);
                            myPlayButtonExtraLocker.setActive(false);
                        }


                    } else { //Установить разблокированный экстра-мод 
                        myPlayButtonExtra.setEnabled(true);
                        myPlayButtonExtraLocker.setActive(false);

                        
                    }
                } else { //Установить недоступный экстра-мод 
                    if (myPlayButtonExtra != null) {
                        myPlayButtonExtra.setEnabled(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Enables or disables every NIButtonMesh child at once. It is used at login and after a
        /// play or extra-play choice.
        /// </summary>
        private void setAllButtonsEnabled(bool isEnabled) {
            forEachChildren<NIButtonMesh>(child => {
                ((NIButtonMesh)child).setEnabled(isEnabled);
                return true;
            }, true);
        }
        
        /// <summary>
        /// Wires one mode button. Hovering shows its description; a click hides the tooltip, sets
        /// the mode and then locks every mode button, so only one choice is made. A missing button
        /// adds neither a handler nor a list entry, which keeps the two lists aligned.
        /// </summary>
        private void setupPlayModeButton(Str buttonName, string buttonText, Str gameplayMode) {
            NIButtonMesh playModeButton = getChildByName<NIButtonMesh>(buttonName.String);
            if (playModeButton != null) {

                playModeButton.addListener(btn => {
                    myGameplayModesTooltip.hidePopup(true);
                    
                    BootManager.setGameplayMode(gameplayMode);
                    
                    lockAllPlayModeButtons();
                });
                
                var playModeButtonDelegate = new EventCallback.EventHandler(
                    () => {
                        showGameplayModesTooltip(buttonText);
                    }
                );
                playModeButton.addOnHoverEnterDelegate(playModeButtonDelegate);
                myHoverEnterDelegateList.Add(playModeButtonDelegate);
                playModeButton.addOnHoverLeaveDelegate(() => {
                        myGameplayModesTooltip.hidePopup();
                    }
                );   
                myPlayModeButtonList.Add(playModeButton);
            }
        }
        
        /// <summary>
        /// Hides the popup first, then sets the new text and shows it again at a fixed position
        /// with a fixed value.
        /// </summary>
        private void showGameplayModesTooltip(string text) {
            if (isShowingLockAnimation) return;
            
            myGameplayModesTooltip.hidePopup(true);
            myGameplayModesTooltip.setTexts(text);
            myGameplayModesTooltip.showPopup(new UnityEngine.Vector3(-3.96f, 1.61f, 0f), 100);
        }
        
        private void lockAllPlayModeButtons() {
            // The play-mode handlers are the last entries, so the first of them sits at Count
            // minus the number of mode buttons. With two play buttons, the hover zone and three
            // mode buttons, that is 6 − 3 = 3, and button i uses handler 3 + i.
            int firstPlayModeDelegateIndex = myHoverEnterDelegateList.Count - myPlayModeButtonList.Count;
            for (int i = 0; i < myPlayModeButtonList.Count; i++) {
                // Removing the hover handler stops tooltips on the buttons that have just been
                // disabled.
                myPlayModeButtonList[i].removeOnHoverEnterDelegate(myHoverEnterDelegateList[firstPlayModeDelegateIndex + i]);
                myPlayModeButtonList[i].setEnabled(false);
            }
        }

        /// <summary>
        /// Fills the placeholder in the localized greeting with the name, preceded by a colour tag,
        /// and then sets the material's stencil values.
        /// </summary>
        public void setUserName(string name) {
            myUserName.setTextAsIs(string.Format(BootManager.localeTable.getLocaleValue(str_helloPlayerKey), 
                                    "<color=#16CDEA>" + name));
            myUserName.getTextMesh().fontSharedMaterial.SetFloat("_Stencil", 0.0f); 
            myUserName.getTextMesh().fontSharedMaterial.SetFloat("_StencilComp", 3); 
            
        }
        
        public void setUserNamePosition() {
            if (myUserName != null) {
                UnityEngine.Vector3 position = myUserName.transform.localPosition;
                // At 4:3 or narrower, the name sits 2.16 units left of the camera's right edge; on
                // wider screens it sits 2.6 units left. y and z are kept. With a max X of 6, x
                // becomes 3.84 or 3.4, rounded to two digits.
                if (CameraUtils.getAspect() <= CameraUtils.ASPECT_4_BY_3) {
                    myUserName.transform.localPosition = new UnityEngine.Vector3(NIMathUtils.roundXdigits(CameraUtils.getMaxX() - 2.16f, 2),
                                                                position.y,
                                                                    position.z);
                } else {
                    myUserName.transform.localPosition = new UnityEngine.Vector3(NIMathUtils.roundXdigits(CameraUtils.getMaxX() - 2.6f, 2),
                                                                    position.y,
                                                                        position.z);
                }
            }
        }

        protected override void setLogoPosition() {
            HermesUIHelper.setMainMenuLogoPosition(getLogo());
        }
    }
}
