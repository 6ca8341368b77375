// Stand-in for the framework: the types the game names (filled in by the files beside this one).
namespace ni.game.based.text
{
	public partial class BaseTutorialWindow : UIWindowBase { }
}
namespace ni.game.based.ui
{
	public partial interface IGridLayout { }
}
namespace ni.game.logic
{
	public partial class FormattedLine { }
	public partial class Comics { }
	public partial class Dialog { }
}
namespace ni.game.tutorial
{
	public partial class TutorialManager { }
}
namespace ni.ui
{
	public partial class ConfirmationWindowMesh : UIWindowBase { }
	public partial class NITextContainer : BaseObject { }
	public partial class AuthorsWindow : UIWindowBase { }
	public partial class BaseDialogWindow : UIWindowBase { }
	public partial class BaseObjectFabric<T> : WindowFabric where T : BaseObject { }
	public partial class ChangePlayerWindow { }
	public partial class FogScreen : BaseObject { }
	public partial class InfoPopupBase : BaseObject { }
	public partial class InfoWindow { }
	public partial class LevelInfoPopup : InfoPopupBase { }
	public partial class LevelMenuPopup : UIWindowBase { }
	public partial class LevelWinPopup : UIWindowBase { }
	public partial class MapInfoPopup : InfoPopupBase { }
	public partial class MapWindow : UIWindowBase { }
	public partial class Multiline : BaseObject { }
	public partial class NIButtonBaseMesh : MeshAnimatorObject { }
	public partial class NIButtonMesh : NIButtonBaseMesh { }
	public partial class NIButtonStates { }
	public partial class NISlideAreaNew : BaseObject { }
	public partial class NITextAlignmentOptions { }
	public partial class OptionsWindow { }
	public partial class PauseWindow : UIWindowBase { }
	public partial class ScreenSizeHelper { }
	public partial class TextObjectTMP : BaseObject { public delegate void onUpdateText(); }
	public partial class TextTooltip : UIWindowBaseObject { }
	public partial class UIWindowBase : UIWindowBaseObject { }
	public partial class UIWindowBaseObject : BaseObject { }
	public partial class WindowFabric { }
	public partial class WindowType { }
}
