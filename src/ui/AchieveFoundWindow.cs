/*
 * Shows one queued achievement at a time as a modal popup. A queue job, started by
 * "gameplay:started" or "showAchieveWindow", shows the next achievement from AchieveManager only
 * when no popup is up, the game is not paused and no tutorial is active, and it cancels itself
 * once the queue is empty. showAchieve opens the fog, stops manuscript execution, pauses the game
 * and schedules an auto-close job; cancelShow undoes all of that. The shown flag and both job
 * handles are static, so all instances share them.
 */
using ni.animation.mesh;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.jobexecutor;
using ni.manuscript;
using ni.math;
using ni.ui;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
    public class AchieveFoundWindow : UIWindowBaseObject
    {
        /// <summary>
        /// Set by showAchieve and cleared by cancelShow. The queue job checks it, so a new
        /// achievement is never shown over an open one.
        /// </summary>
        static bool isWindowShown;

        /// <summary>
        /// Base position for the slide-in tween, which moves only the y value relative to this
        /// offset.
        /// </summary>
        public Vector3 myPositionOffset = Vector3.zero;

        /// <summary>
        /// Shared job handles; null means no job of that kind is scheduled.
        /// </summary>
        static Job myShowQueueJob;
        static Job myCancelShowAchieveTooltipJob;

        MeshAnimatorObject myAchieveIcon;

        TextObjectTMP myAchieveName;
        TextObjectTMP myAchieveDescription;
        string myCollectedString;

        ni.tween.Tween myTween1;
        ni.tween.Tween myTween2;

        private IListenerHolder myActionEventListenerHolder;        

        protected override void onCreated()
        {
            base.onCreated();

            myAchieveName = getChildByName<TextObjectTMP>("AchieveName");
            myAchieveDescription = getChildByName<TextObjectTMP>("AchieveDescription");
            myAchieveIcon = getChildByName<MeshAnimatorObject>("AchieveIcon");            

            NIButtonMesh okbutton = getChildByName<NIButtonMesh>("OkButton");
            okbutton.addListener(btn =>
            {
                cancelShow();
            });

            myActionEventListenerHolder = myApplication.myEvents.registerListener<ActionEvent>((evt) =>
            {
                switch (evt.ACTION)
                {
                    // The existing job is dropped first because createShowJob does nothing while a
                    // handle is set, so this forces a fresh job.
                    case "gameplay:started":
                        destroyShowJob();
                        createShowJob();
                        break;
                    case "showAchieveWindow":
                        createShowJob();
                        break;
                    // On level completion an open popup is closed from a zero-delay job.
                    case "levelCompleted":
                        myApplication.myJobExecutor.execute(0, new R(() =>
                        {
                            cancelShow();
                        }),
                        "CancelShowAchieveFoundWindowJob", false);
                        break;
                }
            });

            // The show job handle is static, so destroying one window also cancels the queue job
            // any other instance relies on.
            addDestroyHandler(new HookHandler(() =>
            {
                if (myTween1 != null)
                    myTween1.destroy();
                if (myTween2 != null)
                    myTween2.destroy();

                myActionEventListenerHolder.unlisten();
                destroyShowJob();

            }), null);
        }

        /// <summary>
        /// Does nothing while a queue job is already scheduled, so repeated requests never stack
        /// jobs.
        /// </summary>
        private void createShowJob()
        {
            if (myShowQueueJob == null)
            {
                myShowQueueJob = myApplication.myGlobalJobExecutor.execute(2500, new R(() =>
                {
                    if (!isWindowShown && !GeneralUtils.isGamePaused() && !TutorialManager.isTutorialActive())
                    {
                        if (AchieveManager.isShowQueueEmpty())
                        {
                            destroyShowJob();
                            return;
                        }

                        showAchieve(AchieveManager.getAchieveToShow());
                    }
                }),
                "ShowAchievesQueueJob", true);
            }
        }

        /// <summary>
        /// Clearing the handle lets createShowJob schedule again later.
        /// </summary>
        private void destroyShowJob()
        {
            myApplication.myGlobalJobExecutor.cancelJob(myShowQueueJob);
            myShowQueueJob = null;
        }

        /// <summary>
        /// Each show starts at scale 0.6 and with y offset -0.3, grows to 1.06 and settles back to
        /// 1 while sliding up to myPositionOffset. The tweens are built once and restarted on later
        /// shows.
        /// </summary>
        protected override void onShow()
        {
            transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
            transform.translateControl(-0.3f);

            if (myTween1 == null)
            {
                ni.tween.Tween[] scaleTweens = new ni.tween.Tween[]
                    {
                    new Vector1Tween(0.5f, 0.6f, 1.06f, new ni.math.QuadEaseOut(), (value) =>
                    {
                        float val = (float)value;
                        transform.localScale = new Vector3(val, val, transform.localScale.z);
                    }),
                    new Vector1Tween(0.1f, 1.06f, 1, new ni.math.CubicEaseIn(), (value) =>
                    {
                        float val = (float)value;
                        transform.localScale = new Vector3(val, val, transform.localScale.z);
                    })
                    };

                myTween1 = new ni.tween.TweenSequence(scaleTweens);
            }
            myTween1.start();
            ni.tween.TweenManager.addTween(myTween1);

            if (myTween2 == null)
            {
                myTween2 = new Vector1Tween(0.5f, -0.3f, 0, null, (value) =>
                {
                    transform.localPosition = new Vector3(myPositionOffset.x, myPositionOffset.y + (float)value, myPositionOffset.z);
                });
            }
            myTween2.start();
            ni.tween.TweenManager.addTween(myTween2);
        }

        /// <summary>
        /// Tweens are only removed from the manager here and kept for reuse; they are destroyed in
        /// the destroy handler.
        /// </summary>
        protected override void onHide()
        {
            if (myTween1 != null)
                ni.tween.TweenManager.removeTween(myTween1);
            if (myTween2 != null)
                ni.tween.TweenManager.removeTween(myTween2);
        }

        public void showAchieve(Achieve achieve)
        {
            TutorialManager.openFogScreen();
            ManuscriptEngine.allowExecution(false);
            GeneralUtils.setGamePaused(true);
            myAchieveName.setText(achieve.getNameKey());
            myAchieveDescription.setText(achieve.getDescriptionKey());
            if (myAchieveIcon != null)
            {
                myAchieveIcon.setMesh(achieve.getIcon());
            }
            myApplication.myAnalyticsManager.trackEvent("achiev_recieved", false, 8, false);
            showNow();
            isWindowShown = true;
            // Any pending auto-close from an earlier achievement is cancelled, so only one timer
            // can close the popup.
            if (myCancelShowAchieveTooltipJob != null)
                myApplication.myJobExecutor.cancelJob(myCancelShowAchieveTooltipJob);
            myCancelShowAchieveTooltipJob = myApplication.myJobExecutor.execute((int)ni.debug.DebugConsts.secondsForAchieveTooltip, new R(() =>
            {
                cancelShow();
            }),
                "CancelShowAchieveTooltipJob", false);
        }

        /// <summary>
        /// Does nothing unless a popup is shown, so the OK button, the timer and level completion
        /// can all call it without undoing the pause twice.
        /// </summary>
        public void cancelShow()
        {
            if (isWindowShown)
            {
                TutorialManager.closeFogScreen();
                if (myCancelShowAchieveTooltipJob != null)
                {
                    myApplication.myJobExecutor.cancelJob(myCancelShowAchieveTooltipJob);
                    myCancelShowAchieveTooltipJob = null;
                }
                hideNow();
                isWindowShown = false;
                GeneralUtils.setGamePaused(false);
                ManuscriptEngine.allowExecution(true);
            }
        }
    }
}
