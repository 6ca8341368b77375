/*
 * Runs the village level: on load it resets the static speed coefficients, and outside edit mode
 * it unpauses the game, fires "gameplay:started", builds the village UI and keeps the
 * faith-in-gods variable mirrored into that UI and into HermesLogicHelper. Each loaded entity is
 * either recorded as the worker base or passed to updateUpgradeLevel, which turns upgraded
 * buildplaces into buildings, picks an animation by level, and either resumes a pending upgrade or
 * binds the level's descriptor. Upgrade timers live in application attributes keyed by the current
 * prefix, the building name and "_REMAINING_TIME" or "_UPDATE_TIME". Event listeners set such a
 * timer when a shop building is check-marked and record the finished upgrade when work on it ends.
 */
using ni.game.based;
using UnityEngine;
using ni.game.based.ui;
using ni.achievements;
using ni.game.achievements;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.utils;
using ni.ui;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.game.logic.features;
using ni.game.logic.features.components;
using System.Collections.Generic;
using ni.game.logic.actions;
using ni.utils.str;
using ni.math;
using ni.parsing;
using ni.debug;
using ni.events;
using ni.jobexecutor;
using ni.camera;
using hermes.ui;
using hermes.logic;
using ni.utils.calc;
using ni.game.based.text;
using ni.game.bootmanager;
using ni.game.tutorial;
using ni.game.units;
using ni.diagnostics;
using ni.game.based.particles;

namespace hermes
{
    public class OlympicVillageLevel : EELevelObject
    {
        protected override bool openPauseOnFocusLost { get { return false; } }

        private static BaseObject fogScreen = null;

        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure(null);
        }

        /// <summary>
        /// Base loading runs first, also in edit mode. At runtime the entity whose common
        /// descriptor name is herobase becomes the worker base, and every other entity goes to
        /// updateUpgradeLevel, which does nothing for entities without a known shop building name.
        /// </summary>
        protected override void onEntityLoaded(int layer, ni.game.logic.Entity entity)
        {
            base.onEntityLoaded(layer, entity);
            SetupDescriptorNameComponent descriptorNameComponent = entity.getComponent<SetupDescriptorNameComponent>();
            if (EditTimeHelper.IsEditMode())
                return;
            if (descriptorNameComponent != null && descriptorNameComponent.getCommonDescriptorName() == HermesStrings.str_herobase)
                myWorkerBase = entity;
            else updateUpgradeLevel(entity);
        }

        /// <summary>
        /// Layout file for the village UI window, loaded once in onLoaded.
        /// </summary>
        private static Str str_UI_path = Str.create("Data/Windows/olympicVillageUI");
        private OlympicVillageUIWindow myUIWindow;

        /// <summary>
        /// Destroys the shared fog object if there is one and clears the static, so a second call
        /// does nothing.
        /// </summary>
        private static void removeFog()
        {
            if (fogScreen != null)
            {
                fogScreen.destroy();
                fogScreen = null;
            }
        }

        /// <summary>
        /// Game-data variable for faith in gods. Its value listener is added in onLoaded and
        /// removed by the destroy handler registered there.
        /// </summary>
        ni.utils.calc.CalcVarBase myFaithingodsVar;

