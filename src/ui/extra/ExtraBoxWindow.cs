using ni.game.based;
using ni.ui;

namespace hermes.ui.extra
{
	// The extras box: its buttons lead to the extras (their actions come from the layout) and each closes the box.
	public class ExtraBoxWindow : UIWindowBase
	{
		protected override void onCreated()
		{
			base.onCreated();
			forEachChildren<NIButtonMesh>(delegate(BaseObject child)
			{
				((NIButtonMesh)child).addListener(delegate(NIButtonBaseMesh btn)
				{
					destroy();
				});
				return true;
			});
		}
	}
}
