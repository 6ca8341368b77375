/*
 * Increments the global collect-all-hidden-objects variable when the saved egg total for the
 * current gameplay mode plus the eggs collected in this session equals the hidden object count.
 * Completion is signalled whether or not that happens.
 */
using ni.logic;
using ni.utils.str;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.math;
using ni.utils.calc;

namespace hermes.logic.actions
{
    public class CheckCollectingAllHidden : ActionBase
    {
        const int hiddenObjectsCount = 90;
        const string collectAllHidden = "collectAllHiddenObjects";
        
        public override ActionBase createInstance()
        {
            CheckCollectingAllHidden action = new CheckCollectingAllHidden();
            return action;
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            // The level-completed handler keeps the total under the gameplay mode.
            var savedCount = Hermes.savedValues.getInt(ProjectContext.getGameplayMode()?.ToString() + "_TOTAL_EGGS_COUNT_");
            var collectedCount = HermesBootManager.getCollectedEggsCount();
            // The test is exact equality. For example, 60 saved plus 30 collected fires, but 60
            // plus 31 does not, so a sum that skips past 90 never triggers it.
            if (savedCount + collectedCount == hiddenObjectsCount)
            {
                CalcVarBase var = Hermes.globalVariables.getVariable(Str.create(collectAllHidden));
                // A missing variable is skipped without error.
                if (var != null)
                {
                    var.inc(1);
                }
            }

            complete();
        }
    }
}
