/*
 * Runs a mode in which entities carrying one of the kill labels can be chosen as victims and
 * destroyed by repeated clicks, paid for out of the killPower variable. On level load it draws a
 * price indicator above every labeled entity and keeps the indicators in step with label add and
 * remove events; it drops them all when killPower changes and neither a soul-labeled entity nor an
 * affordable valid target remains. turnKillSightOn highlights each affordable target and listens
 * for clicks: clicking a target makes it the victim, deducts its price and switches the mode off,
 * while any mouse click schedules a delayed switch-off. Each later click on the victim fires a
 * mana shot that lowers its hp bar, and the shot that empties the bar runs its stored variable
 * changes and destroys it. clear releases the listeners and resets the static state.
 */
using System.Collections.Generic;
using core;
using game.based;
using ni.animation.mesh;
using Spine.Unity;
using ni.utils.str;
using game.based.text;
using ni.events;
using game;
using game.logic;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.coll;
using ni.utils.math;
using ni.utils.proto;
using UnityEngine;
using CalcVar = ni.utils.calc.CalcVar;
using ADisposable = ni.utils.proto.ADisposable;
using ni.core;

namespace hermes {

	public static class EnemyKillSystem {

		public static readonly Str str_killMode = Str.create("killMode");
		/// <summary>
		/// Forty labels, kill5 to kill200 in steps of 5, where index i has the price (i + 1) * 5.
		/// The order matters because the scans stop at the first label that costs too much, and
		/// getLabelIndexForPrice inverts that mapping.
		/// </summary>
		private static List<Str> myKillLabels = new List<Str>() {Str.create("kill5"), Str.create("kill10"), Str.create("kill15"), Str.create("kill20"), Str.create("kill25"), Str.create("kill30"), Str.create("kill35"), Str.create("kill40"), Str.create("kill45"), Str.create("kill50"), Str.create("kill55"), Str.create("kill60"), Str.create("kill65"), Str.create("kill70"), Str.create("kill75"), Str.create("kill80"), Str.create("kill85"), Str.create("kill90"), Str.create("kill95"), Str.create("kill100"),
			Str.create("kill105"), Str.create("kill110"), Str.create("kill115"), Str.create("kill120"), Str.create("kill125"), Str.create("kill130"), Str.create("kill135"), Str.create("kill140"), Str.create("kill145"), Str.create("kill150"),
			Str.create("kill155"), Str.create("kill160"), Str.create("kill165"), Str.create("kill170"), Str.create("kill175"), Str.create("kill180"), Str.create("kill185"), Str.create("kill190"), Str.create("kill195"), Str.create("kill200")
		};
		/// <summary>
		/// Targets highlighted by the current activation; turnKillSightOff restores and empties
		/// them.
		/// </summary>
		private static List<Entity> myActiveTargets = new List<Entity>();
		/// <summary>
		/// Price each active target was found at, read by markTargetAsVictim to know what to deduct
		/// and which label to remove.
		/// </summary>
		private static Hashtable<Entity, int> myActiveTargetPrices = new Hashtable<Entity, int>();
		private static IListenerHolder myAddLabelEventListenerHolder;
		private static IListenerHolder myRemoveLabelEventListenerHolder;
		/// <summary>
		/// Id returned by addValueListener; clear hands it back to removeValueListener.
		/// </summary>
		private static ulong myVarChangeListener = 0;
		public static readonly Str str_killpriceindicatorName = Str.create("killpriceindicator");
		public static bool isActive = false;
		/// <summary>
		/// Used as the key of the highlight tween in ClickActionComponent and as the name of the
		/// victim's object selector.
		/// </summary>
		private static Str str_victimHighlighting = Str.create("victimHighlighting");
		private static readonly Str str_victimbonusactive = Str.create("victimbonusactive");
		/// <summary>
		/// Variable raised by one each time destroyVictim finishes a victim.
		/// </summary>
		private static Str str_killsystemActivations = Str.create("killsystemActivations");

