// Stand-in for the framework: windows, window fabrics, the window manager and JSON layouts.
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ni.ui
{
	public enum WindowType { HUD, Popup, System, SystemTop, SystemTopNoModal }
	public delegate object WindowTweenFabric(UIWindowBaseObject window);

	public class WindowFabric
	{
		public bool withFog;
		public virtual UIWindowBaseObject createWindow() { return null; }
	}

	public class BaseObjectFabric<T> : WindowFabric where T : UIWindowBaseObject, new()
	{
		public BaseObjectFabric(bool withFog = false, bool isScreen = true) { this.withFog = withFog; }
		public override UIWindowBaseObject createWindow() { return BaseObject.createObject<T>(null); }
	}

	public class UIWindowBaseObject : BaseObject
	{
		public Str windowPath;
		public bool isShowingNow, isModal;
		public Vector2 windowSize;
		protected virtual void onCreated() { }
		protected virtual void onShow() { }
		protected virtual void onHide() { }
		public virtual Vector2 getWindowSize() { return windowSize; }

		public void loadFromFile(Str path)
		{
			build(path);
			fireLoaded();
		}

		internal void build(Str path)
		{
			windowPath = path;
			Layout.apply(this, JsonDocument.Parse(File.ReadAllText(ResourcePaths.getResourcePath(path.String))).RootElement, this as UIWindowBase);
			ProjectContext.windowManager.raise(this);
			onCreated();
		}

		internal void fireLoaded() { ProjectContext.eventHandler.fireEvent(new UIWindowLoadedEvent(windowPath, this)); }

		public void show()
		{
			showNow();
			isShowingNow = true;
			ProjectContext.jobUIProcessor.addJob(300, delegate { isShowingNow = false; }, "windowShowing");
		}

		// A hidden window comes up on top; a window just made keeps its place under those opened while it was made.
		public void showNow()
		{
			if (!isActive() || !ProjectContext.windowManager.shown.Contains(this))
			{
				ProjectContext.windowManager.raise(this);
			}
			setActive(true);
			isShowingNow = false;
			onShow();
		}

		public void hideNow()
		{
			isShowingNow = false;
			if (isActive())
			{
				setActive(false);
				onHide();
			}
		}
	}

	public class UIWindowBase : UIWindowBaseObject
	{
		public MeshAnimatorObject myLogo;
		EventCallback.EventHandler myClosedDelegate;
		protected virtual bool hidesOnClose { get { return false; } }
		public MeshAnimatorObject getLogo() { return myLogo; }
		public void setClosedDelegate(EventCallback.EventHandler closed) { myClosedDelegate = closed; }
		protected virtual void setLogoPosition() { }
		protected virtual void onChangeScreenSize(ChangeScreenSizeEvent evt) { setLogoPosition(); }

		protected override void onCreated()
		{
			myLogo = getChildByName<MeshAnimatorObject>("Logo");
			setLogoPosition();
			listenEvents<ChangeScreenSizeEvent>(onChangeScreenSize);
		}

		protected virtual void processBackButtonPress(string buttonAction)
		{
			if (hidesOnClose)
			{
				hideNow();
				return;
			}
			var closed = myClosedDelegate;
			destroy();
			closed?.Invoke();
		}

		// A layout button's "action": BACK closes the window, any other fires ActionEvent(action).
		internal void processButtonAction(string action)
		{
			if (action == "BACK")
			{
				processBackButtonPress(action);
				return;
			}
			if (hidesOnClose)
			{
				hideNow();
			}
			ProjectContext.eventHandler.fireEvent(new ActionEvent(action, null));
		}
	}

	public class FogScreen : UIWindowBaseObject { }

	public class WindowManager
	{
		readonly Dictionary<Str, WindowFabric> fabrics = new Dictionary<Str, WindowFabric>();
		readonly List<UIWindowBaseObject> opened = new List<UIWindowBaseObject>();
		// Every shown window, control and popup, the last raised on top.
		internal readonly List<BaseObject> shown = new List<BaseObject>();
		int screenStart = -1;
		internal FogScreen tutorialFog;

		internal void raise(BaseObject o)
		{
			shown.Remove(o);
			shown.Add(o);
		}

		public void registerWindowFabric(Str path, WindowFabric fabric) { fabrics[path] = fabric; }
		public bool hasWindowFabric(Str path) { return fabrics.ContainsKey(path); }

		public T createAsControl<T>(string name) where T : UIWindowBaseObject, new() { return BaseObject.createObject<T>(name); }

		public T openWindow<T>(Str path, WindowType type, WindowTweenFabric tween = null, bool isModal = true) where T : UIWindowBaseObject
		{
			return (T)open(path, typeof(T), type, false, isModal, tween);
		}

		public T openWindowWithFog<T>(Str path, WindowType type, WindowTweenFabric tween = null) where T : UIWindowBaseObject
		{
			return (T)open(path, typeof(T), type, true, true, tween);
		}

		public FogScreen createFogScreen(WindowType type)
		{
			var fog = BaseObject.createObject<FogScreen>("FogScreen");
			fog.isModal = true;
			opened.Add(fog);
			fog.showNow();
			return fog;
		}

		// The level manager's screen switch: closes the screen and every window opened after it
		// (windows opened before the first screen stay), then opens the window of the path's fabric.
		public UIWindowBaseObject openScreen(Str path)
		{
			closeScreen();
			return open(path, null, WindowType.HUD, fabrics[path].withFog, false, null);
		}

		public void closeScreen()
		{
			if (screenStart < 0)
			{
				screenStart = opened.Count;
			}
			for (int i = opened.Count - 1; i >= screenStart; i--)
			{
				var w = opened[i];
				opened.RemoveAt(i);
				if (w.isAlive())
				{
					w.destroy();
				}
			}
		}

		internal UIWindowBaseObject open(Str path, Type type, WindowType windowType, bool withFog, bool isModal, WindowTweenFabric tween)
		{
			if (withFog)
			{
				var fog = createFogScreen(windowType);
				var w = open(path, type, windowType, false, isModal, tween);
				w.addDestroyHandler(delegate { fog.destroy(); });
				return w;
			}
			WindowFabric fabric;
			var window = fabrics.TryGetValue(path, out fabric) ? fabric.createWindow() : (UIWindowBaseObject)Layout.create(type, null);
			window.name = path.String.Substring(path.String.LastIndexOf('/') + 1);
			window.isModal = isModal && windowType != WindowType.HUD && windowType != WindowType.SystemTopNoModal;
			opened.Add(window);
			window.build(path);
			window.show();
			tween?.Invoke(window);
			window.fireLoaded();
			return window;
		}
	}

	// Builds children from a layout node: {"size":[w,h],"children":[{"name":..,"type":..,"pos":[x,y,z],
	// "text":..,"action":..,"mesh":..,"active":false,"enabled":false,"layout":..,"children":[..]}]}.
	static class Layout
	{
		static readonly Dictionary<System.Reflection.Assembly, Dictionary<string, Type>> types = new Dictionary<System.Reflection.Assembly, Dictionary<string, Type>>();

		internal static BaseObject create(Type type, string name)
		{
			return (BaseObject)typeof(BaseObject).GetMethod("createObject").MakeGenericMethod(type).Invoke(null, new object[] { name, true });
		}

		// A layout type is the framework's (this assembly) or the game's (its boot manager's assembly).
		static Type find(string name)
		{
			foreach (var assembly in new[] { typeof(BaseObject).Assembly, ProjectContext.getBootManager()?.GetType().Assembly })
			{
				if (name != null && assembly != null && typesOf(assembly).TryGetValue(name, out Type found))
				{
					return found;
				}
			}
			return typeof(BaseObject);
		}

		static Dictionary<string, Type> typesOf(System.Reflection.Assembly assembly)
		{
			if (!types.TryGetValue(assembly, out var named))
			{
				types[assembly] = named = new Dictionary<string, Type>();
				foreach (var t in assembly.GetTypes())
				{
					if (typeof(BaseObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
					{
						named.TryAdd(t.Name, t);
					}
				}
			}
			return named;
		}

		static string str(JsonElement node, string key)
		{
			JsonElement v;
			return node.TryGetProperty(key, out v) ? v.GetString() : null;
		}

		static float[] floats(JsonElement node, string key)
		{
			JsonElement v;
			return node.TryGetProperty(key, out v) ? v.EnumerateArray().Select(e => e.GetSingle()).ToArray() : null;
		}

		internal static void applyAnimator(MeshAnimator m)
		{
			string file = ResourcePaths.getResourcePath("Data/Animators/" + m.resName);
			if (File.Exists(file))
			{
				apply(m, JsonDocument.Parse(File.ReadAllText(file)).RootElement, null);
			}
		}

		internal static void apply(BaseObject o, JsonElement node, UIWindowBase owner)
		{
			string text = str(node, "text"), action = str(node, "action"), mesh = str(node, "mesh"), layout = str(node, "layout");
			var size = floats(node, "size");
			JsonElement v;
			if (text != null)
			{
				(o as TextObjectTMP)?.setText(text);
				(o as NIButtonBaseMesh)?.setText(text);
			}
			if (o is NIButtonBaseMesh button)
			{
				button.action = action;
				button.actionTarget = owner;
				if (node.TryGetProperty("enabled", out v) && !v.GetBoolean())
				{
					button.setEnabled(false);
				}
			}
			if (mesh != null && o is MeshAnimatorObject animator)
			{
				animator.setMesh(Str.create(mesh));
			}
			if (size != null)
			{
				if (o is UIWindowBaseObject window)
				{
					window.windowSize = new Vector2(size[0], size[1]);
				}
				if (o is Multiline multiline)
				{
					multiline.setPartWidth(0, size[0]);
					multiline.setPartHeight(0, size[1]);
					multiline.applyModifications();
				}
			}
			if (node.TryGetProperty("children", out v))
			{
				foreach (var c in v.EnumerateArray())
				{
					var child = create(find(str(c, "type")), str(c, "name"));
					var p = floats(c, "pos") ?? new float[3];
					o.addChild(child, new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0));
					apply(child, c, owner);
				}
			}
			if (layout != null)
			{
				((UIWindowBaseObject)o).loadFromFile(Str.create(layout));
			}
			if (node.TryGetProperty("active", out v) && !v.GetBoolean())
			{
				o.setActive(false);
			}
		}
	}
}

namespace ni.game.logic
{
	public static partial class ProjectContext
	{
		public static WindowManager windowManager = new WindowManager();
	}
}
