/*
 * Runs the base feature actions, but replaces a null completion callback with an empty delegate so
 * the base always receives a callable completion.
 */
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.logic;

namespace hermes.logic.features
{
    public class WorkCompletedFeature : FeatureBase
    {
        public override void doActions(Entity entity, OnEventAction completed = null)
        {
            if (completed == null)
            {
                completed = delegate
                {
                };
            }
            base.doActions(entity, completed);
        }
    }
}