		/// <summary>
		/// Indicators are first added for entities that already carry a kill label; the two label
		/// listeners then cover labels added or removed later.
		/// </summary>
		public static void onLevelLoaded() {
			addKillIndicators();

			myAddLabelEventListenerHolder = HermesBootManager.ourContext.getEventBoard().registerListener(delegate(AddLabelClientEvent evt) {
				Str label = evt.myLabel;
				// The label's position gives its price, e.g. kill15 sits at index 2, so the
				// indicator shows (2 + 1) * 5 = 15.
				if (myKillLabels.Contains(label)) {
					int killPrice = getPriceForLabelIndex(myKillLabels.IndexOf(label));
					addKillIndicatorSingleEntity(evt.myEntity, killPrice);
				}
			});
			myRemoveLabelEventListenerHolder = HermesBootManager.ourContext.getEventBoard().registerListener(delegate(RemoveLabelClientEvent evt) {
				Str label = evt.myLabel;
				if (myKillLabels.Contains(label)) {
					removeKillIndicatorSingleEntity(evt.myEntity);
				}
			});
			// Every change of killPower re-runs checkPossibility.
			myVarChangeListener = HermesBootManager.ourContext.getVarBoard().getVariable(HermesStrings.str_killPower).addValueListener(delegate(CalcVar calcVar, float oldValue, float newValue) {
				checkPossibility();
			});
		}

		/// <summary>
		/// Only removes indicators. In this file they are added back only by an AddLabelClientEvent
		/// or by the next onLevelLoaded.
		/// </summary>
		private static void checkPossibility() {
			if (!isUseStillPossible()) {
				removeKillIndicators();
			}
		}

		/// <summary>
		/// A soul-labeled entity in the level keeps the indicators whatever the power. Otherwise at
		/// least one affordable target must exist that is neither under construction nor marked.
		/// </summary>
		private static bool isUseStillPossible() {
			if (LevelObject.getLevelObject().getLabeledEntities(HermesStrings.str_soul).Count > 0) {
				return true;
			}
			return isEnoughPowerToActivate();
		}

		/// <summary>
		/// Undoes the listeners from onLevelLoaded and from any activation, and cancels a pending
		/// switch-off. Indicators already attached to entities are left in place.
		/// </summary>
		public static void clear() {
			if (myActionListenerHolder != null) {
				myActionListenerHolder.unlisten();
				myActionListenerHolder = null;
			}

			if (myAddLabelEventListenerHolder != null) {
				myAddLabelEventListenerHolder.unlisten();
				myAddLabelEventListenerHolder = null;
			}
			if (myRemoveLabelEventListenerHolder != null) {
				myRemoveLabelEventListenerHolder.unlisten();
				myRemoveLabelEventListenerHolder = null;
			}

			HermesBootManager.ourContext.getVarBoard().getVariable(HermesStrings.str_killPower).removeValueListener(myVarChangeListener);

			removeDisablingListener();

			myActiveTargets.Clear();
			myActiveTargetPrices.clear();
			isActive = false;
		}

		/// <summary>
		/// Attaches an indicator, showing the label's price, to every entity that currently holds
		/// one of the forty labels.
		/// </summary>
		private static void addKillIndicators() {
			for (int i = 0; i < myKillLabels.Count; i++) {
				int killPrice = getPriceForLabelIndex(i);
				List<Entity> entities = LevelObject.getLevelObject().getLabeledEntities(myKillLabels[i]);
				for (int j = 0; j < entities.Count; j++) {
					addKillIndicatorSingleEntity(entities[j], killPrice);
				}
			};
		}

		private static void removeKillIndicators() {
			for (int i = 0; i < myKillLabels.Count; i++) {
				List<Entity> entities = LevelObject.getLevelObject().getLabeledEntities(myKillLabels[i]);
				for (int j = 0; j < entities.Count; j++) {
					removeKillIndicatorSingleEntity(entities[j]);
				}
			};
		}