        public override void onLoaded()
        {
            // The four coefficients are static, so they are reset to 1 before base loading, also
            // in edit mode, rather than keeping whatever an earlier level set.
            EELevelObject.myWorkerRunSpeedCoeff = 1;
            EELevelObject.myWorkerJobSpeedCoeff = 1;

            EELevelObject.myCharacterRunSpeedCoeff = 1;
            EELevelObject.myCharacterJobSpeedCoeff = 1;

            base.onLoaded();

            if (EditTimeHelper.IsEditMode())
                return;

            myApplication.myAnalyticsManager.trackEvent("start_playing", false, 8, false);            

            // Fog is removed, the wait for a first click is turned off and the game is unpaused
            // before "gameplay:started" is fired; AchieveFoundWindow reacts to that event by
            // restarting its achievement queue job.
            removeFog();
            EELevelObject.myWaitForFirstClick = false;
            GeneralUtils.setGamePaused(false);
            ActionEvent gameplayStartedEvent = new ActionEvent("gameplay:started", null);
            myApplication.myEvents.fireEvent<ActionEvent>(gameplayStartedEvent);

            // The window is created, filled from its layout file and attached at z -400, but its
            // initialize and showUI calls are deferred to a zero-delay job.
            myUIWindow = myApplication.myUIManager.createAsControl<OlympicVillageUIWindow>("OlympicVillageUIWindow");
            myUIWindow.loadFromFile(str_UI_path);
            addChild(myUIWindow, new Vector3(0, 0, -400), false);
            if (!EditTimeHelper.IsEditMode())
                myApplication.myJobExecutor.execute(0, new R(() =>
                {
                    if (myUIWindow != null)
                    {
                        myUIWindow.initialize();
                        myUIWindow.showUI(true);
                    }
                }),
                    "ShowLevelUIJob", false);
            myFaithingodsVar = myApplication.myGDManager.getVariable(HermesStrings.str_faithingods);

            // The listener is registered before the stored amount is written, so the first
            // setValue already flows to the UI and to HermesLogicHelper. Every later change is
            // handled the same way.
            ulong faithingodsVarListenerId = myFaithingodsVar.addValueListener(new CalcVarBase.SetValueListener((calcVar, oldValue, newValue) =>
            {
                int value = (int)newValue;
                myUIWindow.setFaithInGodsValue(value);                
                HermesLogicHelper.setFaithInGodsAmount(value);
            }));

            // The stored amount is also set on the UI directly, whether or not the setValue call
            // above notifies listeners.
            int faithingods = HermesLogicHelper.getFaithInGodsAmount();
            myFaithingodsVar.setValue(faithingods);
            myUIWindow.setFaithInGodsValue(faithingods);

            // The listener id is captured by the closure, so the same listener is removed when the
            // level is destroyed.
            addDestroyHandler(new HookHandler(() =>
            {
                removeSpecialSelector();
                myFaithingodsVar.removeValueListener(faithingodsVarListenerId);
            }), null);

            // Each worker the entity manager creates for the worker role uses the debug worker
            // animator, gets the runToWork behaviour tree and starts in the run0 sequence.
            myApplication.myEntityManager.registerRoleFabric(SystemStrings.str_worker, new GameObjectDescriptorManager.EntityFabric(() =>
            {
                Entity workerEntity = EELevelObject.createEntityForAnimator(DebugConsts.workerAnimator, SystemStrings.str_run0);
                UnitsManager.insertBrain(workerEntity, ni.ai.b3.AIEngine.getBTree(SystemStrings.str_runToWork));
                workerEntity.getComponent<RendererComponent>().getMeshAnimator().setSequence(SystemStrings.str_run0);
                return workerEntity;
            }));

            // The worker count comes from the game-data variable that shares the worker role's
            // name, cast to int.
            CalcVarBase workerAmountVar = myApplication.myGDManager.getVariable(SystemStrings.str_worker);
            UnitWorkQueue.registerWorkersAmount(SystemStrings.str_worker, (int)workerAmountVar.getValue());
            addSpecialSelectorToWorkerBase();

            // A finished upgrade is recorded only for shop buildings. For a buildplace the
            // specific descriptor name is used instead of the shared buildplace name, the same
            // lookup updateUpgradeLevel and the CheckMarkEvent handler use.
            listenEvents<FinishWorkOnItemEvent>(evt =>
            {
                SetupDescriptorNameComponent descriptorNameComponent = evt.myEntity.getComponent<SetupDescriptorNameComponent>();
                if (descriptorNameComponent != null)
                {
                    Str name = descriptorNameComponent.getCommonDescriptorName();
                    if (name == HermesStrings.str_buildplace)
                        name = descriptorNameComponent.getDescriptorName();
                    if (!Str.isNullOrEmpty(name) && HermesBootManager.myShopBuildingNames.Contains(name))
                    {
                        // Commits the upgrade under the current prefix and advances the UI counter
                        // by one.
                        HermesBootManager.finishShopBuildingUpgrade(PrefixData.getCurrent(), name);
                        myUIWindow.increaseByOne();
                    }
                }
            });

            // When a building is check-marked, its right-click listener is removed. A timer is
            // started only if none is stored yet: getFloat returns the default -1 for a missing
            // key, which passes the < 0 test.
            listenEvents<CheckMarkEvent>(evt =>
            {
                if (EntityUtils.isEntityValid(evt.targetEntity))
                {
                    JobsSetComponent jobsSet = evt.targetEntity.getComponent<JobsSetComponent>();
                    if (jobsSet != null)
                        jobsSet.getClickListenerHolder().setRBClickListener(null);
                    SetupDescriptorNameComponent descriptorNameComponent = evt.targetEntity.getComponent<SetupDescriptorNameComponent>();
                    if (descriptorNameComponent != null)
                    {
                        Str name = descriptorNameComponent.getCommonDescriptorName();
                        if (name == HermesStrings.str_buildplace)
                            name = descriptorNameComponent.getDescriptorName();
                        // Example: prefix A and building B read and write the keys
                        // "AB_REMAINING_TIME" and "AB_UPDATE_TIME".
                        if (!Str.isNullOrEmpty(name) && HermesBootManager.myShopBuildingNames.Contains(name) &&
                            myApplication.myAttribs.getFloat(PrefixData.getCurrent().String + name.String + "_REMAINING_TIME", -1) < 0)
                        {
                            // The remaining time starts at the full duration of the building's
                            // next deal in the shop, and the update time is the current date
                            // string.
                            ShopItem buildingIcon = ShopManager.getShopItem(HermesBootManager.getShopBuildingNextDealName(name));
                            myApplication.myAttribs.setString(PrefixData.getCurrent().String + name.String + "_UPDATE_TIME", ni.game.languages.LanguageManager.getDate(false));
                            myApplication.myAttribs.setFloat(PrefixData.getCurrent().String + name.String + "_REMAINING_TIME", buildingIcon.myTime);
                        }
                    }
                }

            });

            setLayerScrollable(GridgroundLayer, 25.6f, 14f);

            // Sends an analytics event whenever a CantDoActionsEvent is received.
            listenEvents<CantDoActionsEvent>(evt =>
            {
                myApplication.myAnalyticsManager.trackEvent("path_blocked", false, 8, false);
            });

            // A second CheckMarkEvent listener, used only for analytics. The two flags are checked
            // separately, so one event may report both an add and a remove.
            listenEvents<CheckMarkEvent>((evt) =>
            {
                if (evt.isAdded)
                    myApplication.myAnalyticsManager.trackEvent("queue_add", false, 8, false);
                if (evt.isCanceled)
                    myApplication.myAnalyticsManager.trackEvent("queue_remove", false, 8, false);
            });
        }

