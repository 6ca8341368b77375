/*
 * When the action's conditions hold for the entity, releases the worker entity held in its
 * blackboard. If that worker still exists and is alive, the entry is removed and the worker is
 * bound to the descriptor signature in str_freeSignature. complete() is called in every case.
 */
using UnityEngine;
using ni.game.based;
using ni.game.logic.features;
using ni.utils.str;
using ni.utils.math;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.utils;
using ni.game.gameresources;

namespace hermes.logic.actions
{
	public class FreeCaughtWorkerAction: ni.game.logic.actions.ActionBase
	{
		private static readonly Str str_freeSignature = Str.create("worker#idle1$runBack");

		public override ni.game.logic.actions.ActionBase createInstance()
		{
			return new FreeCaughtWorkerAction();
		}

		public override void loadFromJson(ni.serialization.JsonSerializer json)
		{
			base.loadFromJson(json);
		}

		public override void process (FeatureBase feature, Entity entity, OnEventAction complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity)) {
				BlackboardComponent role = entity.getComponent<BlackboardComponent>(BlackboardComponent.ID);
				Entity worker = role.data.get(SystemStrings.str_worker) as Entity;
				if (worker != null && worker.isAlive()) {
					// The entry is removed before rebinding, so the entity no longer refers to the
					// released worker.
					role.data.remove(SystemStrings.str_worker);
					ProjectContext.descriptorManager.bindEntity(worker, str_freeSignature, true);
				}
			}
			complete();
		}
	}
}