		/// <summary>
		/// Builds the indicator from the killpriceindicator resource, writes the price into its
		/// priceCount child, and places it at the top right of the entity's animator bounds. Its z
		/// comes from the indicator layer's offset added to the gridground layer's z.
		/// </summary>
		private static void addKillIndicatorSingleEntity(Entity entity, int price) {
			ADBasedPropertyComponent positionComponent = entity.get<ADBasedPropertyComponent>(ADBasedPropertyComponent.TYPE_RENDER);
			MeshAnimator animator = entity.get<MeshAnimatorComponent>(MeshAnimatorComponent.type).animator;
			
			MeshAnimator indicator = AnimatorRegistry.createFromResource<MeshAnimator>(str_killpriceindicatorName, true);
			indicator.setSequence(indicator.getDefaultSequence(), SequenceSwitchType.Normal);
			indicator.getChildByName<TextObjectTMP>("priceCount").setText(price.ToString());

			float boundsMaxX = animator.getBoundsMaxX(positionComponent);
			float boundsMaxY = animator.getBoundsMaxY(positionComponent);
			LevelObject levelObject = LevelObject.getLevelObject();
			float indicatorZOffset = ADBasedPropertyComponent.getZOffsetByLayer(BaseBootManager.INDICATOR_LAYER, positionComponent.objectLayer);
			bool isKera = animator.getName().Equals(HermesStrings.str_kera);
			float indicatorPosX = positionComponent.getGameObject().transform.position.x + boundsMaxX;
			if(isKera) {
				// Entities whose animator is named kera get their indicator moved 0.3 further
				// left.
				indicatorPosX = indicatorPosX - 0.3f;
			}
			Vector3 indicatorPos = new Vector3(indicatorPosX, positionComponent.getGameObject().transform.position.y + boundsMaxY, levelObject.GridgroundLayer.transform.position.z + indicatorZOffset);
			
			// The world position is assigned after the part is attached at Vector3.zero and its
			// scale and angle are stabilized, so the computed position is the one that holds.
			animator.addPart(str_killpriceindicatorName, indicator, Vector3.zero, PartTypeEnum.indicator, true);
			BaseBootManager.stabilizeIndicatorScaleAndAngle(indicator, positionComponent);
			indicator.transform.position = indicatorPos;
		}

		/// <summary>
		/// Detaches the indicator part at once but defers destroying it to a main-thread job with
		/// delay 0. The isAlive check keeps a part that is already gone from being destroyed a
		/// second time.
		/// </summary>
		private static void removeKillIndicatorSingleEntity(Entity entity) {
			MeshAnimator animator = entity.get<MeshAnimatorComponent>(MeshAnimatorComponent.type).animator;
			if (animator != null) {
				BaseObject partToRemove = animator.getPart(str_killpriceindicatorName);
				if (partToRemove != null) {
					animator.removePart(partToRemove);
					HermesBootManager.ourContext.getJobBoard().doLaterMain(0, delegate() {
						if(partToRemove.isAlive()) {
							partToRemove.destroy();
						}
					}, "destroy part(removeKillIndicator)");
				}
			}
		}

		public static void turnKillSightOn() {
			isActive = true;
			// Clears any disabling or action listener and pending switch-off job left from an
			// earlier activation, so a second activation does not stack listeners.
			removeDisablingListener();
			// The power is truncated to an int, so 17.9 counts as 17.
			int killPower = (int)HermesBootManager.ourContext.getVarBoard().getVariable(HermesStrings.str_killPower).getValue();
			for (int i = 0; i < myKillLabels.Count; i++) {
				int killPrice = getPriceForLabelIndex(i);
				// Prices rise with the index, so with 17 power only kill5, kill10 and kill15 are
				// scanned, and kill20 ends the loop.
				if(killPrice > killPower) {
					break;
				}
				List<Entity> entities = LevelObject.getLevelObject().getLabeledEntities(myKillLabels[i]);
				for (int j = 0; j < entities.Count; j++) {
					Entity entity = entities[j];
					// Entities under construction or already marked are skipped, the same filter
					// used by checkForValidTargets.
					if (!EntityUtils.isUnderConstruction(entity) && !EntityUtils.isMarked(entity)) {
						myActiveTargets.Add(entity);
						myActiveTargetPrices.put(entity, killPrice);
						turnKillSightOnSingleTarget(entity, killPrice);
					}
				}
			};
			// Click listeners are registered only when at least one target was highlighted.
			if (myActiveTargets.Count > 0) {
				registerDisablingListener();
				registerActionListener();
			}
		}