        /// <summary>
        /// For shop buildings this matches the entity to its saved upgrade level. A buildplace with
        /// level 0 stays a buildplace, and a buildplace with a higher level is replaced by the
        /// building from its createObject action. The result then gets its level's animation and
        /// either a resumed upgrade or its level descriptor. Entities without the component, or
        /// with a name outside myShopBuildingNames, are left untouched.
        /// </summary>
        public void updateUpgradeLevel(Entity entity)
        {
            Entity currentEntity = entity;
            SetupDescriptorNameComponent descriptorNameComponent = currentEntity.getComponent<SetupDescriptorNameComponent>();
            if (descriptorNameComponent != null)
            {
                Str name = descriptorNameComponent.getCommonDescriptorName();
                bool isBuildplace = name == HermesStrings.str_buildplace;
                if (isBuildplace)
                    name = descriptorNameComponent.getDescriptorName();
                if (!Str.isNullOrEmpty(name) && HermesBootManager.myShopBuildingNames.Contains(name))
                {
                    int upgradeLevel = HermesBootManager.getShopBuildingLevel(name);                    
                    if (isBuildplace && upgradeLevel > 0)
                    {
                        var newEntity = createBuilding(currentEntity);
                        // If the buildplace descriptor has no createObject action, an error is
                        // logged and the buildplace is kept without any sequence or binding.
                        if (newEntity == null)
                        {
                            myApplication.myLogger?.logError(LogGroups.Gameplay, "broken olympic buildplace descriptor");
                            return;
                        }
                        // The old buildplace is queued for binding and destroyed. All later steps
                        // work on the new entity, but name still holds the buildplace's descriptor
                        // name, so the same attribute keys are used.
                        EELevelObject.myEntitiesForBinding.Add(currentEntity);
                        EntityUtils.destroyGameplayEntity(currentEntity);
                        currentEntity = newEntity;
                    }

                    setBuildingSequence(currentEntity, upgradeLevel);
                    // A stored remaining time of 0 or more means an upgrade was in progress; the
                    // default -1 means none was.
                    float remainingTime = myApplication.myAttribs.getFloat(PrefixData.getCurrent().String + name.String + "_REMAINING_TIME", -1);
                    if (remainingTime >= 0)
                        resumeBuildingUpgrade(currentEntity, name, upgradeLevel, remainingTime);
                    else setBuildingLevel(currentEntity, upgradeLevel);
                }
            }
        }

