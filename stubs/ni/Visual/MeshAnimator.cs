// Stand-in for the framework: mesh animators, their registry and pool, renderers and particle effects.
namespace ni.animation.mesh
{
	public enum SequenceSwitchType { Normal, Force }

	public class MeshAnimator : BaseObject
	{
		readonly Dictionary<Str, BaseObject> myParts = new Dictionary<Str, BaseObject>();
		readonly List<Action> myClickListeners = new List<Action>();
		public Str resName, sequence;
		public int sequenceIndex, frame, cameraIndex;
		public Vector3 boundsSize = Vector3.one;

		public Str getName() => resName;
		public Str getDefaultSequence() => SystemStrings.str_idle0;
		public Str getCurrentSequenceName(bool b) => sequence;
		public void setFrame(int frame) => this.frame = frame;
		public void setCameraIndex(int index) => cameraIndex = index;
		public Vector3 getBoundsSize() => boundsSize;
		public Bounds calculateMaxAABB() => new Bounds { size = boundsSize };
		public float getBoundsMaxX(object c) => boundsSize.x / 2;
		public float getBoundsMaxY(object c) => boundsSize.y / 2;
		public Entity getEntity() => Entity.of(this);

		public void setSequence(Str name, SequenceSwitchType type = SequenceSwitchType.Normal)
		{
			sequence = name;
			frame = 0;
		}

		public void setSequence(int index, SequenceSwitchType type = SequenceSwitchType.Normal)
		{
			sequenceIndex = index;
			frame = 0;
		}

		public void addPart(Str name, BaseObject part, Vector3 offset, PartTypeEnum type, bool b)
		{
			myParts[name] = part;
			addChild(part, offset);
		}

		public BaseObject getPart(Str name) => myParts.GetValueOrDefault(name);

		public void removePart(BaseObject part)
		{
			foreach (var p in new List<KeyValuePair<Str, BaseObject>>(myParts))
				if (p.Value == part)
					myParts.Remove(p.Key);
			part.transform.parent = null;
		}

		public void addCollider(object collider) { }
		public void addLBClickListener(Action listener) => myClickListeners.Add(listener);
		public void removeAllLBClickListeners() => myClickListeners.Clear();

		// The host's left click on this animator.
		public void click()
		{
			foreach (var l in myClickListeners.ToArray())
				l();
		}
	}

	public static class AnimatorRegistry
	{
		// Builds an animator's children from its layout file, Data/Animators/<name>.json, when there is one.
		public static Action<MeshAnimator> loader = ni.ui.Layout.applyAnimator;

		public static BaseObject createFromResource(Str name, bool a = false, bool b = false, bool c = false) => createFromResource<MeshAnimator>(name, a);

		public static T createFromResource<T>(Str name, bool b) where T : MeshAnimator, new()
		{
			var m = BaseObject.createObject<T>(name.ToString());
			m.resName = name;
			m.setSequence(m.getDefaultSequence());
			loader?.Invoke(m);
			return m;
		}
	}

	public static class MeshAnimatorPool
	{
		internal static readonly Dictionary<Str, Stack<MeshAnimator>> pools = new Dictionary<Str, Stack<MeshAnimator>>();

		public static MeshAnimator popMeshAnimator(Str name, bool b)
		{
			if (pools.TryGetValue(name, out var s) && s.Count > 0)
			{
				var m = s.Pop();
				m.setActive(true);
				return m;
			}
			return AnimatorRegistry.createFromResource<MeshAnimator>(name, b);
		}

		public static void pushMeshAnimator(Str name, MeshAnimator m)
		{
			m.setActive(false);
			m.transform.parent = null;
			if (!pools.TryGetValue(name, out var s))
				pools[name] = s = new Stack<MeshAnimator>();
			s.Push(m);
		}
	}

	public class RendererHolder : IAlphable
	{
		public Vector4 hsba = new Vector4(0, 0, 0, 1), rgbt;
		public Texture texture;
		public string material;
		public int StencilMask, StencilComp;
		public bool IsBlending;
		public BlendMode SrcMode, DstMode;
		public void setAlpha(float alpha) => hsba.w = alpha;
		public float getAlpha() => hsba.w;
		public void setHSBA(Vector4 value) => hsba = value;
		public void setRGBT(Vector4 value) => rgbt = value;
		public void setTexture(Texture value) => texture = value;
		public void allocMaterial(string name, string shader) => material = name;
		public void updateShader() { }
	}

	public static class ParticlesEffects
	{
		public static ParticlesObject autoLightning(Str mesh, Str sequence)
		{
			var p = BaseObject.createObject<ParticlesObject>("autoLightning");
			p.setTextureFromMA(mesh, sequence, 0, 0, 0);
			return p;
		}
	}
}
namespace ni.game.based
{
	public class MeshAnimatorObject : MeshAnimator
	{
		protected readonly List<EventCallback.EventHandler> myHoverEnter = new List<EventCallback.EventHandler>(), myHoverLeave = new List<EventCallback.EventHandler>();
		public MeshAnimator myMeshAnimator => this;
		public void setMesh(Str name) => resName = name;
		public Str getResName() => resName;
		public void addOnHoverEnterDelegate(EventCallback.EventHandler d) => myHoverEnter.Add(d);
		public void addOnHoverLeaveDelegate(EventCallback.EventHandler d) => myHoverLeave.Add(d);
		public void removeOnHoverEnterDelegate(EventCallback.EventHandler d) => myHoverEnter.Remove(d);

		// The host's pointer entering (true) or leaving (false) this object.
		public virtual void hover(bool enter)
		{
			foreach (var d in (enter ? myHoverEnter : myHoverLeave).ToArray())
				d();
		}
	}
}
