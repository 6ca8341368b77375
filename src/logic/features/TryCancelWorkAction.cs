/*
 * Cancels any queued work on the entity itself through the unit work queue, then signals
 * completion immediately. The JSON loader only forwards to the base.
 */
using ni.logic;
using ni.serialization;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.logic;

namespace hermes.logic.features
{
    public class TryCancelWorkAction : ActionBase
    {
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
        }
        
        public override ActionBase createInstance()
        {
            var action = new TryCancelWorkAction();
            return action;
        }
        
        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            UnitWorkQueue.tryCancelWorkOnItem(entity);
            complete();
        }
    }
}
