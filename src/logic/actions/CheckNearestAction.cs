/*
 * Branches an action chain on spatial proximity. Candidate entities come from a role (a
 * level-string override first, then the fixed role) or, when no role resolves, from a label. It
 * checks whether any candidate snaps to the same nearest spot as one of this entity's dots with
 * the configured name. On a match the true actions run; otherwise the false actions run. If the
 * conditions fail, neither list runs and completion is called directly. The list that does run
 * receives the completion callback.
 */
using ni.logic;
using ni.utils.str;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.spots;
using System.Collections.Generic;
using ni.game.logic.actions;
using UnityEngine;
using ni.game.logic.features;
using ni.serialization;
using ni.game.based.specials;

namespace hermes.logic.actions
{
	public class CheckNearestAction : ActionBase 
	{
        //params
		Str myLabel;
        Str myRole;
        Str myCustomRole;
        Str myDot;

        /// <summary>
        /// Nested actions built through ActionFabric from the "trueActions" and "falseActions" JSON
        /// arrays. A missing array leaves its list empty.
        /// </summary>
        private FastList<ActionBase> myTrueActions = new FastList<ActionBase>(8);
        private FastList<ActionBase> myFalseActions = new FastList<ActionBase>(8);

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            JsonSerializer.Array array = json.getArray("trueActions");
            if (array != null)
            {
                for (int i = 0; i < array.size(); i++)
                {
                    JsonSerializer serializer = array.getItem(i);
                    myTrueActions.add(ActionFabric.loadFromJson(serializer));
                }
            }

            array = json.getArray("falseActions");
            if (array != null)
            {
                for (int i = 0; i < array.size(); i++)
                {
                    JsonSerializer serializer = array.getItem(i);
                    myFalseActions.add(ActionFabric.loadFromJson(serializer));
                }
            }

            myLabel = json.getStr("label");
            myRole = json.getStr("role");
            myCustomRole = json.getStr("customRole");
            myDot = json.getStr("dot");
        }

        public override ActionBase createInstance()
        {
            CheckNearestAction action = new CheckNearestAction();
            return action;
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            bool check = checkAllConditions(entity);
            if (check == false)
            {
                complete();
                return;
            }

            // The custom role is a level-string key. If it resolves to a non-empty string, that
            // string is used instead of the plain role.
            Str roleStr = tryGetLevelString(myCustomRole, myRole);
            List<Entity> entities;
            if (!Str.isNullOrEmpty(roleStr))
            {
                entities = Hermes.entityManager.getEntitiesWithRole(roleStr);
            }
            else
            {
                entities = EntityLabels.getEntitiesWithLabel(myLabel);
            }
            
            // No candidates counts as "not near", so the false branch runs.
            if (entities == null || entities.Count == 0)
            {
                ActionBase.processAllActions(feature, myFalseActions, entity, complete);
                return;
            }

            FastList<Dot> dots = new FastList<Dot>(8);
            entity.getComponent<DotComponent>(DotComponent.ID).getDots(myDot, dots);
            // If this entity has no dots with the configured name, both loops are skipped and
            // execution falls through to the false branch.
            if (dots.count() > 0)
            {
                for (int i = 0, count = dots.count(); i < count; i++)
                {
                    int entitiesCount = entities.Count;
                    for (int j = 0; j < entitiesCount; j++)
                    {
                        var dot = dots.get(i);
                        var foundEntity = entities[j];

                        // Each candidate's nearest spot is found from its default dot position.
                        // For example, with 2 dots and 3 candidates, up to 6 pairs are tested,
                        // stopping at the first match.
                        SpotNode nearestSpotNode = SpotManager.findNearestSpot(DotComponent.getDotPosition(foundEntity, null));
                        if (nearestSpotNode != null)
                        {
                            if (isSpotsEquals(entity, dot, nearestSpotNode))
                            {
                                ActionBase.processAllActions(feature, myTrueActions, entity, complete);
                                return;
                            }  
                        }
                    }
                }
            }
            
            ActionBase.processAllActions(feature, myFalseActions, entity, complete);
        }

        /// <summary>
        /// Returns the level string stored under levelString when that key is set and resolves to a
        /// non-empty value. Otherwise it returns defaultValue, which may itself be empty.
        /// </summary>
        public Str tryGetLevelString(Str levelString, Str defaultValue)
        {
            if (!Str.isNullOrEmpty(levelString))
            {
                Str str = LevelObject.getLevelObject().getLevelString(levelString);

                if (str != Str.Empty)
                {
                    return str;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Two positions count as equal only when both resolve to the very same spot node. A null
        /// lookup for the dot never matches.
        /// </summary>
        private static bool isSpotsEquals(Entity entity, Dot dot, SpotNode spotNode)
        {
            var spotNodeFromDot = SpotManager.findNearestSpot((Vector2)DotComponent.getDotWorldPosition(entity, dot, null));
            return spotNodeFromDot != null && spotNodeFromDot == spotNode;
        }
    }
}
