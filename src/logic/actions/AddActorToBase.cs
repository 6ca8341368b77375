/*
 * Runs when an actor reaches base. If conditions pass, it does one of two things: when the role
 * has no workers yet and a first-spawn variable is named, it bumps that variable; otherwise it
 * registers a spawn-amount batch of workers for the role and announces the new at-base count. The
 * completion callback runs whether or not the conditions passed, so the action chain always
 * continues.
 */
using ni.logic;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using ni.events;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.logic.variables.events;

namespace hermes.logic.actions
{
    public class AddActorToBase : ActionBase
    {
        Str myActorRole;
        Str myFirstSpawnVar;
        
        public override ActionBase createInstance()
        {
            return new AddActorToBase();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myActorRole = json.getStr("actorRole");
            myFirstSpawnVar = json.getStr("firstSpawnVar");
        }
        
        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            base.process(feature, entity, complete);
            bool check = checkAllConditions(entity);
            if (check == true)
            {
                // With zero workers and a counter name set, only the counter is incremented and no
                // workers are registered on this pass.
                if (UnitWorkQueue.getTotalWorkersCount(myActorRole) == 0 && myFirstSpawnVar != Str.Empty)
                {
                    var var = Hermes.globalVariables.getVariable(myFirstSpawnVar);
                    var.inc(1);
                }
                else
                {
                    UnitWorkQueue.registerWorkersAmount(myActorRole, WorkerSettings.getSpawnAmount());
                    Hermes.eventManager.fireEvent(new WorkersAmountAtBaseChangedEvent(myActorRole, UnitWorkQueue.getWorkersAtBaseCount(myActorRole)));
                }
            }
            complete();
        }
    }
}