		/// <summary>
		/// markTargetAsVictim takes the victim out of myActiveTargets first, so the
		/// turnKillSightOff that follows restores only the other targets.
		/// </summary>
		private static void registerActionListener() {
			myActionListenerHolder = HermesBootManager.ourContext.getEventBoard().registerListener(delegate(EntityClickEvent evt) {
				if (myActiveTargets.Contains(evt.myEntity)) {
					markTargetAsVictim(evt.myEntity);
					HermesBootManager.ourContext.getEventBoard().fireEvent(new KillSystemSwitchOffEvent());
					turnKillSightOff();
				}
			});
		}

		/// <summary>
		/// Holds the MouseClickEvent listener that schedules the delayed switch-off.
		/// </summary>
		private static IListenerHolder myDisablingListenerHolder;
		/// <summary>
		/// Non-null while a delayed switch-off is scheduled, which stops further clicks from
		/// scheduling another.
		/// </summary>
		private static ADisposable myDisablingJob;
		/// <summary>
		/// Holds the EntityClickEvent listener that picks the victim.
		/// </summary>
		private static IListenerHolder myActionListenerHolder;
		/// <summary>
		/// The first mouse click schedules the kill sight to switch off 200 later; later clicks
		/// find that job pending. A click on a valid target is handled by the action listener,
		/// which switches off immediately. If the delayed job has already been scheduled by then,
		/// turnKillSightOff removes it.
		/// </summary>
		private static void registerDisablingListener() {
			myDisablingListenerHolder = HermesBootManager.ourContext.getEventBoard().registerListener(delegate(MouseClickEvent evt) {
				if (myDisablingJob != null)
					return;
				// The returned handle is kept so removeDisablingListener can cancel the job
				// through removeJob.
				myDisablingJob = HermesBootManager.ourContext.getJobBoard().doLater(200, delegate() {
					HermesBootManager.ourContext.getEventBoard().fireEvent(new KillSystemSwitchOffEvent());
					turnKillSightOff();
				}, "turnKillSightOffJob");
			});
		}

		/// <summary>
		/// Each holder is released and nulled only if it is set, so calling this from
		/// turnKillSightOn, turnKillSightOff and clear in any order does nothing extra.
		/// </summary>
		private static void removeDisablingListener() {
			if (myDisablingListenerHolder != null) {
				myDisablingListenerHolder.unlisten();
				myDisablingListenerHolder = null;
			}
			if(myDisablingJob != null) {
				HermesBootManager.ourContext.getJobBoard().removeJob(myDisablingJob);
				myDisablingJob = null;
			}
			if (myActionListenerHolder != null) {
				myActionListenerHolder.unlisten();
				myActionListenerHolder = null;
			}
		}

		/// <summary>
		/// Restores click actions, highlighting and popup keys on each target still active, then
		/// empties both collections.
		/// </summary>
		public static void turnKillSightOff() {
			isActive = false;
			removeDisablingListener();
			for (int i = 0; i < myActiveTargets.Count; i++) {
				turnKillSightOffSingleTarget(myActiveTargets[i]);
			}
			myActiveTargets.Clear();
			myActiveTargetPrices.clear();
		}

