/*
 * Attaches a circles UI effect to a live entity, using the color, circle count and stop-on-click
 * options read from JSON, then signals completion.
 */
using ni.logic;
using ni.serialization;
using ni.utils.str;
using ni.events;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using hermes.ui;

namespace hermes.logic.actions
{
    public class CirclesEffectAction : ActionBase
    {
        private Str myColor;
        private int myCirclesCount;
        private bool myStopOnClick;
        
        public override ActionBase createInstance()
        {
            CirclesEffectAction action = new CirclesEffectAction();
            return action;
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            
            // Defaults when a key is absent: green, the helper's maximum circle count, and no stop
            // on click.
            myColor = json.getStr("color", SystemStrings.str_green);
            myCirclesCount = json.getInt("circlesCount", HermesUIHelper.maxCirclesCount);
            myStopOnClick = json.getBool("stopOnClick", false);
        }
        
        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
            // A null or dead entity only skips the effect; completion still runs, so the chain
            // moves on.
            if (entity != null && entity.isAlive())
            {
                HermesUIHelper.addCirclesEffect(entity, myColor, myCirclesCount, myStopOnClick);
            }
            
            complete();
        }
    }
}
