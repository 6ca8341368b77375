/*
 * Drops a pooled meteor animator onto a target entity, plays an explosion and then runs the
 * configured actions on hit. launchMeteor builds one tween sequence. The meteor moves from a point
 * above and beside the target to its effect dot, then shrinks and fades while a pooled explosion
 * grows in, and finally the explosion shrinks and fades. The impact actions run when the shrink
 * step ends, and both animators go back to the pool when the sequence finishes. process reports
 * completion right after launching, before the meteor lands.
 */
using System;
using UnityEngine;
using ni.serialization;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.animation.mesh;
using ni.utils.str;
using ni.utils.math;
using ni.game.logic;
using ni.utils;
using ni.events;
using ni.game.gameresources.events;
using hermes;
using ni.utils.calc;

namespace hermes.logic.actions
{
	public class LaunchArmageddonAction: ActionBase
	{
		/// <summary>
		/// Actions run against the target when the meteor's shrink step ends; filled from
		/// "actionsOnHit".
		/// </summary>
		private readonly FastList<ActionBase> myActionsOnHit = new FastList<ActionBase>(8);
		/// <summary>
		/// Final scale of the explosion; read from "explosionSizeMultiplier", and 1 when that value
		/// is absent.
		/// </summary>
		private float myExplosionSizeMultiplier = 1f;
		
		public override ActionBase createInstance()
		{
			return new LaunchArmageddonAction();
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			
			loadActionsFromJson(json, "actionsOnHit", myActionsOnHit);
			myExplosionSizeMultiplier = json.getFloat("explosionSizeMultiplier", 1f);
		}

		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			ProjectContext.getLogger(LogLevel.Debug)?.log("red", "Process LaunchArmageddonAction, entity: " + EntityUtils.getEntityNameForLog(entity) +"\", feature:" + feature.getName().String);
			
			launchMeteor(entity, feature);
			complete();
		}

