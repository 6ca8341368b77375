/*
 * Holds the action chain until a TriggerCompletedEvent arrives whose trigger action equals the
 * configured event name; it then unlistens and calls completion. The listener is kept in the
 * entity's blackboard under "waitEvent", so starting a new wait first cancels the previous one and
 * an entity has at most one pending wait. When the entity's animator is destroyed the listener is
 * unlistened, and that wait is never completed.
 */
using ni.logic;
using ni.events;
using ni.serialization;
using ni.utils.str;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;

namespace hermes.logic.features
{
    public class WaitEventAction : ActionBase
    {
        private static readonly Str str_waitEvent = Str.create("waitEvent");

        private Str myEvent;
        
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myEvent = json.getStr("event");
        }

        public override ActionBase createInstance()
        {
            var action = new WaitEventAction();
            return action;
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            var blackboardCmp = entity.getComponent<BlackboardComponent>(BlackboardComponent.ID);
            var triggerListener = blackboardCmp.data.get(str_waitEvent) as IListenerHolder;
            if (triggerListener != null) triggerListener.unlisten();
            
            triggerListener = Hermes.eventManager.registerListener<TriggerCompletedEvent>(
                delegate(TriggerCompletedEvent action)
                {
                    // The match compares plain strings. Other triggers are ignored and leave the
                    // listener registered.
                    if (action.TRIGGER_ACTION.Equals(myEvent.String))
                    {
                        triggerListener.unlisten();
                        complete();
                    }
                }); 
            blackboardCmp.data.set(str_waitEvent, triggerListener);
            
            entity.getComponent<MeshComponent>(MeshComponent.ID).getAnimator().addDestroyHandler(
                delegate
                {
                    triggerListener.unlisten();
                    triggerListener = null;
                }, null);
        }
    }
}
