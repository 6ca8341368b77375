/*
 * Cycles a small icon above a building, one at a time, for each resource that the building works
 * need but the game data holds too little of. process connects five event listeners to the entity.
 * It puts one shared destroy handler on the building animator and on the two objects it creates,
 * builds a resource-name list that runs parallel to the menu features, and starts the cycle. Each
 * cycle waits a random delay, rebuilds the icon list and fades an icon in. It then schedules a
 * fade-out, and when that ends it moves to the next icon and schedules again. myIsMenuOpen and
 * myIsUnderWork gate every show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ni.serialization;
using ni.events;
using ni.game.logic.features;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.animation.mesh;
using ni.utils.str;
using ni.utils.math;
using ni.game.based;
using ni.game.logic;
using ni.utils;
using ni.utils.calc;

namespace hermes.logic.actions
{
	public class CreateIconsCarouselAction: ActionBase
	{
		/// <summary>
		/// Position in myIconsToShow of the next icon to show; it is advanced after each fade-out
		/// and wrapped back to 0 when it runs past the end of the list.
		/// </summary>
		private int myCurrentIndex;
		private static readonly Str str_iconBackgroundResource = Str.create("messagebg4");
		private MeshAnimatorObject myIcon;
		private MeshAnimatorObject myIconBackground;
		private static readonly Vector3 myIconLocalPosition = new Vector3(0, 0.08f, -0.01f);
		private static readonly Vector3 myIconLocalScale = new Vector3(1f, 1f, 1f);
		private static readonly Vector3 myIconBackgroundLocalPosition = new Vector3(0.4f, 0.8f, -400f);
		private List<FeatureBase> myMenuFeatures;
		/// <summary>
		/// Holds one entry for each myMenuFeatures entry, at the same index, so an IndexOf hit here
		/// selects the matching feature's icon.
		/// </summary>
		private List<Str> myMenuFeaturesResourceNames;
		private List<Str> myIconsToShow = new List<Str>();
		/// <summary>
		/// At most one show job is kept pending: startIconsShow cancels this job before adding a
		/// new one, and the retries reuse the field.
		/// </summary>
		private Job myShowJob;
		private Job myHideIconJob;
		private ni.tween.Tween myShowIconTween;
		private ni.tween.Tween myHideIconTween;
		private bool myIsMenuOpen;
		private bool myIsUnderWork;
		/// <summary>
		/// Applied to the icon on each show, replacing the scale of 1 set when the icon is created.
		/// </summary>
		private Vector3 iconScale = new Vector3(0.7f, 0.7f, 1f);
		private static readonly Str str_buildingOwner = Str.create("buildingOwner");

		public override ActionBase createInstance()
		{
			return new CreateIconsCarouselAction();
		}

		/// <summary>
		/// Rebuilds the list from scratch on each show cycle, so an icon drops out as soon as its
		/// resource is no longer short.
		/// </summary>
		private void updateIconsToShowList() {
			// Stays null until process has found at least one menu feature, so a cycle can't read
			// the parallel lists before they exist.
			if (myMenuFeaturesResourceNames == null) {
				return;
			}
			myIconsToShow.Clear();
			ReadOnlyFastList<IEntity> storages = ProjectContext.entityManager.getEntities(ProjectContext.entityManager.createQuery(new Type[]{typeof(MeshComponent), typeof(LabelComponent)}).build());
			
			for (int i = 0; i < storages.count(); i++) {
				IEntity storage = storages.get(i);
				// Buildings under construction, marked ones and ones without a mesh don't request
				// resources.
				if (EntityUtils.isUnderConstruction(storage) || EntityUtils.isMarked((Entity) storage.getEntity()) || storage.getComponent<MeshComponent>(MeshComponent.ID) == null) {
					continue;
				}
				ActorWorkFeature workFeature = EntityUtils.getActorWorkFeature(storage) as ActorWorkFeature;
				if (workFeature == null) {
					continue;
				}
				List<CalcVarBase> needResos = workFeature.getCost();
				for (int i2 = 0; i2 < needResos.Count; i2++) {
					CalcVarBase resource = needResos[i2];
					// IndexOf returns the first match, so when two menu features map to the same
					// resource, the earlier feature's icon is used.
					int menuIndex = myMenuFeaturesResourceNames.IndexOf(resource.getName());
					if (menuIndex >= 0) {
						Str iconName = myMenuFeatures[menuIndex].getIconName();
						// Skips duplicates, so a resource needed by several buildings still shows
						// one icon.
						if (!myIconsToShow.Contains(iconName)) {
							// The test is strictly less than: with a cost of 10 and a stored value
							// of 4 the icon is added, but with a stored value of 10 it is not.
							if (TypeConvert.asFloat(ProjectContext.gameData.getVariable(resource.getName()).getValue()) < TypeConvert.asFloat(resource.getValue())) {
								myIconsToShow.Add(iconName);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Derives each menu feature's resource name through its returned-to-base feature, then
		/// that feature's change-variables action, then the first variable's name. A feature where
		/// any link is missing gets Str.Empty, so the indices stay aligned.
		/// </summary>
		private void createMenuFeaturesResorceNames()
		{
			myMenuFeaturesResourceNames = new List<Str>(myMenuFeatures.Count);
			for (int i = 0; i < myMenuFeatures.Count; ++i) {
				Str resourceName = Str.Empty;
				ActorWorkFeature feature = myMenuFeatures[i] as ActorWorkFeature;
				if (feature != null) {
					FeatureBase backFeature = feature.getReturnedToBaseFeature();
					if (backFeature != null) {
						ActionBase changeVarAction = backFeature.getActionByType(SystemStrings.str_changeVariables);
						if (changeVarAction != null) {
							resourceName = ((ChangeVariablesAction) changeVarAction).myVariables[0].getName();
						}
					}
				}
				myMenuFeaturesResourceNames.Add(resourceName);
			}
		}

		/// <summary>
		/// Calls complete() at once; the carousel keeps running afterwards through the registered
		/// listeners and jobs, and stops only through the destroy handler.
		/// </summary>
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			if (entity != null && entity.isAlive()) {
				// Without a building owner on the blackboard, nothing is set up.
				Entity buildingOwner =  EntityUtils.getObjectFromBlackboard(entity, str_buildingOwner) as Entity;
				if (buildingOwner != null) {
					IListenerHolder showFeaturesMenuListenerHolder = ProjectContext.eventHandler.registerListener(new EventCallback<FeaturesMenuEvent>(delegate(FeaturesMenuEvent evt) {
						if (evt.myEntity == entity) {
							// Menu state is recorded before the show or cancel call, since
							// startIconsShow reads it through canBeShown.
							myIsMenuOpen = evt.myIsShow;
							if (evt.myIsShow) {
								cancelIconsShow();
							} else {
								startIconsShow(buildingOwner);
							}
						}
					}));
					IListenerHolder startWorkOnItemEventListenerHolder = ProjectContext.eventHandler.registerListener(new EventCallback<StartWorkOnItemEvent>(delegate (StartWorkOnItemEvent evt) {
						if (evt.myEntity == entity) {
							myIsUnderWork = true;
							cancelIconsShow();
						}
					}));
					IListenerHolder finishWorkOnItemEventListenerHolder = ProjectContext.eventHandler.registerListener(new EventCallback<FinishWorkOnItemEvent>(delegate (FinishWorkOnItemEvent evt) {
						if (evt.myEntity == entity) {
							myIsUnderWork = false;
							startIconsShow(buildingOwner);
						}
					}));
					IListenerHolder cancelWorkOnItemEventListenerHolder = ProjectContext.eventHandler.registerListener(new EventCallback<CancelWorkOnItemEvent>(delegate (CancelWorkOnItemEvent evt) {
						if (evt.myEntity == entity) {
							myIsUnderWork = false;
							startIconsShow(buildingOwner);
						}
					}));
					// Reacts to pause events for every entity, not only this one, and reads the
					// current pause state instead of the event's contents.
					IListenerHolder gameplayPauseEventListenerHolder = ProjectContext.eventHandler.registerListener(new EventCallback<GameplayPauseEvent>(delegate (GameplayPauseEvent evt) {
						if (GeneralUtils.isGamePaused()) {
							cancelIconsShow();
						} else {
							startIconsShow(buildingOwner);
						}
					}));
					// One handler is shared by the building animator, the background and the icon,
					// so destroying any of them unregisters all five listeners and cancels the
					// pending jobs.
					HookHandler destroyHandler = new HookHandler(delegate () {
						showFeaturesMenuListenerHolder.unlisten();
						startWorkOnItemEventListenerHolder.unlisten();
						finishWorkOnItemEventListenerHolder.unlisten();
						cancelWorkOnItemEventListenerHolder.unlisten();
						gameplayPauseEventListenerHolder.unlisten();
						cancelAllJobs();
					});
					MeshAnimator buildingAnimator = buildingOwner.getComponent<MeshComponent>(MeshComponent.ID).getAnimator();
					buildingAnimator.addDestroyHandler(destroyHandler, null);
					
					FeaturesMenuFeature featureMenu = (FeaturesMenuFeature) entity.getComponent<FeatureComponent>(FeatureComponent.ID).entityFeatures.getFeature(SystemStrings.str_featuresMenu);
					if (featureMenu != null) {
						myMenuFeatures = featureMenu.getValidFeatures();
						// Objects are created only when there is at least one menu feature;
						// otherwise myIcon stays null and no cycle starts.
						if (myMenuFeatures.Count > 0) {
							createMenuFeaturesResorceNames();
							myIconBackground = BaseObject.createObject<MeshAnimatorObject> (null, true);
							myIconBackground.addDestroyHandler(destroyHandler, null);
							myIconBackground.setMesh(str_iconBackgroundResource);
							myIconBackground.name = "iconBackground";
							// The background is a hidden child of the building animator, and the
							// icon is a child of the background, so activating the background
							// shows both.
							buildingAnimator.addChild(myIconBackground, Vector3.zero, false);
							myIconBackground.setActive(false);
							// The Unity transform and the TransformDataComponent receive the same
							// position so the two stay in step; the icon uses the same pairing
							// below.
							myIconBackground.transform.localPosition = myIconBackgroundLocalPosition;
							myIconBackground.TransformDataComponent.setLocalPosition(myIconBackgroundLocalPosition);

							myIcon = BaseObject.createObject<MeshAnimatorObject> (null, true);
							myIcon.addDestroyHandler(destroyHandler, null);
							myIcon.name = "icon";
							myIconBackground.addChild(myIcon, Vector3.zero, false);
							myIcon.transform.localPosition = myIconLocalPosition;
							myIcon.TransformDataComponent.setLocalPosition(myIconLocalPosition);
							myIcon.transform.localScale = myIconLocalScale;
							myIcon.TransformDataComponent.setScale(myIconLocalScale.x, myIconLocalScale.y);
							
							startIconsShow(buildingOwner);
						}
					}
				}
			}
			complete();
		}

		/// <summary>
		/// Used only on destruction; it cancels without running the hide job, so nothing fades out.
		/// </summary>
		private void cancelAllJobs() {
			ProjectContext.jobProcessor.cancelJob(myShowJob);
			ProjectContext.jobProcessor.cancelJob(myHideIconJob);
		}

		/// <summary>
		/// Unlike cancelAllJobs, a pending hide job is also invoked through run() before it is
		/// cancelled, and the field is cleared so a later hide starts fresh.
		/// </summary>
		private void cancelIconsShow() {
			ProjectContext.jobProcessor.cancelJob(myShowJob);
			if (myHideIconJob != null) {
				// Running the hide job starts the fade at once, so a visible icon fades out
				// instead of vanishing.
				myHideIconJob.run();
				ProjectContext.jobProcessor.cancelJob(myHideIconJob);
				myHideIconJob = null;
			}
		}

		/// <summary>
		/// Shows are blocked while the features menu is open or the entity is working on an item.
		/// </summary>
		private bool canBeShown() {
			return !myIsMenuOpen && !myIsUnderWork;
		}

		/// <summary>
		/// The gate is checked here and again when the job fires, since the state may change during
		/// the delay from NIMathUtils.randomNormal with arguments 5000 and 7000.
		/// </summary>
		private void startIconsShow(Entity buildingOwner) {
			if (!canBeShown()) {
				return;
			}
			ProjectContext.jobProcessor.cancelJob(myShowJob);
			myShowJob = ProjectContext.jobProcessor.addJob(NIMathUtils.randomNormal(5000, 7000), new R(delegate () {
				// When shows are blocked, or when no icon is needed, the job schedules
				// startIconsShow again after 2000 instead of ending the cycle.
				if (!canBeShown()) {
					ProjectContext.jobProcessor.cancelJob(myShowJob);
					myShowJob = ProjectContext.jobProcessor.addJob(2000, new R(delegate () {
						startIconsShow(buildingOwner);
					}), "StartIconsShowJob", false, 0);
					return;
				}
				updateIconsToShowList();
				if (myIconsToShow.Count == 0) {
					ProjectContext.jobProcessor.cancelJob(myShowJob);
					myShowJob = ProjectContext.jobProcessor.addJob(2000, new R(delegate () {
						startIconsShow(buildingOwner);
					}), "StartIconsShowJob", false, 0);
					return;
				}
				// Example: with three icons shown in turn, the index reaches 3 after the third
				// fade-out and wraps to 0; if the list shrank from four to two while the index was
				// 3, it also resets to 0.
				if (myCurrentIndex >= myIconsToShow.Count) {
					myCurrentIndex = 0;
				}
				myIcon.setMesh(myIconsToShow[myCurrentIndex]);
				myIcon.transform.localScale = iconScale;
				// Alpha is reset to 1 on both renderers because the previous fade-out left it at
				// 0.
				myIcon.myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0, 0, 1));
				myIconBackground.myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0, 0, 1));
				myIcon.myMeshAnimator.rendererHolder.updateShader();
				myIconBackground.myMeshAnimator.rendererHolder.updateShader();
				myIconBackground.setActive(true);
				// Both tweens are created once and restarted through start() on later cycles.
				if (myShowIconTween == null) {
					myShowIconTween = TweenUtils.createNewTween_Show(myIconBackground.transform, true, 0.5f);
					EntityUtils.addTweenToTweenComponent(buildingOwner, Str.create("showIconTween"), myShowIconTween, false);
				}
				myShowIconTween.start();
				ni.tween.TweenManager.addTween(myShowIconTween);
				// After 3000 the fade-out tween runs from 1 to 0 over 0.5, setting the alpha of
				// both renderers on each step.
				myHideIconJob = ProjectContext.jobProcessor.addJob(3000, new R(delegate () {
					if (myHideIconTween == null) {
						myHideIconTween = new Vector1Tween(0.5f, 1, 0, new EasingFunction(Easing.sineInOut), new ValueSetter(delegate (object value) {
							float hsbValue = (float) value;
							myIcon.myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0, 0, hsbValue));
							myIcon.myMeshAnimator.rendererHolder.updateShader();
							myIconBackground.myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0, 0, hsbValue));
							myIconBackground.myMeshAnimator.rendererHolder.updateShader();
						}), true);
						EntityUtils.addTweenToTweenComponent(buildingOwner, Str.create("hideIconTween"), myHideIconTween, false);
						// On finish the background is hidden, the index advanced and the tween
						// removed before the next show is scheduled, which closes the loop;
						// startIconsShow returns early while the menu is open or work is under
						// way.
						myHideIconTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate () {
							myIconBackground.setActive(false);
							myCurrentIndex++;
							ni.tween.TweenManager.removeTween(myHideIconTween);
							startIconsShow(buildingOwner);
						}));
					}
					myHideIconTween.start();
					ni.tween.TweenManager.addTween(myHideIconTween);
				}), "HideIconJob", false, 0);
			}), "ShowJob", false, 0);
		}
	}
}
