/*
 * Shows one progress row per running booster, each with an icon and a time from static tables
 * keyed by booster name. A BoosterEvent start adds a row or restarts an existing row's time, a
 * stop removes it; boosters missing from the name table are ignored. Rows are stacked around y 0
 * at a fixed x, at most five laid out; further rows are created inactive. Level unload and
 * destruction of the panel both call reset, and destruction also drops the event listeners.
 */
using System;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using ni.events;
using ni.utils.calc;
using System.Collections.Generic;
using ni.game.logic;
using UnityEngine;

namespace hermes.ui
{
    public partial class LevelBoosterProgressPanel : UIWindowBase
    {
        public static List<Str> myBoosterItemNames = new List<Str>
        {
           Str.create("bonusitm0"),
           Str.create("bonusitm1"),
           Str.create("bonusitm2"),
           Str.create("bonusitm3")
        };

        /// <summary>
        /// Number of rows laid out so far, capped at maxDisplayed; it is also the slot index given
        /// to the next row.
        /// </summary>
        private int currentlyDisplayed;
        private const int maxDisplayed = 5;
        public const float topX = 0.8f;
        const float centerY = 0.0f;
        const float stepY = 0.9f;
        /// <summary>
        /// Passed to each row's move tween.
        /// </summary>
        public bool isUseGameplayTime = true;

        /// <summary>
        /// One row per booster name; its Count drives the spacing in getY.
        /// </summary>
        private readonly Map<Str, BoosterProgressComponent> myBoosterProgressComponentsMap =
            new Map<Str, BoosterProgressComponent>();

        /// <summary>
        /// Booster name to icon name; also decides which boosters get a row at all.
        /// </summary>
        public static Map<Str, Str> myBoosterToItemNameMap;

        /// <summary>
        /// Booster name to the time passed to setTime, both on creation and on restart.
        /// </summary>
        public static Map<Str, int> myBoosterToItemTimeMap;

        static Str str_BoosterProgressComponentPath = Str.create("Data/Windows/BoosterProgressComponent");
        /// <summary>
        /// Shared by every panel and only increased, so each created row gets a distinct object
        /// name.
        /// </summary>
        static int boosterProgressComponentID = 0;

        static LevelBoosterProgressPanel()
        {
            myBoosterToItemNameMap = new Map<Str, Str>();
            myBoosterToItemNameMap.set(Str.create("booster.worker.runspeed"), Str.create("bonusitm0$base"));
            myBoosterToItemNameMap.set(Str.create("booster.productionspeed"), Str.create("bonusitm1$base"));
            myBoosterToItemNameMap.set(Str.create("booster.worker.jobspeed"), Str.create("bonusitm2$base"));
            myBoosterToItemNameMap.set(Str.create("booster.worker.add"), Str.create("bonusitm3$base"));

            myBoosterToItemTimeMap = new Map<Str, int>();
            myBoosterToItemTimeMap.set(Str.create("booster.worker.runspeed"), 15);
            myBoosterToItemTimeMap.set(Str.create("booster.productionspeed"), 7);
            myBoosterToItemTimeMap.set(Str.create("booster.worker.jobspeed"), 15);
            myBoosterToItemTimeMap.set(Str.create("booster.worker.add"), 15);
        }

        public void initialize()
        {
            // Holders are kept in locals so the destroy handler below can unlisten both.
            IListenerHolder levelUnLoadedEventListenerHolder =
                Manager.eventDispatcher.registerListener<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt)
                {
                    reset();
                });

            IListenerHolder boosterEventListenerHolder =
                Manager.eventDispatcher.registerListener<BoosterEvent>(delegate(BoosterEvent evt)
                {
                    if (myBoosterToItemNameMap.has(evt.boosterName))
                    {
                        if (evt.isStarted)
                        {
                            addBoosterProgressComponent(evt.boosterName);
                        }
                        else
                        {
                            removeBoosterProgressComponent(evt.boosterName);
                        }
                    }
                });

            addDestroyHandler(delegate
            {   
                boosterEventListenerHolder.unlisten();
                levelUnLoadedEventListenerHolder.unlisten();
                reset();
            });
        }

        private void removeBoosterProgressComponent(Str boosterName)
        {
            BoosterProgressComponent component = myBoosterProgressComponentsMap.get(boosterName);
            if (component != null)
            {
                myBoosterProgressComponentsMap.remove(boosterName);
                component.destroy();
                updateBoosterProgressComponentsPosition();
            }
        }

        private void addBoosterProgressComponent(Str boosterName)
        {
            // An existing row means the booster was started again while shown.
            BoosterProgressComponent component = myBoosterProgressComponentsMap.get(boosterName);
            if (component == null)
            {
                component =
                    Manager.objectsFactory.createAsControl<BoosterProgressComponent>(
                        "BoosterProgressComponent_" + boosterProgressComponentID);
                boosterProgressComponentID++;
                component.loadFromFile(str_BoosterProgressComponentPath);
                component.setIcon(myBoosterToItemNameMap.get(boosterName));
                component.setTime(myBoosterToItemTimeMap.get(boosterName));
                // Stored in the map before getY runs, so the spacing already counts this row.
                myBoosterProgressComponentsMap.set(boosterName, component);
                // Placed at the next slot; with two rows (Count 2) the new one at index 1 gets (2
                // - 1) * 0.45 - 0.9 = -0.45.
                addChild(component, new Vector3(topX, getY(currentlyDisplayed)));
                // Beyond five laid-out rows the row is built but hidden.
                if (currentlyDisplayed < maxDisplayed)
                {
                    currentlyDisplayed++;
                    var tween = Manager.tween.newMoveTweenAtOnce(component.transform, isUseGameplayTime, 0.5f);
                    tween.begin();
                    Manager.tweenRunner.startTween(tween);
                    // When the row is destroyed its tween is disabled, stopped and destroyed, so
                    // the runner no longer drives that transform.
                    component.addDestroyHandler(delegate
                    {
                        tween.setEnabled(false);
                        Manager.tweenRunner.stopTween(tween);
                        tween.destroy(false);
                    });
                    updateBoosterProgressComponentsPosition();
                }
                else
                {
                    component.setActive(false);
                }
            }
            else
            {
                // Starting a booster that is already shown resets its timer to its full time
                // instead of adding a second row.
                component.setTime(myBoosterToItemTimeMap.get(boosterName));
            }
        }

        /// <summary>
        /// Centres up to five rows around centerY with stepY spacing: three rows give 0.9, 0 and
        /// -0.9; seven rows count as five, giving 1.8 down to -1.8. One row or none gives 0.
        /// </summary>
        private float getY(int componentIndex)
        {
            int mapCount = myBoosterProgressComponentsMap.Count;
            if (mapCount <= 1)
            {
                return centerY;
            }

            return (NIMathUtils.roundXdigits(((Math.Min(mapCount, maxDisplayed) - 1)*(stepY/2)) - stepY * componentIndex, 2));
        }
    }
}
