using ni.ui;

namespace hermes.ui
{
	// The game's dialog screen; the framework's dialog window does the work.
	public class HermesDialogWindow : BaseDialogWindow
	{
	}
}