        /// <summary>
        /// Walks the features of the entity's descriptor in order and uses the first createObject
        /// action of the first feature that has one. Returns null if the descriptor is missing or
        /// no feature has such an action.
        /// </summary>
        private Entity createBuilding(Entity oldEntity)
        {
            GameObjectDescriptor originalDescriptor = EntityUtils.getGameObjectDescriptorByKey(oldEntity);
            if (originalDescriptor != null)
            {
                List<FeatureBase> generalFeatures = originalDescriptor.getAllFeatures();
                for (int i = 0; i < generalFeatures.Count; i++)
                {
                    List<ActionBase> createObjectActions = generalFeatures[i].getActionsByType(SystemStrings.str_createObject);
                    if (createObjectActions.Count > 0)
                    {
                        CreateObjectAction createAction = (CreateObjectAction)createObjectActions[0];
                        return createAction.createAndSetupNewEntity(oldEntity);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Restarts an interrupted upgrade by queuing the building's first menu work feature again.
        /// Its cost is held back until work starts, and the progress bar then resumes from the
        /// saved remaining time. If no such feature exists, nothing happens.
        /// </summary>
        private void resumeBuildingUpgrade(Entity entity, Str entityName, int upgradeLevel, float remainingTime)
        {
            GameObjectDescriptor descriptor = null;
            // The descriptor for the building's current level is preferred, named name_level_se,
            // with a fallback to the entity's own descriptor. In edit mode only the fallback is
            // used.
            if (!EditTimeHelper.IsEditMode())
                descriptor = myApplication.myEntityManager.getDescriptor(Str.create(entityName.String + "_" + upgradeLevel + "_se"));
            
            if (descriptor == null)
                descriptor = EntityUtils.getGameObjectDescriptorByKey(entity);
            
            if (EntityUtils.getFirstActorWorkFeatureInMenu(descriptor) != null)
            {
                ActorWorkFeature awf = EntityUtils.getFirstActorWorkFeatureInMenu(descriptor);
                // The cost is copied into a new list before clearCost, so clearing cannot empty
                // the saved entries that setCost restores later.
                List<CalcVarBase> cost = new List<CalcVarBase>(awf.getCost());
                awf.clearCost();

                ni.events.IListenerHolder workerRunningToEntityListener = null;
                // While the worker is heading to this building, it is sent to its last work
                // position.
                workerRunningToEntityListener = myApplication.myEvents.registerListener<WorkerRunningToEntity>((evt) =>
                {
                    if (evt.myTarget == entity)
                    {
                        moveWorkerToWorkplace(evt);
                    }
                });
                ni.events.IListenerHolder startWorkOnItemEventListener = null;
                // Both listeners remove themselves the first time work starts on this entity, so
                // cost and progress are restored only once.
                startWorkOnItemEventListener = myApplication.myEvents.registerListener<StartWorkOnItemEvent>((evt) =>
                {
                    if (evt.myEntity == entity)
                    {
                        if (workerRunningToEntityListener != null)
                        {
                            workerRunningToEntityListener.unlisten();
                            workerRunningToEntityListener = null;
                        }
                        if (startWorkOnItemEventListener != null)
                        {
                            startWorkOnItemEventListener.unlisten();
                            startWorkOnItemEventListener = null;
                        }
                        awf.setCost(cost);
                        ProgressBarComponent progBar = evt.myEntity.getComponent<ProgressBarComponent>();
                        // Progress is the part already done: a remaining time of 30 out of a 120
                        // deal duration gives 1 - 30/120 = 0.75.
                        float percent = 1f - remainingTime / ShopManager.getShopItem(HermesBootManager.getShopBuildingNextDealName(entityName)).myTime;
                        progBar.myProgrBarController.setValue(SystemStrings.str_workPercentage, percent);
                    }
                });
                // A level left before the work starts releases both listeners.
                addDestroyHandler(new HookHandler(() =>
                {
                    if (workerRunningToEntityListener != null)
                        workerRunningToEntityListener.unlisten();
                    if (startWorkOnItemEventListener != null)
                        startWorkOnItemEventListener.unlisten();
                }), null);

                // The queue event is fired from a zero-delay job, after the listeners above are in
                // place.
                myApplication.myJobExecutor.execute(0, new R(() =>
                {
                    myApplication.myEvents.fireEvent<AddEntityToQueueEvent>(new AddEntityToQueueEvent(awf, entity));
                }),
                    "DoActionsJob", false);
            }
        }

        /// <summary>
        /// Binds the entity to its level's descriptor and queues it for binding. At runtime the
        /// name is base_level_se, where the base is the specific descriptor name for a buildplace
        /// and the common name otherwise; for example, common name X at level 2 gives "X_2_se". In
        /// edit mode a buildplace binds to name_0 and other buildings to name_level.
        /// </summary>
        private void setBuildingLevel(Entity entity, int upgradeLevel)
        {
            SetupDescriptorNameComponent descriptorNameComponent = entity.getComponent<SetupDescriptorNameComponent>();
            Str commonDescriptorName = descriptorNameComponent.getCommonDescriptorName();
            Str descriptorNameToSet;
            if (commonDescriptorName == HermesStrings.str_buildplace)
            {
                if (EditTimeHelper.IsEditMode())
                    descriptorNameToSet = Str.create(descriptorNameComponent.getDescriptorName().String + "_0");
                else descriptorNameToSet = Str.create(descriptorNameComponent.getDescriptorName().String + "_" + upgradeLevel + "_se");
            }
            else
            {
                if (EditTimeHelper.IsEditMode())
                    descriptorNameToSet = Str.create(commonDescriptorName.String + "_" + upgradeLevel);
                else descriptorNameToSet = Str.create(commonDescriptorName.String + "_" + upgradeLevel + "_se");
            }

            myApplication.myEntityManager.bindEntity(entity, descriptorNameToSet, true);
            EELevelObject.myEntitiesForBinding.Add(entity);
        }

        /// <summary>
        /// Always sets camera index 5 first. Levels 1 to 4 force the matching work sequence, while
        /// level 0 and any other value leave the current sequence in place.
        /// </summary>
        private void setBuildingSequence(Entity entity, int upgradeLevel)
        {
            RendererComponent rendererComp = entity.getComponent<RendererComponent>();

            rendererComp.getMeshAnimator().setCameraIndex(5);
            switch (upgradeLevel)
            {
                case 0:
                    break;
                case 1:
                    rendererComp.getMeshAnimator().setSequence(SystemStrings.str_work1, SequenceSwitchType.Force);
                    break;
                case 2:
                    rendererComp.getMeshAnimator().setSequence(SystemStrings.str_work2, SequenceSwitchType.Force);
                    break;
                case 3:
                    rendererComp.getMeshAnimator().setSequence(SystemStrings.str_work3, SequenceSwitchType.Force);
                    break;
                case 4:
                    rendererComp.getMeshAnimator().setSequence(SystemStrings.str_work4, SequenceSwitchType.Force);
                    break;
            }
        }

        /// <summary>
        /// Sends the worker to the last entry of its work positions by pressing that job button and
        /// setting the matching index. Nothing happens if the worker has no task component, no jobs
        /// set or no positions.
        /// </summary>
        private static void moveWorkerToWorkplace(WorkerRunningToEntity evt)
        {
            TaskComponent taskComponent = evt.myWorker.getComponent<TaskComponent>();
            if (taskComponent != null)
            {
                JobsSetComponent jobsSet = evt.myWorker.getComponent<JobsSetComponent>();
                int workPositionsCount = taskComponent.getWorkPositions().Count;
                if (jobsSet != null && workPositionsCount > 0)
                {
                    jobsSet.setJobButtonPressed(taskComponent.getWorkPositions()[workPositionsCount - 1]);
                    taskComponent.setCurrentWorkPositionIndex(workPositionsCount - 1);
                }
            }
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();

            // While the level info popup is active, it is repositioned on every update.
            if (HermesBootManager.myLevelMainUIWindow.myHermesLevelInfoPopup != null && HermesBootManager.myLevelMainUIWindow.myHermesLevelInfoPopup.isActiveDeeply())
                HermesBootManager.myLevelMainUIWindow.myHermesLevelInfoPopup.reposition(false);
        }
    }
}