		private static void markTargetAsVictim(Entity target) {
			// The price must be read before the entry is removed on the next lines.
			int killPrice = myActiveTargetPrices.get(target);
			myActiveTargets.Remove(target);
			myActiveTargetPrices.remove(target);
			turnKillSightOffSingleTarget(target);
			removeKillIndicatorSingleEntity(target);
			PopupComponent popupComponent = target.get<PopupComponent>(PopupComponent.type);
			// These keys were just removed by turnKillSightOffSingleTarget and are set again here,
			// so the victim keeps its forced green selector with the popup hidden.
			popupComponent.popupDetails.put(SystemStrings.str_forceSelector, true);
			popupComponent.popupDetails.put(SystemStrings.str_hidePopup, true);
			popupComponent.popupDetails.put(SystemStrings.str_definedSelectorColor, SystemStrings.str_green);

			// A kill15 victim taken with 30 power leaves 15.
			HermesBootManager.ourContext.getVarBoard().getVariable(HermesStrings.str_killPower).dec(killPrice);

			FeatureComponent featureComp = target.get<FeatureComponent>(FeatureComponent.type);
			ClickActionComponent clickActionComp = target.get<ClickActionComponent>(ClickActionComponent.type);
			LabelComponent labelComp = target.get<LabelComponent>(LabelComponent.type);
			// The price maps back to the label the target was found under: 15 / 5 - 1 = 2, which
			// is kill15.
			int labelIndex = getLabelIndexForPrice(killPrice);
			labelComp.removeLabel(myKillLabels[labelIndex]);

			MeshAnimator animator = target.get<MeshAnimatorComponent>(MeshAnimatorComponent.type).animator;
			// The two features are stored in popupDetails before the features are unbound from the
			// entity, so that destroyVictim can still run their changeVariables actions when the victim
			// dies.
			FeatureBase workCompletedFeature = featureComp.entityFeatures.getFeature(SystemStrings.str_workCompleted);
			FeatureBase returnToBaseFeature = featureComp.entityFeatures.getFeature(SystemStrings.str_returnedToBase);
			popupComponent.popupDetails.put(SystemStrings.str_workCompleted, workCompletedFeature);
			popupComponent.popupDetails.put(SystemStrings.str_returnedToBase, returnToBaseFeature);
			featureComp.entityFeatures.unbind(target);
			// hitsRequired is captured by the click listener below and counted down by it, and
			// initialTotal stays fixed as the denominator for the hp bar.
			int hitsRequired = NIMathUtils.randomNormal(5, 8);
			int initialTotal = hitsRequired;

			UITween hitbarShowingAnimation = UITweens.createNewTween_AlphaRelative(animator, true);

			clickActionComp.put(str_victimHighlighting, hitbarShowingAnimation);
			UITweens.runTween(hitbarShowingAnimation);

			ADBasedPropertyComponent positionComponent = target.get<ADBasedPropertyComponent>(ADBasedPropertyComponent.TYPE_RENDER);
			// The pooled hp bar starts full, sits 0.1 above the animator's bounds, and is stored
			// in popupDetails so launchShotEffect can find it.
			ProgressBarControl hpbar = ProgressBarControl.getFromPool(str_hpbar);
			hpbar.setValue(1f, false);
			hpbar.setActive(true);
			float hpbarPosY = animator.getBoundsMaxY(positionComponent) + 0.1f;
			animator.addChild(hpbar, new Vector3(0, hpbarPosY, ProgressBarControl.PROGRESSBAR_Z - positionComponent.myParallaxOffset), false);
			popupComponent.popupDetails.put(str_hpbar, hpbar);
			animator.addCollider(null);
			// Each left click uses up one hit and launches a shot carrying the count left after
			// it. Clicks after the count reaches zero do nothing.
			animator.addLBClickListener(delegate() {
				if(hitsRequired > 0) {
					hitsRequired--;
					HermesBootManager.ourContext.getSoundBoard().playSfx("tradetent_complete");
					launchShotEffect(target, initialTotal, hitsRequired);
				}
			});
			ObjectSelector.addObjectSelector(str_victimHighlighting, target, str_victimbonusactive);
		}

