/*
 * Implements crafting. Costs and results come from JSON as "name=amount;name=amount" strings, and
 * a leading "#" redirects either string to a level constant. At run time, if every cost variable
 * holds at least its amount, all costs are decremented, all results are incremented, and a
 * CheckCraftActionEvent carrying both lists is fired; otherwise no variable changes. Completion is
 * signalled on every path, including for an invalid entity.
 */
using ni.logic;
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using ni.events;
using ni.utils.math;
using ni.game;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;

namespace hermes.logic.actions
{
    /// <summary>
    /// Fired after a successful craft. The constructor stores the list references as given, so
    /// listeners receive the action's own cost and result lists.
    /// </summary>
    public class CheckCraftActionEvent : AbstractEvent
    {
        public readonly List<MyValuePair<Str, int>> cost;
        public readonly List<MyValuePair<Str, int>> result;
        
        public CheckCraftActionEvent(List<MyValuePair<Str, int>> cost, List<MyValuePair<Str, int>> result)
        {
            this.cost = cost;
            this.result = result;
        }
    }
    
    public class CheckCraftAction : ActionBase
	{
		/// <summary>
		/// Filled by loadFromJson, with pairs kept in the order they appear in the source string.
		/// </summary>
		List<MyValuePair<Str, int>> myCost = new List<MyValuePair<Str, int>>();
        List<MyValuePair<Str, int>> myResult = new List<MyValuePair<Str, int>>();
        
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            string cost = json.getString("cost", "");
            // A leading "#" means the rest is a level constant name whose string value replaces
            // the text; for example "#abc" is looked up as constant "abc".
            if (cost.StartsWith("#"))
            {
                cost = Hermes.getLevelObject().getStrSourceConstant(cost.Substring(1)).String;
            }
            if (!string.IsNullOrEmpty(cost))
            {
                // For example, "wood=3;stone=2" yields (wood,3) and (stone,2). Entries are dropped
                // when they lack "=" (such as "iron"), have an empty name (such as "=5"), or split
                // into more than two parts (such as "a=1=2").
                string[] str_costs = cost.Split(';');

                for (int i = 0, count = str_costs.Length; i < count; i++)
                {
                    string one_cost = str_costs[i];
                    string[] one_parts = one_cost.Split(new char[] { '=' });
                    if (one_parts.Length == 2 && !string.IsNullOrEmpty(one_parts[0]))
                    {
                        myCost.Add(new MyValuePair<Str, int>(Str.create(one_parts[0]),
                            NIMathUtils.ParseToInt(one_parts[1])));
                    }
                }
            }
            
            // Parsed by the same rules as the cost string, including the "#" constant redirect.
            string result = json.getString("result", "");
            if (result.StartsWith("#"))
            {
                result = Hermes.getLevelObject().getStrSourceConstant(result.Substring(1)).String;
            }
            if (!string.IsNullOrEmpty(result))
            {
                string[] str_results = result.Split(';');
                
                for (int i = 0, count = str_results.Length; i < count; i++)
                {
                    string one_result = str_results[i];
                    string[] one_parts = one_result.Split(new char[] { '=' });
                    if (one_parts.Length == 2 && !string.IsNullOrEmpty(one_parts[0]))
                    {
                        myResult.Add(new MyValuePair<Str, int>(Str.create(one_parts[0]), NIMathUtils.ParseToInt(one_parts[1])));
                    }
                }
            }
        }
        
        public override ActionBase createInstance()
        {
            CheckCraftAction action = new CheckCraftAction();
            return action;
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);

            if (!EntityUtils.isEntityValid(entity))
            {
                complete();
                return;
            }
            
            // All costs are checked before any variable changes, so the costs are paid either in
            // full or not at all.
            bool isAvailable = checkCost();
            if (isAvailable == true)
            {
                for (int i = 0; i < myCost.Count; i++)
                {
                    var pair = myCost[i];
                    var variable = Hermes.globalVariables.getVariable(pair.getKey());
                    
                    variable.dec(pair.getValue());
                }
                for (int i = 0; i < myResult.Count; i++)
                {
                    var pair = myResult[i];
                    var variable = Hermes.globalVariables.getVariable(pair.getKey());
                    
                    variable.inc(pair.getValue());
                }

                Hermes.eventManager.fireEvent<CheckCraftActionEvent>(new CheckCraftActionEvent(myCost, myResult));
            }
            complete();
        }

        /// <summary>
        /// Returns false at the first cost whose current value is below its required amount. An
        /// empty cost list returns true, so a recipe with no costs always passes.
        /// </summary>
        private bool checkCost()
        {
            for (int i = 0; i < myCost.Count; i++)
            {
                var pair = myCost[i];
                var value = Hermes.globalVariables.getVariableValueAsInt(pair.getKey());
                if (value < pair.getValue())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