		private void launchMeteor(Entity target, FeatureBase feature)
		{
			LevelObject lo = LevelObject.getLevelObject();
			TransformDataComponent tdcTarget = target.getComponent<TransformDataComponent>(TransformDataComponent.ID);
			MeshAnimator meshAnimator = MeshAnimatorPool.popMeshAnimator(HermesStrings.str_armageddon, false);
			meshAnimator.setSequence(meshAnimator.getDefaultSequence(), SequenceSwitchType.Normal);
			meshAnimator.setAlpha(1f);
			Entity entityBall = meshAnimator.getEntity();
			TransformDataComponent transformDataComponent = entityBall.getComponent<TransformDataComponent>(TransformDataComponent.ID);
			transformDataComponent.setAnimator(meshAnimator);
			transformDataComponent.shouldFollowAngle = true;
			entityBall.getComponent<ColorComponent>(ColorComponent.ID).shouldAdoptColor = true;
			LabelComponent nameComponent = entityBall.getComponent<LabelComponent>(LabelComponent.ID);
			nameComponent.addLabel(HermesStrings.str_armageddon);
			// The meteor sits at z 20 and the explosion at 21.
			transformDataComponent.setZValue(20);
			lo.GridgroundLayer.addChild(meshAnimator, Vector3.zero, false);
			transformDataComponent.setAngle(330f);
			// The start point is at y 7, shifted in x by (7 - target y) / 1.7320508. Example: a
			// target at (2, 3) gives a start of about (4.31, 7).
			transformDataComponent.setPosition(tdcTarget.x + (7 - tdcTarget.y) / 1.7320508f, 7);
			transformDataComponent.setScale(1, 1);
			// The meteor heads for the target's effect dot rather than its transform position.
			Vector3 targetPos = DotComponent.getDotPosition(target, ni.game.logic.SystemStrings.str_effect);
			
			ni.tween.Tween meteorTween = TweenUtils.createNewTween_PositionFromTo(
				entityBall,
				(Vector2) transformDataComponent.getPosition(),
				(Vector2) targetPos,
				false,
				1.75f,
				new EasingFunction(Easing.linear)
			);
			// Assigned only when the movement step finishes; until then the setters below see null
			// and skip the explosion.
			MeshAnimator meshAnimatorBoom = null;
			TransformDataComponent transformDataComponentBoom = null;
			meteorTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate() {
				meshAnimatorBoom = MeshAnimatorPool.popMeshAnimator(HermesStrings.str_armageddonboom, false);
				meshAnimatorBoom.setSequence(meshAnimatorBoom.getDefaultSequence(), SequenceSwitchType.Normal);
				meshAnimatorBoom.setAlpha(0f);
				Entity entityBoom = meshAnimatorBoom.getEntity();
				transformDataComponentBoom= entityBoom.getComponent<TransformDataComponent>(TransformDataComponent.ID);
				transformDataComponentBoom.setAnimator(meshAnimatorBoom);
				transformDataComponentBoom.shouldFollowAngle = true;
				entityBoom.getComponent<ColorComponent>(ColorComponent.ID).shouldAdoptColor = true;
				transformDataComponentBoom.setZValue(21);
				lo.GridgroundLayer.addChild(meshAnimatorBoom, Vector3.zero, false);
				transformDataComponentBoom.setPosition(tdcTarget.x, tdcTarget.y);
				transformDataComponentBoom.setScale(myExplosionSizeMultiplier, myExplosionSizeMultiplier);
			}));

			// Over 0.2 the value goes from 1 to 0. The meteor's scale and alpha follow its cube;
			// the explosion's alpha follows 1 minus the value, and its scale follows the
			// multiplier times that. Example: at 0.5 the meteor is at 0.125, and with a multiplier
			// of 2 the explosion's scale is 1.
			ni.tween.Tween meteorScaleTween = new Vector1Tween(0.2f, 1, 0, new EasingFunction(Easing.linear), new ValueSetter( delegate(object value) {
				float scaleFactor = (float)value;
				float cubicScaleFactor = scaleFactor * scaleFactor * scaleFactor;
				if (transformDataComponent != null) {
					transformDataComponent.setScale(cubicScaleFactor, cubicScaleFactor);
				}
				if (meshAnimator != null) {
					meshAnimator.setAlpha(cubicScaleFactor);
				}
				if (transformDataComponentBoom != null) {
					float invScale = myExplosionSizeMultiplier * (1 - scaleFactor);
					transformDataComponentBoom.setScale(invScale, invScale);
				}
				if (meshAnimatorBoom != null) {
					meshAnimatorBoom.setAlpha(1 - scaleFactor);
				}
			}), false);
			meteorScaleTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate() {
				// Impact actions run here, between the explosion's grow-in and its fade.
				if (target != null) {
					processImpactEffects(target, feature);
				}
			}));
			// Over 0.8 the explosion's alpha follows the value from 1 to 0 and its scale follows
			// the multiplier times the value, so it shrinks as it fades.
			ni.tween.Tween boomScaleTween = new Vector1Tween(0.8f, 1, 0, new EasingFunction(Easing.linear), new ValueSetter(delegate(object value) {
				if (meshAnimatorBoom != null) {
					meshAnimatorBoom.setAlpha((float)value);
				}
				if (transformDataComponentBoom != null) {
					float invScale = myExplosionSizeMultiplier * (float)value;
					transformDataComponentBoom.setScale(invScale, invScale);
				}
			}), false);
			ni.tween.TweenSequence motionTween = new ni.tween.TweenSequence(false);
			motionTween.addTween(meteorTween);
			motionTween.addTween(meteorScaleTween);
			motionTween.addTween(boomScaleTween);
			// Labels are cleared and both animators are returned to the pool under their own
			// names, ready for popMeshAnimator to reuse.
			motionTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate() {
				nameComponent.clearLabels();
				MeshAnimatorPool.pushMeshAnimator(meshAnimator.getName(), meshAnimator);
				MeshAnimatorPool.pushMeshAnimator(meshAnimatorBoom.getName(), meshAnimatorBoom);
			}));
			motionTween.start(false);
			motionTween.start();
			ni.tween.TweenManager.addTween(motionTween);
			// Registered on the meteor entity's TweenComponent under str_armageddonTween.
			entityBall.getComponent<TweenComponent>(TweenComponent.ID).addTween(HermesStrings.str_armageddonTween, motionTween);
		}

		private void processImpactEffects(Entity entity, FeatureBase feature) {
			// The completion callback is empty, so nothing waits for the impact actions to finish.
			ActionBase.processAllActions(feature, myActionsOnHit, entity, delegate () {

			});
		}
	}
}