		/// <summary>
		/// Reads the two features stored by markTargetAsVictim and drops every click listener so no
		/// more shots start. It then runs only the changeVariables actions of each feature, with a
		/// no-op completion callback, before destroying the entity and counting the activation.
		/// </summary>
		private static void destroyVictim(Entity target) {
			MeshAnimator animator = target.get<MeshAnimatorComponent>(MeshAnimatorComponent.type).animator;
			PopupComponent popupComponent = target.get<PopupComponent>(PopupComponent.type);

			FeatureBase workCompletedFeature = null;
			FeatureBase returnToBaseFeature = null;
			if (popupComponent.popupDetails.hasKey(SystemStrings.str_workCompleted)) {
				workCompletedFeature = (FeatureBase)popupComponent.popupDetails.get(SystemStrings.str_workCompleted);
			}
			if (popupComponent.popupDetails.hasKey(SystemStrings.str_returnedToBase)) {
				returnToBaseFeature = (FeatureBase)popupComponent.popupDetails.get(SystemStrings.str_returnedToBase);
			}
			animator.removeAllLBClickListeners();
			if(workCompletedFeature != null) {
				List<ActionBase> actions = workCompletedFeature.getActionsByType(SystemStrings.str_changeVariables);
				for(int i = 0; i < actions.Count; i++) {
					actions[i].process(workCompletedFeature, target, emptyDelegate);
				}
			}
			if(returnToBaseFeature != null) {
				List<ActionBase> actions = returnToBaseFeature.getActionsByType(SystemStrings.str_changeVariables);
				for(int i = 0; i < actions.Count; i++) {
					actions[i].process(returnToBaseFeature, target, emptyDelegate);
				}
			}
			EntityUtils.destroyGameplayEntity(target, "destroyTween");

			HermesBootManager.ourContext.getVarBoard().getVariable(str_killsystemActivations).inc(1);
		}

		/// <summary>
		/// Shared no-op callback passed to ActionBase.process.
		/// </summary>
		static ACallable emptyDelegate = delegate() { };

		static readonly Str str_hpbar = Str.create("hpbarControl");
		static readonly Str str_motionTween = Str.create("motionTween");
		/// <summary>
		/// Sends a mana shot from the ManaIcon UI element to the target's x and y at z -260. When
		/// the tween ends, the shot's own remaining count sets the bar, e.g. 3 left of 6 gives 0.5.
		/// At 0 the bar is hidden, returned to the pool and the victim destroyed, and the shot
		/// entity itself is destroyed every time.
		/// </summary>
		private static void launchShotEffect(Entity target, int totalShots, int shotsRemaining) {
			PopupComponent popupComponent = target.get<PopupComponent>(PopupComponent.type);
			Vector3 launchPosition = HermesBootManager.myLevelMainUIWindow.getChildByName<BaseObject>("ManaIcon").transform.position;
			ADBasedPropertyComponent targetPositionComponent = target.get<ADBasedPropertyComponent>(ADBasedPropertyComponent.TYPE_RENDER);
			
			Entity manaShot = createManaShot(launchPosition);
			float zPosition = -260f;
			UITween moveTween = UITweens.createNewTween_PositionAbsolute(manaShot, new Vector3(targetPositionComponent.x, targetPositionComponent.y, zPosition), true, 1.4f);
			moveTween.addAction(delegate() {
				// The as cast yields null rather than throwing when the stored value is missing or
				// not a progress bar.
				ProgressBarControl hpbar = popupComponent.popupDetails.get(str_hpbar) as ProgressBarControl;
				if(hpbar != null) {
					hpbar.setValue((float)shotsRemaining / (float)totalShots);
				}
				HermesBootManager.ourContext.getSoundBoard().playSfx("tradetent_complete");
				if (shotsRemaining == 0) {
					if(hpbar != null) {
						hpbar.setActive(false);
						ProgressBarControl.pushToPool(hpbar);
					}
					destroyVictim(target);
				}
				EntityUtils.destroyGameplayEntity(manaShot, "destroyTween");
			});
			EntityUtils.addTweenToTweenComponent(manaShot, str_motionTween, moveTween, false);
			UITweens.runTween(moveTween);
		}

