/*
 * Positions logos, bottom buttons and bottom panels against the camera's edges, and runs a pooled
 * effect of pulsing circles under game entities. The positioning methods change only x positions
 * and panel widths, keeping y and z, and the logo and button methods round x to two digits. The
 * circle effect schedules runner jobs that take a circle from a per-colour pool, attach it to the
 * entity's game object, tween it, and after the fade return it to the pool under a hidden holder.
 * The repeating job and the click listener are kept on the entity's blackboard so a later call can
 * remove them, and a level-unload listener returns every circle still out of the pool.
 */
using System;
using System.Collections.Generic;
using ni.animation.anima2d;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.based.utils;
using ni.ui;
using ni.camera;
using ni.game.logic;
using ni.ui.screens_trans;
using ni.unity.tween.unity3d;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using ni.game.gameresources;
using ni.animation.mesh;
using ni.utils.calc;
using ni.utils.pattern;
using UnityEngine;

namespace hermes.ui
{
    public static class HermesUIHelper
    {
        /// <summary>
        /// Blackboard keys under which addCirclesEffect stores the repeating circle job and the
        /// stop-on-click listener, so removeCirclesEffect can find them on the same entity.
        /// </summary>
        static readonly Str str_otherCirclesRunnerJob = Str.create("otherCirclesRunnerJob");
        static readonly Str str_circlesClickListener = Str.create("circlesClickListener");

        /// <summary>
        /// Parent for circles sitting in the pool; created on the first free and set inactive, so
        /// circles moved under it stop showing.
        /// </summary>
        private static BaseObject myCirclesHolder;

        /// <summary>
        /// Set by the first addCirclesEffect call and kept for all later ones, so only one unload
        /// handler is registered.
        /// </summary>
        private static IListenerHolder myLevelUnloadedListener;

        static readonly Vector3 circlePosition = new Vector3(0, 0, 0.0003f);

        static readonly Str str_resourceRed = Str.create("highlight2");
        static readonly Str str_resourceGreen = Str.create("highlight1");
        static readonly Str str_resourceBlue = Str.create("highlightblue");

        /// <summary>
        /// Idle circles keyed by colour; the key is recovered from a circle's name when it is
        /// freed, so names and keys must match.
        /// </summary>
        static readonly Map<Str, Stack<MeshAnimator>> myCirclesPool = new Map<Str, Stack<MeshAnimator>>();
        /// <summary>
        /// Circles taken from the pool and not yet freed; the level-unload handler walks this list
        /// to return them all.
        /// </summary>
        static readonly List<MeshAnimator> myUsedCircles = new List<MeshAnimator>();

        /// <summary>
        /// Reapplied on every run, since a pooled circle comes back with whatever scale its last
        /// scale tween left.
        /// </summary>
        static readonly Vector3 defaultCircleScale = new Vector3(1f, 0.5f, 1f);

        /// <summary>
        /// Default for circlesCount, so an effect without an explicit count keeps pulsing for
        /// 100500 circles unless it is removed.
        /// </summary>
        public const int maxCirclesCount = 100500;

        /// <summary>
        /// Puts the logo's centre half its width plus 1.5 right of the camera's left edge; e.g.
        /// getMinX -8.89 and width 4 give -8.89 + 2 + 1.5 = -5.39.
        /// </summary>
        public static void setMainMenuLogoPosition(MeshAnimatorObject logo)
        {
            if (logo != null)
            {
                var pos = logo.transform.localPosition;

                // 1.5f is our left indent.
                logo.transform.localPosition =
                    new Vector3(NIMathUtils.roundXdigits(CameraUtils.getMinX() + logo.getBoundsSize().x / 2 + 1.5f, 2),
                        pos.y, pos.z);
            }
        }

        /// <summary>
        /// Same as setMainMenuLogoPosition without the 1.5 indent, so the logo's centre sits half
        /// its width from the left edge.
        /// </summary>
        public static void setLogoPosition(MeshAnimatorObject logo)
        {
            if (logo != null)
            {
                var pos = logo.transform.localPosition;

                logo.transform.localPosition =
                    new Vector3(NIMathUtils.roundXdigits(CameraUtils.getMinX() + logo.getBoundsSize().x / 2, 2), pos.y,
                        pos.z);
            }
        }

