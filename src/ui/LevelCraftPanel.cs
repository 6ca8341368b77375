/*
 * Shows a row for each special resource with a positive amount, fed by listeners on the calculator
 * variables under the special.resource name. On each level load the panel builds one updater per
 * variable; each updater pushes its variable's integer value to setSpecialResourceComponentValue,
 * which creates, updates or removes the row. Rows are laid out in the order the resources first
 * appeared, at most five visible around y 0. Level unload and panel destruction call reset, and
 * destruction also drops the two level listeners.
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
    public partial class LevelCraftPanel :UIWindowBase
    {
        /// <summary>
        /// Order in which shown resources appeared; layout and getY's count both come from this
        /// list, not from the map.
        /// </summary>
        private readonly List<Str> mySpecialResourceList = new List<Str>();
        private readonly Map<Str, SpecialResourceComponent> mySpecialResourceComponentsMap = new Map<Str,SpecialResourceComponent>();

        static Str str_SpecialResourceComponentPath = Str.create("Data/Windows/SpecialResourceComponent");
        /// <summary>
        /// Shared by every panel and only increased, so each row gets a distinct object name.
        /// </summary>
        static int specialResourceComponentID = 0;
        /// <summary>
        /// Rows laid out so far, capped at maxDisplayed, and the slot index of the next new row.
        /// </summary>
        private int currentlyDisplayed;
        private const int maxDisplayed = 5;
        public const float topX = -0.56f;
        const float centerY = 0.0f;
        const float stepY = 0.9f;
        private readonly List<SpecialResourceAmountUpdater> myUpdaters = new List<SpecialResourceAmountUpdater>();

        private static readonly Str strSpecialResources = Str.create("special.resource");

        public void initialize()
        {
            var levelLoadedEventListenerHolder =
                Manager.eventDispatcher.registerListener<LevelLoadedEvent>(
                    delegate (LevelLoadedEvent evn) {createResourcesAmountUpdaters();});

            var levelUnLoadedEventListenerHolder =
                Manager.eventDispatcher.registerListener<LevelUnLoadedEvent>(
                    delegate(LevelUnLoadedEvent evn) {reset();});

            addDestroyHandler(delegate
            {
                levelLoadedEventListenerHolder.unlisten();
                levelUnLoadedEventListenerHolder.unlisten();
                reset();
            });
        }

        public void setSpecialResourceComponentValue(Str varName, int varValue)
        {
            // Zero or negative amounts remove the row, so a resource that runs out disappears.
            if (varValue <= 0)
            {
                removeSpecialResourceComponent(varName);
                return;
            }

            var component = mySpecialResourceComponentsMap.get(varName);
            if (component == null)
            {
                component = Manager.objectsFactory.createAsControl<SpecialResourceComponent>(
                    "SpecialResourceComponent_" + specialResourceComponentID);
                specialResourceComponentID++;
                component.loadFromFile(str_SpecialResourceComponentPath);
                component.setIcon(LogicHelper.getIcon2Name(varName), isHoverableIcons);
                component.setVarName(varName);
                mySpecialResourceComponentsMap.set(varName, component);
                // Added to the list before getY runs, so the spacing counts the new row.
                mySpecialResourceList.Add(varName);
                addChild(component, new Vector3(topX, getY(currentlyDisplayed)));
                // A sixth or later row is built hidden; it becomes visible when a removal lets
                // updateSpecialResourceComponentsPosition reach it.
                if (currentlyDisplayed < maxDisplayed)
                {
                    currentlyDisplayed++;
                    var tween = Manager.tween.newMoveTweenAtOnce(component.transform, isUseGameplayTime, 0.5f);
                    tween.begin();
                    tween.setTweenFinishedHandler(delegate
                    {
                        // Fired only after the move tween finishes, with the variable name
                        // appended to the action.
                        Manager.eventDispatcher.fireEvent(new ActionEvent("shown_specialResourceComponent:" + varName));
                    });
                    Manager.tweenRunner.startTween(tween);
                    // Stops and destroys the tween together with its row.
                    component.addDestroyHandler(delegate
                    {
                        tween.setEnabled(false);
                        Manager.tweenRunner.stopTween(tween);
                        tween.destroy(false);
                    });
                    updateSpecialResourceComponentsPosition();
                }
                else
                {
                    component.setActive(false);
                }
            }

            // Runs for both new and existing rows, so the shown amount always matches the latest
            // value.
            component.setValue(varValue);
        }

        /// <summary>
        /// Same centring as the booster panel: with four rows, (4 - 1) * 0.45 = 1.35, then 0.45,
        /// -0.45 and -1.35.
        /// </summary>
        private float getY(int componentIndex)
        {
            int mapCount = mySpecialResourceList.Count;
            if (mapCount <= 1)
            {
                return centerY;
            }
            return (NIMathUtils.roundXdigits(((Math.Min(mapCount, maxDisplayed) - 1) * (stepY / 2)) - stepY * componentIndex, 2));
        }

        public void removeSpecialResourceComponent(Str varName)
        {
            var component = mySpecialResourceComponentsMap.get(varName);
            if (component != null)
            {
                mySpecialResourceComponentsMap.remove(varName);
                mySpecialResourceList.Remove(varName);
                component.destroy();
                updateSpecialResourceComponentsPosition();
            }
        }

        /// <summary>
        /// Walks the list from the start, activating and placing the first five rows in slots 0..4
        /// and recounting currentlyDisplayed. With six rows and one removed, the former sixth row
        /// is activated into slot 4; rows beyond five are left untouched.
        /// </summary>
        private void updateSpecialResourceComponentsPosition()
        {
            var enumerator = mySpecialResourceList.GetEnumerator();
            currentlyDisplayed = 0;
            while (enumerator.MoveNext())
            {
                if (currentlyDisplayed >= maxDisplayed)
                {
                    break;
                }

                var component = mySpecialResourceComponentsMap.get(enumerator.Current);
                component.setActive(true);
                component.transform.localPosition = new Vector3(topX, getY(currentlyDisplayed));
                currentlyDisplayed++;
            }
        }

        private List<CalcVarBase> myVariables;


        public bool isHoverableIcons = false;

        public bool isUseGameplayTime;

        private void createResourcesAmountUpdaters()
        {
            // reset runs first, before this level's updaters are added.
            reset();
            myVariables = Manager.variables.getVariables(strSpecialResources);
            for (int i = 0; i < myVariables.Count; i++)
            {
                myUpdaters.Add(new SpecialResourceAmountUpdater(this, myVariables[i]));
            }
        }

        /// <summary>
        /// Keeps one variable's row in step: the constructor adds a value listener and an exit
        /// handler that removes it, then pushes the current value if it is nonzero.
        /// </summary>
        private class SpecialResourceAmountUpdater : BaseObjectSaveExitHandlers
        {
            private Str myVarName;
            private int myVarValue;
            private LevelCraftPanel myPanel;

            public SpecialResourceAmountUpdater(LevelCraftPanel panel, CalcVarBase calcVar):base(null)
            {
                myPanel = panel;
                myVarName = calcVar.getName();
                // The id is captured by the handler below so the same listener is removed.
                ulong listenerId = calcVar.addValueListener(varListenerHolder);
                addHandler(delegate
                {
                    calcVar.removeValueListener(listenerId);
                });
                // A variable already holding an amount shows its row at once instead of waiting
                // for its next change; a zero value is skipped since it would only remove a row.
                if(!NIMathUtils.zero(calcVar.getValue()))
                {
                    varListenerHolder(calcVar, 0, calcVar.getValue());
                }
            }

            public void varListenerHolder(CalcVarBase calcVar, float oldValue, float newValue)
            {
                // Converted to int before reaching the panel.
                myVarValue = TypeConvert.asInt(newValue);

                myPanel.setSpecialResourceComponentValue(myVarName, myVarValue);
            }
        }
    }

    /// <summary>
    /// Event payload pairing a special resource icon with its variable name.
    /// </summary>
    public class SpecialResourceIconClickEvent :AbstractEvent
    {
        public MeshAnimatorObject icon;
        public Str varName;

        public SpecialResourceIconClickEvent(MeshAnimatorObject icon, Str varName)
        {
            this.icon = icon;
            this.varName = varName;
        }
    }
}