		public static readonly Str str_manarotate = Str.create("manarotate");
		/// <summary>
		/// Takes a manarotate animator from the pool, tags its entity with the armageddon label,
		/// and adds it to the gridground layer at the launch point with z value 20;
		/// launchShotEffect then tweens it to the target.
		/// </summary>
		private static Entity createManaShot(Vector3 launchPosition) {
			LevelObject levelObject = LevelObject.getLevelObject();
			MeshAnimator manaShotAnimator = MeshAnimatorPool.popMeshAnimator(str_manarotate, false);
			manaShotAnimator.setSequence(manaShotAnimator.getDefaultSequence(), SequenceSwitchType.Normal);
			manaShotAnimator.setAlpha(1f);
			
			Entity entity = manaShotAnimator.getEntity();
			ADBasedPropertyComponent positionComponent = entity.get<ADBasedPropertyComponent>(ADBasedPropertyComponent.TYPE_RENDER);
			positionComponent.setAnimator(manaShotAnimator);
			positionComponent.shouldFollowAngle = true;
			entity.get<ColorComponent>(ColorComponent.type).shouldAdoptColor = true;
			entity.get<LabelComponent>(LabelComponent.type).addLabel(HermesStrings.str_armageddon);
			
			positionComponent.setZValue(20);
			
			levelObject.GridgroundLayer.addChild(manaShotAnimator, new Vector3(), false);
			positionComponent.setPosition(launchPosition.x, launchPosition.y);
			positionComponent.setScale(1f, 1f);
			return entity;
		}

		/// <summary>
		/// Disables the entity's normal click actions and highlights it, and sets popup keys that
		/// force a green selector and hide its popup; turnKillSightOffSingleTarget reverses each
		/// step.
		/// </summary>
		private static void turnKillSightOnSingleTarget(Entity target, int killPrice) {
			PopupComponent popupComponent = target.get<PopupComponent>(PopupComponent.type);
			popupComponent.popupDetails.put(SystemStrings.str_forceSelector, true);
			EntityUtils.disableClickActions(target);
			EntityUtils.highlightEntity(target, false);
			popupComponent.popupDetails.put(SystemStrings.str_hidePopup, true);
			popupComponent.popupDetails.put(SystemStrings.str_definedSelectorColor, SystemStrings.str_green);
		}

		private static void turnKillSightOffSingleTarget(Entity target) {
			PopupComponent popupComponent = target.get<PopupComponent>(PopupComponent.type);
			popupComponent.popupDetails.removeKey(SystemStrings.str_forceSelector);
			EntityUtils.enableClickActions(target);
			EntityUtils.unhighlightEntity(target);
			popupComponent.popupDetails.removeKey(SystemStrings.str_hidePopup);
			popupComponent.popupDetails.removeKey(SystemStrings.str_definedSelectorColor);
		}

		public static readonly Str str_tempSelector = Str.create("tempSelector");

		/// <summary>
		/// Uses the same price-ordered scan as turnKillSightOn but stops at the first valid target.
		/// Below 5 power it returns false at once.
		/// </summary>
		public static bool isEnoughPowerToActivate() {
			bool result = false;
			int killPower = (int)HermesBootManager.ourContext.getVarBoard().getVariable(HermesStrings.str_killPower).getValue();
			for (int i = 0; i < myKillLabels.Count; i++) {
				int killPrice = getPriceForLabelIndex(i);
				if(killPrice > killPower) {
					break;
				}
				if (checkForValidTargets(LevelObject.getLevelObject().getLabeledEntities(myKillLabels[i]))) {
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false for an empty list.
		/// </summary>
		private static bool checkForValidTargets(List<Entity> entities) {
			bool result = false;
			for (int i = 0; i < entities.Count; i++) {
				Entity entity = entities[i];
				if (!EntityUtils.isUnderConstruction(entity) && !EntityUtils.isMarked(entity)) {
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Index 0 gives 5 and index 39 gives 200.
		/// </summary>
		private static int getPriceForLabelIndex(int i) {
			return (i + 1) * 5;
		}

		/// <summary>
		/// Inverse of getPriceForLabelIndex, e.g. 200 gives index 39.
		/// </summary>
		private static int getLabelIndexForPrice(int price) {
			return (price / 5 - 1);
		}
	}

	/// <summary>
	/// Fired just before turnKillSightOff on both switch-off paths, after a victim is picked or
	/// when the delayed job runs; it carries no data.
	/// </summary>
	public class KillSystemSwitchOffEvent : AbstractEvent {
	}
}
