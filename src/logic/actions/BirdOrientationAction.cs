/*
 * Sets the entity's animator camera index by comparing the entity's depth with that of the first
 * entity holding the configured target role: 7 when the target is deeper, 6 otherwise. An empty
 * target name or an empty result list leaves the animator untouched, and completion is signalled
 * either way.
 */
using ni.logic;
using ni.serialization;
using ni.utils.str;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using System.Collections.Generic;
using ni.game.based.specials;
using UnityEngine;

namespace hermes.logic.actions
{
	public class BirdOrientationAction : ActionBase 
	{
        private Str myTarget;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myTarget = json.getStr("target");
        }

        public override ActionBase createInstance()
        {
            return new BirdOrientationAction();
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            if (!Str.isNullOrEmpty(myTarget))
            {
                List<Entity> characters = Hermes.entityManager.getEntitiesWithRole(myTarget);

                if (characters != null && characters.Count > 0)
                {
                    // Only the first entity with the role is compared; any others in the list are
                    // ignored.
                    var targetTransform = characters[0].getComponent<TransformComponent>(TransformComponent.ID);
                    var transform = entity.getComponent<TransformComponent>(TransformComponent.ID);

                    var mesh = entity.getComponent<MeshComponent>(MeshComponent.ID);

                    // The comparison is strict, so equal depths such as 3 and 3 take the else
                    // branch and get index 6.
                    if (targetTransform.depth > transform.depth)
                    {
                        mesh.getAnimator().setCameraIndex(7);
                    }
                    else
                    {
                        mesh.getAnimator().setCameraIndex(6);
                    }
                }
            }

            complete();
        }
    }
}