        /// <summary>
        /// Uses a fixed 2.38 offset from the left edge, whatever the logo's size.
        /// </summary>
        public static void setSmallLogoPosition(MeshAnimatorObject logo)
        {
            if (logo != null)
            {
                var pos = logo.transform.localPosition;

                logo.transform.localPosition = new Vector3(NIMathUtils.roundXdigits(CameraUtils.getMinX() + 2.38f, 2),
                    pos.y,
                    pos.z);
            }
        }

        /// <summary>
        /// Widens part 2 of the background to fit the text, with a floor taken from the camera
        /// width, then shifts background and text by half the resulting window width. Nothing
        /// happens when either argument is null.
        /// </summary>
        public static void setBottomPanelPositionAndSize(Multiline backgroundMultiline, TextObjectTMP infoText,
            float minPartWidth = -1f)
        {
            if (backgroundMultiline != null && infoText != null)
            {
                if (minPartWidth < 0)
                {
                    // A negative value means no floor was passed; e.g. getMaxX16x9 of 10 gives (10
                    // - 8.32) * 2 = 3.36.
                    minPartWidth = (CameraUtils.getMaxX16x9() - 8.32f) * 2;
                }

                // The text width minus 5.6 wins when it is larger; text 12 wide against a 3.36
                // floor gives 6.4.
                float partWidth = Math.Max(infoText.getTextWidth() - 5.6f, minPartWidth);
                backgroundMultiline.setPartWidth(2, partWidth);
                // Applied before getWindowWidth is read, so the width used below includes the new
                // part size.
                backgroundMultiline.applyModifications();

                // The background moves left by half its width in world space and the text right by
                // the same amount in local space.
                backgroundMultiline.transform.position =
                    backgroundMultiline.transform.position.withX(-backgroundMultiline.getWindowWidth() / 2f);
                infoText.transform.localPosition = infoText.transform.localPosition.withX(backgroundMultiline.getWindowWidth() / 2f);
            }
        }

        /// <summary>
        /// Keeps y and z and places x 1.6 inside the camera's left edge.
        /// </summary>
        public static void setLeftBottomButtonPosition(NIButtonMesh button)
        {
            if (button != null)
                {
                    var pos = button.transform.localPosition;
                    button.transform.localPosition =
                            new Vector3(
                                        NIMathUtils.roundXdigits(CameraUtils.getMinX() + 1.6f, 2),
                                        pos.y,
                                        pos.z);
                }
        }

        /// <summary>
        /// Mirror of setLeftBottomButtonPosition: x is 1.6 inside the right edge.
        /// </summary>
        public static void setRightBottomButtonPosition(NIButtonMesh button)
        {
            if (button != null)
            {
                var pos = button.transform.localPosition;
                button.transform.localPosition =
                        new Vector3(
                                    NIMathUtils.roundXdigits(CameraUtils.getMaxX() - 1.6f, 2),
                                    pos.y,
                                    pos.z);
            }
        }

        /// <summary>
        /// Stops further circles and the click listener for the entity. Circles already running
        /// keep their scheduled fade jobs and return to the pool by themselves.
        /// </summary>
        public static void removeCirclesEffect(Entity entity)
        {
            // Reads the job stored by addCirclesEffect; when only one circle was requested nothing
            // was stored and no job is removed.
            var oldCircleRunnerJob = (RunnerJob)EntityUtils.getObjectFromBlackboard(entity, str_otherCirclesRunnerJob);

            if (oldCircleRunnerJob != null)
            {
                Manager.runners.removeRunnerJob(oldCircleRunnerJob);
            }

            // A stop-on-click listener goes with its effect, so it cannot remove a later one.
            var oldClickListener = (IListenerHolder)EntityUtils.getObjectFromBlackboard(entity, str_circlesClickListener);
            if (oldClickListener != null)
            {
                oldClickListener.unlisten();
            }
        }

