using System.Collections.Generic;
using ni.utils.str;

namespace hermes.ui
{
    public partial class LevelCraftPanel
    {
        /// <summary>
        /// Drops the value listeners and every row, as when the level goes.
        /// </summary>
        void reset()
        {
            foreach (SpecialResourceAmountUpdater updater in myUpdaters)
            {
                updater.exit();
            }
            myUpdaters.Clear();
            foreach (Str varName in new List<Str>(mySpecialResourceList))
            {
                removeSpecialResourceComponent(varName);
            }
        }
    }
}
