/*
 * Animates a harvested entity flying to the matching resource element in the level's main UI
 * window, then fades it out. Two tween chains start together. One scales the entity from 1 to 0.7
 * over 0.2 and then pulses it. The other runs a motion start and a 1.4 move to the UI element,
 * then a 0.13 alpha fade from 1 to 0. complete() waits for that fade; when no UI element matches,
 * it is called at once.
 */
using System;
using UnityEngine;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.str;
using ni.utils.math;
using ni.game.logic.workqueue;
using ni.game.logic;
using ni.utils;
using ni.game.gameresources;

namespace hermes.logic.actions
{
	public class HarvestEffectAction: ActionBase
	{
		private static readonly Str str_motionTween = Str.create("motionTween");
		private static readonly Str str_pulseTween = Str.create("pulseTween");
		private static readonly Str str_scaleTween = Str.create("scaleTween");
		private static readonly Str str_alphaTween = Str.create("alphaTween");

		public override ActionBase createInstance()
		{
			return new HarvestEffectAction();
		}

		public override void process (FeatureBase feature, Entity entity, OnEventAction complete)
		{
			base.process(feature, entity, complete);
			Str resName = getResourceName(EntityUtils.getRole(entity));
			// The child is looked up by the name built from the entity's role.
			BaseObject uiTarget = HermesBootManager.myLevelMainUIWindow.getChildByName<BaseObject>(resName.String);
			if (uiTarget != null) {
				// Captured here so the pulse tween, created only after the scale tween ends, can
				// reach the entity's game object.
				TransformDataComponent targetTDC = entity.getComponent<TransformDataComponent>(TransformDataComponent.ID);

				ni.tween.Tween prepareTween = TweenUtils.createNewTween_Scale(
					entity,
					1f,
					0.7f,
					true,
					0.2f
				);
				prepareTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate {
					ni.tween.Tween pulseTween = TweenUtils.createNewTween_Pulse(
						targetTDC.getGameObject().transform,
						true,
						1, 1.2f, 1
					);
					EntityUtils.addTweenToTweenComponent(entity, str_pulseTween, pulseTween, false);
					ni.tween.TweenManager.addTween(pulseTween);
				}));
				EntityUtils.addTweenToTweenComponent(entity, str_scaleTween, prepareTween, false);
				ni.tween.TweenManager.addTween(prepareTween);

				Vector3 targetPos = uiTarget.transform.position;
				ni.tween.Tween startTween = TweenUtils.createNewTween_MotionStart(entity);
				// The target takes only x and y from the UI element; z is fixed at -260.
				ni.tween.Tween moveTween = TweenUtils.createNewTween_PositionAbsolute(
					entity,
					new Vector3(targetPos.x, targetPos.y, -260f),
					true,
					1.4f
				);
				// The motion start tween runs before the move, in one sequence.
				ni.tween.Tween motionTween = new ni.tween.TweenSequence(new ni.tween.Tween[]{startTween, moveTween}, true);
				motionTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate {
					ni.tween.Tween endMotionTween = TweenUtils.createNewTween_AlphaAbsolute(
						entity.getComponent<MeshComponent>(MeshComponent.ID).getAnimator().rendererHolder,
						true,
						1, 0,
						0.13f,
						null
					);
					EntityUtils.addTweenToTweenComponent(entity, str_alphaTween, endMotionTween, false);
					endMotionTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate() {
						complete();
					}));
					ni.tween.TweenManager.addTween(endMotionTween);
				}));
				
				EntityUtils.addTweenToTweenComponent(entity, str_motionTween, motionTween, false);
				ni.tween.TweenManager.addTween(motionTween);
				// Returns without calling complete(); the alpha fade's finish handler calls it.
				return;
			}
			complete();
		}

		/// <summary>
		/// Checks substrings in a fixed order and returns on the first hit, so the order settles
		/// overlaps: a role containing both "gold" and "food" maps to the gold name. A role
		/// containing "stone" yields str_stone's text plus "Icon", and a role matching none gets
		/// the fallback name.
		/// </summary>
		private Str getResourceName(Str role) {
			if (role.String.Contains("gold")) {
				return Str.create(HermesStrings.str_gold.String + "Icon");
			}
			if (role.String.Contains("food")) {
				return Str.create(HermesStrings.str_food.String + "Icon");
			}
			if (role.String.Contains("stone")) {
				return Str.create(HermesStrings.str_stone.String + "Icon");
			}
			if (role.String.Contains("weapon")) {
				return Str.create(HermesStrings.str_weapon.String + "Icon");
			}
			if (role.String.Contains("feather")) {
				return Str.create("FaithInGodsIcon");
			}
			if (role.String.Contains("mana")) {
				return Str.create("ManaIcon");
			}
			return Str.create("LevelCraftPanel");
		}
	}
}