        /// <summary>
        /// Starts the pulsing circles under the entity's game object: one at once, then one every 800
        /// ms until circlesCount circles in total have run. Null colour means green.
        /// </summary>
        public static void addCirclesEffect(Entity entity, Str circlesColor = null, int circlesCount = maxCirclesCount, bool stopOnClick = false)
        {
            if (circlesColor == null)
            {
                circlesColor = SystemStrings.str_green;
            }

            removeCirclesEffect(entity); // remove any currently running effect first of all

            // Captured by the delegates, which call getGameObject each time they fire, so each
            // circle goes under the object current at that moment.
            var positionComponent = entity.getComponent<ADBasedPropertyComponent>(ADBasedPropertyComponent.TYPE);

            // animate first circle immediately
            Manager.runners.addRunnerJob(
                delay: 0, stepHandler: delegate { _runCircle(positionComponent.getGameObject(), circlesColor); }, id: "FirstCircleRunnerJob");

            if (circlesCount > 1)
            {
                // Repeats circlesCount - 1 times because the first circle came from the job above;
                // circlesCount 3 gives one circle at once and two more from this job.
                var runnerJob = Manager.runners.addRunnerJob(delay: 800,
                    stepHandler: delegate { _runCircle(positionComponent.getGameObject(), circlesColor); }, id: "OtherCirclesRunnerJob",
                    isRepeating: true, numberOfRepeat: circlesCount - 1);

                EntityUtils.setBlackboardValue(entity, str_otherCirclesRunnerJob, runnerJob);
            }

            if (stopOnClick)
            {
                // Declared before assignment so the delegate can unlisten its own holder. Any
                // MouseClickEvent triggers it; the event's contents are not checked.
                IListenerHolder mouseClickListener = null;
                mouseClickListener = Manager.eventDispatcher.registerListener<MouseClickEvent>(delegate(MouseClickEvent evt)
                {
                    mouseClickListener.unlisten();
                    removeCirclesEffect(entity);
                });
                EntityUtils.setBlackboardValue(entity, str_circlesClickListener, mouseClickListener);
            }

            // Registered on the first call only; later calls find the field already set.
            if (myLevelUnloadedListener == null)
            {
                myLevelUnloadedListener =
                    Manager.eventDispatcher.registerListener<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt)
                    {
                        // Frees with removeFromUsedCirclesList false because removing inside this
                        // forward loop would skip entries; the list is cleared in one step
                        // afterwards.
                        for (var i = 0; i < myUsedCircles.Count; i++)
                        {
                            freeCircle(myUsedCircles[i], false);
                        }

                        myUsedCircles.Clear();
                    });
            }
        }

        /// <summary>
        /// Plays one pulse: a pooled circle, reset to full alpha and default scale, starts its
        /// scale tween at once; a runner job starts the fade after 2300, and the fade's finish
        /// handler returns the circle to the pool.
        /// </summary>
        static void _runCircle(BaseObject parent, Str circlesColor)
        {
            var circle = getCircleFromPool(circlesColor);

            parent.addChild(circle, circlePosition);

            circle.transform.localScale = defaultCircleScale;

            // A pooled circle comes back faded to alpha 0 by its last fade, so alpha is restored
            // and the shader updated before it shows.
            circle.rendererHolder.setAlpha(1);
            circle.rendererHolder.updateShader();

            Manager.tweenRunner.startTween(
                Manager.tween.newScaleTween(circle.transform, 0.3f, 2.4f, true, 2.4f + 0.6f));
            var alphaTween = Manager.tween.newAlphaTween(circle.rendererHolder, true, 1, 0, 0.7f);
            alphaTween.setTweenFinishedHandler(delegate
            {
                freeCircle(circle); // => remove from circles used to animate and let it be free for next job
            });
            Manager.runners.addRunnerJob(2300, delegate { Manager.tweenRunner.startTween(alphaTween); },
                "AlphaTweenRunnerJob");
        }

        /// <summary>
        /// Pops an idle circle of that colour or builds a new one from the colour's resource;
        /// either way the circle is added to myUsedCircles.
        /// </summary>
        static MeshAnimator getCircleFromPool(Str circlesColor)
        {
            var circles = getCirclesStack(circlesColor);

            if (circles.Count == 0)
            {
                var circle = (MeshAnimator)AnimatorRegistry.createFromResource(getCirclesResourceName(circlesColor));
                circle.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
                // The name carries the colour so freeCircle can find the matching stack through
                // getColorByCircleName.
                circle.name = "circle_" + circlesColor;
                circle.transform.localScale = defaultCircleScale;
                myUsedCircles.Add(circle);

                return circle;
            }

            var circle1 = circles.Pop();
            myUsedCircles.Add(circle1);

            return circle1;
        }

        /// <summary>
        /// Parents the circle under the hidden holder, which hides it, and pushes it on its
        /// colour's stack. Callers that clear myUsedCircles themselves pass false.
        /// </summary>
        static void freeCircle(MeshAnimator circle, bool removeFromUsedCirclesList = true)
        {
            if (myCirclesHolder == null)
            {
                myCirclesHolder = BaseObject.createObject<BaseObject>();
                myCirclesHolder.name = "CirclesHolder";
                Manager.add(myCirclesHolder);
                myCirclesHolder.setActive(false);
            }

            myCirclesHolder.addChild(circle);

            getCirclesStack(getColorByCircleName(circle.name)).Push(circle);

            if (removeFromUsedCirclesList)
            {
                myUsedCircles.Remove(circle);
            }
        }

        /// <summary>
        /// Creates and stores an empty stack the first time a colour is asked for, so callers never
        /// get null.
        /// </summary>
        static Stack<MeshAnimator> getCirclesStack(Str color)
        {
            var circles = myCirclesPool.get(color);

            if (circles == null)
            {
                circles = new Stack<MeshAnimator>();
                myCirclesPool.set(color, circles);
            }

            return circles;
        }

        /// <summary>
        /// Compares by reference, so only the exact SystemStrings instances select red or blue; any
        /// other colour, green included, uses the green resource.
        /// </summary>
        static Str getCirclesResourceName(Str color)
        {
            if (ReferenceEquals(color, SystemStrings.str_red))
            {
                return str_resourceRed;
            }

            if (ReferenceEquals(color, SystemStrings.str_blue))
            {
                return str_resourceBlue;
            }

            return str_resourceGreen;
        }

        /// <summary>
        /// Reverses the name built in getCircleFromPool. A name outside the three cases yields
        /// Str.Empty, so such a circle goes to a stack keyed by Str.Empty.
        /// </summary>
        static Str getColorByCircleName(string name)
        {
            if (name != null)
            {
                switch (name)
                {
                    case "circle_red":
                    {
                        return SystemStrings.str_red;
                    }

                    case "circle_blue":
                    {
                        return SystemStrings.str_blue;
                    }

                    case "circle_green":
                    {
                        return SystemStrings.str_green;
                    }
                }
            }

            return Str.Empty;
        }

        /// <summary>
        /// Sizes part 2 from the camera width alone, not from the text, then shifts background and
        /// text as setBottomPanelPositionAndSize does and also stores the x values in their
        /// TransformDataComponents.
        /// </summary>
        public static void setMapBottomPanelPositionAndSize(Multiline background, TextObjectTMP infoText)
        {
            if (background != null)
            {
                // Subtracts 1.5, 3 and 1.5 from the half width before doubling; getMaxX16x9 of
                // 8.89 gives (8.89 - 6) * 2 = 5.78.
                var bgwidth = (CameraUtils.getMaxX16x9() - 1.5f - 3f - 1.5f) * 2;

                background.setPartWidth(2, bgwidth);
                background.applyModifications();
                background.transform.position = background.transform.position.withX(-background.getWindowWidth() / 2f);

                // updateTransform is cleared before x is written to the component, which then
                // holds the same x as the transform.
                background.TransformDataComponent.updateTransform = false;
                background.TransformDataComponent.x = -background.getWindowWidth() / 2f;
            }

            if (infoText != null)
            {
                infoText.transform.localPosition = infoText.transform.localPosition
                    .withX(background.getWindowWidth() / 2f);

                // Stores the text's x in its component too, matching the local position just set.
                infoText.TransformDataComponent.x = background.getWindowWidth() / 2f;
            }
        }
    }
}
