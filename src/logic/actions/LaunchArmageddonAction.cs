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
	/// <summary>
	/// Drops a meteor onto the target, swaps it for an explosion on impact, and then runs the
	/// on-hit actions after the meteor has shrunk away. complete() runs at once, before any of
	/// that.
	/// </summary>
	public class LaunchArmageddonAction: ActionBase
	{
		private readonly C.G<ActionBase> myActionsOnHit = new C.G<ActionBase>(8);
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

		public override void process(FeatureBase feature, D.s entity, b.J complete)
		{
			A.m.A(A.n.a)?.A("red", "Process LaunchArmageddonAction, entity: " + EntityUtils.getEntityNameForLog(entity) +"\", feature:" + feature.getName().String);
			
			launchMeteor(entity, feature);
			complete();
		}

		private void launchMeteor(D.s target, FeatureBase feature)
		{
			LevelObject lo = LevelObject.getLevelObject();
			e.a tdcTarget = target.a<e.a>(e.a.dsp);
			MeshAnimator meshAnimator = MeshAnimatorPool.popMeshAnimator(HermesStrings.str_armageddon, false);
			meshAnimator.setSequence(meshAnimator.getDefaultSequence(), SequenceSwitchType.Normal);
			meshAnimator.setAlpha(1f);
			D.s entityBall = meshAnimator.getEntity();
			e.a transformDataComponent = entityBall.a<e.a>(e.a.dsp);
			transformDataComponent.A((BaseObject) meshAnimator);
			transformDataComponent.dtf = true;
			entityBall.a<e.C>(e.C.dui).duk = true;
			E.t nameComponent = entityBall.a<E.t>(E.t.dqy);
			nameComponent.B(HermesStrings.str_armageddon);
			transformDataComponent.dtp(20);
			lo.GridgroundLayer.addChild(meshAnimator, Vector3.zero, false);
			transformDataComponent.A(330f);
			// Starts the meteor at height 7 and shifts x by the height difference divided by
			// sqrt(3), a 60-degree slant. A target at (2, 1) gives a start of (2 + 6/1.732, 7),
			// about (5.46, 7).
			transformDataComponent.A(tdcTarget.dsz + (7 - tdcTarget.dta) / 1.7320508f, 7);
			transformDataComponent.dtp(1, 1);
			Vector3 targetPos = E.r.B((a.Q) target, ni.game.logic.SystemStrings.str_effect);
			
			A.R meteorTween = A.r.A(
				(a.Q) entityBall,
				(Vector2) transformDataComponent.I(),
				(Vector2) targetPos,
				false,
				1.75f,
				new A.q(A.v.A)
			);
			// These are filled in when the fall ends; until then the scale tween's null checks
			// leave them alone.
			MeshAnimator meshAnimatorBoom = null;
			e.a transformDataComponentBoom = null;
			meteorTween.A(new A.Q(delegate() {
				meshAnimatorBoom = MeshAnimatorPool.popMeshAnimator(HermesStrings.str_armageddonboom, false);
				meshAnimatorBoom.setSequence(meshAnimatorBoom.getDefaultSequence(), SequenceSwitchType.Normal);
				meshAnimatorBoom.setAlpha(0f);
				D.s entityBoom = meshAnimatorBoom.getEntity();
				transformDataComponentBoom= entityBoom.a<e.a>(e.a.dsp);
				transformDataComponentBoom.A((BaseObject) meshAnimatorBoom);
				transformDataComponentBoom.dtf = true;
				entityBoom.a<e.C>(e.C.dui).duk = true;
				transformDataComponentBoom.dtp(21);
				lo.GridgroundLayer.addChild(meshAnimatorBoom, Vector3.zero, false);
				transformDataComponentBoom.A(tdcTarget.dsz, tdcTarget.dta);
				transformDataComponentBoom.dtp(myExplosionSizeMultiplier, myExplosionSizeMultiplier);
			}));

			A.R meteorScaleTween = new c.gv(0.2f, 1, 0, new A.q(A.v.A), new A.p( delegate(object value) {
				float scaleFactor = (float)value;
				// Cubing the factor makes the meteor shrink fast: halfway, at 0.5, its scale and
				// alpha are already 0.125.
				float cubicScaleFactor = scaleFactor * scaleFactor * scaleFactor;
				if (transformDataComponent != null) {
					transformDataComponent.dtp(cubicScaleFactor, cubicScaleFactor);
				}
				if (meshAnimator != null) {
					meshAnimator.setAlpha(cubicScaleFactor);
				}
				if (transformDataComponentBoom != null) {
					// The explosion grows to explosionSizeMultiplier while the meteor shrinks and
					// its alpha rises to 1.
					float invScale = myExplosionSizeMultiplier * (1 - scaleFactor);
					transformDataComponentBoom.dtp(invScale, invScale);
				}
				if (meshAnimatorBoom != null) {
					meshAnimatorBoom.setAlpha(1 - scaleFactor);
				}
			}), false);
			meteorScaleTween.A(new A.Q(delegate() {
				if (target != null) {
					processImpactEffects(target, feature);
				}
			}));
			A.R boomScaleTween = new c.gv(0.8f, 1, 0, new A.q(A.v.A), new A.p(delegate(object value) {
				if (meshAnimatorBoom != null) {
					meshAnimatorBoom.setAlpha((float)value);
				}
				if (transformDataComponentBoom != null) {
					float invScale = myExplosionSizeMultiplier * (float)value;
					transformDataComponentBoom.dtp(invScale, invScale);
				}
			}), false);
			// Fall (1.75 s), shrink (0.2 s) and explosion fade (0.8 s) play in sequence; when the
			// sequence ends, both animators go back to the pool.
			c.c motionTween = new c.c(false);
			motionTween.A(meteorTween);
			motionTween.A(meteorScaleTween);
			motionTween.A(boomScaleTween);
			motionTween.A(new A.Q(delegate() {
				nameComponent.a();
				MeshAnimatorPool.pushMeshAnimator(meshAnimator.getName(), meshAnimator);
				MeshAnimatorPool.pushMeshAnimator(meshAnimatorBoom.getName(), meshAnimatorBoom);
			}));
			motionTween.a(false);
			motionTween.a();
			A.S.A((A.R) motionTween);
			entityBall.a<e.B>(e.B.dtv).A(HermesStrings.str_armageddonTween, (A.R) motionTween);
		}

		private void processImpactEffects(D.s entity, FeatureBase feature) {
			ActionBase.processAllActions(feature, myActionsOnHit, entity, delegate () {

			});
		}
	}
}
