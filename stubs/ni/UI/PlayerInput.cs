// Stand-in for the engine's input: what the host's player does to the open windows.
using System.Linq;
using System.Text;

namespace ni.ui
{
	public static class PlayerInput
	{
		// Set by the level logic: clicks an entity by name; true when one was found.
		public static Func<string, bool> entityClick;

		// Shown windows and popups that are not inside another, topmost first.
		static List<BaseObject> visible()
		{
			var shown = ProjectContext.windowManager.shown;
			shown.RemoveAll(o => !o.isAlive());
			return shown.AsEnumerable().Reverse().Where(o => o.isActiveDeeply() && !inside(o.transform.parent, shown)).ToList();
		}

		static bool inside(Transform t, List<BaseObject> shown)
		{
			return t != null && (shown.Contains(t.GetComponent<BaseObject>()) || inside(t.parent, shown));
		}

		// Down to the first modal one.
		static IEnumerable<BaseObject> reachable()
		{
			foreach (var o in visible())
			{
				yield return o;
				if ((o as UIWindowBaseObject)?.isModal == true)
				{
					yield break;
				}
			}
		}

		static T find<T>(string name) where T : BaseObject
		{
			foreach (var o in reachable())
			{
				T found = null;
				o.forEachChildren<T>(delegate (BaseObject child)
				{
					if (found == null && child.name == name && child.isActiveDeeply())
					{
						found = (T)child;
					}
					return true;
				});
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static bool click(string name)
		{
			ProjectContext.eventHandler.fireEvent(new MouseClickEvent());
			var button = find<NIButtonBaseMesh>(name);
			if (button != null)
			{
				return button.click();
			}
			return !blocked() && entityClick != null && entityClick(name);
		}

		static bool blocked() { return reachable().Any(o => (o as UIWindowBaseObject)?.isModal == true); }

		public static bool hover(string name) { return hover(name, true); }
		public static bool leave(string name) { return hover(name, false); }

		static bool hover(string name, bool enter)
		{
			var target = find<MeshAnimatorObject>(name);
			if (target != null)
			{
				target.hover(enter);
				return true;
			}
			// An entity shows what it provides in the level info popup.
			var entity = blocked() ? null : EntityUtils.findShownEntity(name);
			var popup = ProjectContext.getBootManager().getLevelInfoPopup(false);
			if (entity == null || popup == null)
			{
				return false;
			}
			if (enter)
			{
				popup.showForEntity(entity);
			}
			else
			{
				popup.hidePopup();
			}
			return true;
		}

		public static bool key(string name)
		{
			return name == "Escape" && !ProjectContext.isLoadWindow() && ProjectContext.getBootManager().openPauseMenu();
		}

		static readonly Str highlighted = Str.create("highlighted");

		// One block per shown window or popup: its texts and buttons, each on a line.
		public static string describe()
		{
			var text = new StringBuilder();
			foreach (var o in visible())
			{
				text.Append("[" + o.name + ((o as UIWindowBaseObject)?.isModal == true ? "] (modal)\n" : "]\n"));
				o.forEachChildren<BaseObject>(delegate (BaseObject child)
				{
					if (child.isActiveDeeply())
					{
						if (child is TextObjectTMP label && label.getText() != "")
						{
							text.Append("  " + child.name + ": " + label.getText() + "\n");
						}
						if (child is NIButtonBaseMesh button)
						{
							text.Append("  " + child.name + " (button" + (button.isEnabled() ? "" : ", disabled") + ")" + (button.text == "" ? "" : ": " + button.text) + (button.resName == null ? "" : " <" + button.resName + ">") + "\n");
						}
						// An icon: its mesh, and its sequence and frame when not the first.
						else if (child is MeshAnimatorObject icon && icon.resName != null)
						{
							text.Append("  " + child.name + ": <" + icon.resName + (icon.sequenceIndex > 0 ? " sequence " + icon.sequenceIndex : "") + (icon.frame > 0 ? " " + icon.frame : "") + ">\n");
						}
					}
					return true;
				});
			}
			// The level's entities as the player sees them: price tags and other texts, hp bars, highlights.
			if (LevelObject.getLevelObject() != null)
			{
				text.Append("[level]\n");
				foreach (var e in EntityRegistry.live.Where(e => e.obj != null && e.obj.isActiveDeeply()))
				{
					text.Append("  " + e.name);
					var icons = new StringBuilder();
					e.obj.forEachChildren<BaseObject>(delegate (BaseObject child)
					{
						if (child.isActiveDeeply() && child is TextObjectTMP label && label.getText() != "")
						{
							text.Append(" " + child.name + ": " + label.getText());
						}
						if (child.isActiveDeeply() && child is ProgressBarControl bar)
						{
							text.Append(" hp: " + (int)(bar.value * 100) + "%");
						}
						// Icons over it (needed resources, highlight circles, tags), on a line of their own.
						if (child.isActiveDeeply() && child is MeshAnimator icon && icon.resName != null)
						{
							icons.Append(" " + child.name + " <" + icon.resName + ">");
						}
						return true;
					});
					text.Append(e.getComponent<BlackboardComponent>().data.getBool(highlighted) ? " (highlighted)\n" : "\n");
					text.Append(icons.Length > 0 ? "  " + e.name + " icons:" + icons + "\n" : "");
				}
			}
			return text.ToString();
		}
	}
}
