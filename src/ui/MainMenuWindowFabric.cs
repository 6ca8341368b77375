/*
 * Produces MainMenuWindow objects through BaseObjectFabric, passing false and true to its
 * constructor.
 */
using ni.ui;

namespace hermes.ui
{
	public class MainMenuWindowFabric : BaseObjectFabric<MainMenuWindow>
	{
		public MainMenuWindowFabric() : base(false, true)
		{
		}
	}
}
