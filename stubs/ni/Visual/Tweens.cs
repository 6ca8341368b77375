// Stand-in for the framework: tweens on the game clock, sequences, easings and tween factories.
namespace ni.tween
{
	public class Tween
	{
		public float duration, elapsed;
		public bool loop, gameplay, enabled = true, finished;
		protected TweenFinishedHandler onFinished;

		public Tween start() => start(false);

		public virtual Tween start(bool loop)
		{
			this.loop = loop;
			elapsed = 0;
			finished = false;
			enabled = true;
			return this;
		}

		public void begin() => start();
		public void setTweenFinishedHandler(TweenFinishedHandler handler) => onFinished = handler;
		public void setEnabled(bool enabled) => this.enabled = enabled;

		public void destroy(bool b = false)
		{
			enabled = false;
			TweenManager.removeTween(this);
		}

		// Advances by dt seconds; returns the time left over once finished, or -1 while running.
		public virtual float step(float dt)
		{
			elapsed += dt;
			apply(duration > 0 ? Math.Min(elapsed / duration, 1) : 1);
			return elapsed < duration ? -1 : end(elapsed - duration);
		}

		protected float end(float rest)
		{
			if (loop)
			{
				start(true);
				return -1;
			}
			finished = true;
			TweenManager.removeTween(this);
			onFinished?.Invoke();
			return rest;
		}

		protected virtual void apply(float progress) { }
	}

	public class TweenSequence : Tween
	{
		readonly List<Tween> myTweens = new List<Tween>();
		int myIndex;

		public TweenSequence(bool gameplay) => this.gameplay = gameplay;
		public TweenSequence(params Tween[] tweens) : this(tweens, false) { }

		public TweenSequence(Tween[] tweens, bool gameplay)
		{
			myTweens.AddRange(tweens);
			this.gameplay = gameplay;
		}

		public void addTween(Tween tween) => myTweens.Add(tween);

		public override Tween start(bool loop)
		{
			base.start(loop);
			myIndex = 0;
			if (myTweens.Count > 0)
				myTweens[0].start();
			return this;
		}

		public override float step(float dt)
		{
			while (myIndex < myTweens.Count)
			{
				dt = myTweens[myIndex].step(dt);
				if (dt < 0)
					return -1;
				if (++myIndex < myTweens.Count)
					myTweens[myIndex].start();
			}
			return end(dt);
		}
	}

	public class TweenManager
	{
		public static readonly List<Tween> tweens = new List<Tween>();
		// The instance other names reach the manager by.
		public static readonly TweenManager runner = new TweenManager();

		public static void addTween(Tween tween)
		{
			BaseObject.hook();
			if (!tweens.Contains(tween))
				tweens.Add(tween);
		}

		public static void removeTween(Tween tween) => tweens.Remove(tween);
		public void startTween(Tween tween) => addTween(tween);
		public void stopTween(Tween tween) => removeTween(tween);

		// Gameplay tweens wait while the game is paused.
		internal static void update(float deltaMs)
		{
			bool paused = GeneralUtils.isGamePaused();
			foreach (var t in tweens.ToArray())
				if (tweens.Contains(t) && t.enabled && !t.finished && !(paused && t.gameplay))
					t.step(deltaMs / 1000);
		}
	}

	public static class VarTweenHelper
	{
		public static Tween alphaTween(BaseObject target, bool gameplay, float from, float to, float duration) => TweenUtils.createNewTween_AlphaAbsolute(target, gameplay, from, to, duration, null);
	}
}
namespace ni.game.based
{
	public class Vector1Tween : ni.tween.Tween
	{
		readonly float myFrom, myTo;
		readonly EasingFunction myEasing;
		readonly ValueSetter mySetter;

		public Vector1Tween(float duration, float from, float to, EasingFunction easing, ValueSetter setter, bool gameplay = false)
		{
			this.duration = duration;
			myFrom = from;
			myTo = to;
			myEasing = easing ?? Easing.linear;
			mySetter = setter;
			this.gameplay = gameplay;
		}

		protected override void apply(float progress) => mySetter?.Invoke(myFrom + (myTo - myFrom) * myEasing(progress));
	}

	public class TweenUtils
	{
		// The instance other names reach these factories by.
		public static readonly TweenUtils instance = new TweenUtils();

		// Window tweens: each plays the window's appearance at once.
		public static ni.tween.Tween tweenWindowWithScale(BaseObject window) => run(scale(window.transform, 0.8f, 1, false, 0.25f));
		public static ni.tween.Tween tweenWindowWithFade(BaseObject window) => run(fade(window, 0, 1, 0.25f));
		internal static ni.tween.Tween run(ni.tween.Tween tween)
		{
			ni.tween.TweenManager.addTween(tween);
			return tween;
		}
		public static ni.tween.Tween createNewTween_Show(Transform target, bool gameplay, float duration) => scale(target, 0, 1, gameplay, duration);
		public static ni.tween.Tween createNewTween_MotionStart(IEntity entity) => new ni.tween.Tween();
		public static ni.tween.Tween createNewTween_PositionFromTo(IEntity entity, Vector2 from, Vector2 to, bool gameplay, float duration, EasingFunction easing) => new Vector1Tween(duration, 0, 1, easing, mover(entity, from, to), gameplay);
		public static ni.tween.Tween createNewTween_PositionAbsolute(Entity entity, Vector3 to, bool gameplay, float duration) => new Vector1Tween(duration, 0, 1, null, mover(entity, null, to), gameplay);

		public static ni.tween.Tween createNewTween_Scale(Entity entity, float from, float to, bool gameplay, float duration)
		{
			var data = entity.getComponent<TransformDataComponent>();
			return new Vector1Tween(duration, from, to, null, v => data.setScale((float)v, (float)v), gameplay);
		}

		// Moves the entity from a point (or where it stands on the first step) to another.
		internal static ValueSetter mover(IEntity entity, Vector2? from, Vector2 to)
		{
			var data = entity.getComponent<TransformDataComponent>();
			return v =>
			{
				from ??= new Vector2(data.x, data.y);
				var p = from.Value + (to - from.Value) * (float)v;
				data.setPosition(p.x, p.y);
			};
		}

		public static ni.tween.Tween createNewTween_Select(MeshAnimator animator) => new ni.tween.TweenSequence(scale(animator.transform, 1, 1.1f, false, 0.4f), scale(animator.transform, 1.1f, 1, false, 0.4f)).start(true);

		public static ni.tween.Tween createNewTween_Pulse(Transform target, bool gameplay, float from, float peak, float to) => new ni.tween.TweenSequence(new[] { scale(target, from, peak, gameplay, 0.15f), scale(target, peak, to, gameplay, 0.15f) }, gameplay);

		public static ni.tween.Tween createNewTween_AlphaAbsolute(IAlphable target, bool gameplay, float from, float to, float duration, EasingFunction easing) => new Vector1Tween(duration, from, to, easing, v => target.setAlpha((float)v), gameplay);

		internal static ni.tween.Tween scale(Transform t, float from, float to, bool gameplay, float duration) => new Vector1Tween(duration, from, to, null, scaler(t), gameplay);

		// Scales x and y, keeping z.
		internal static ValueSetter scaler(Transform t) => v => t.localScale = new Vector3((float)v, (float)v, t.localScale.z);

		internal static ni.tween.Tween fade(BaseObject o, float from, float to, float duration) => new Vector1Tween(duration, from, to, null, fader(o));

		// Sets the alpha of the object and everything below it.
		internal static ValueSetter fader(BaseObject o) => v =>
		{
			o.setAlpha((float)v);
			o.forEachChildren<BaseObject>(c =>
			{
				c.setAlpha((float)v);
				return true;
			});
		};

		public ni.tween.Tween newScaleTween(Transform target, float from, float to, bool gameplay, float duration) => scale(target, from, to, gameplay, duration);
		public ni.tween.Tween newAlphaTween(IAlphable target, bool gameplay, float from, float to, float duration) => createNewTween_AlphaAbsolute(target, gameplay, from, to, duration, null);

		// Eases the transform from where it is now to where it stands on the first step.
		public ni.tween.Tween newMoveTweenAtOnce(Transform target, bool gameplay, float duration)
		{
			Vector3 from = target.localPosition;
			Vector3? to = null;
			return new Vector1Tween(duration, 0, 1, null, v => target.localPosition = Vector3.Lerp(from, to ??= target.localPosition, (float)v), gameplay);
		}
	}

	public static class TransformExtensions
	{
		public static Vector3 withX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);
		public static Vector3 setDY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
		public static void translateControl(this Transform t, float dy) => t.localPosition += new Vector3(0, dy);
	}
}
namespace ni.game.logic
{
	public delegate float EasingFunction(float t);
	public delegate void TweenFinishedHandler();
	public delegate void ValueSetter(object value);

	public static class Easing
	{
		public static float linear(float t) => t;
		public static float quadInOut(float t) => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		public static float sineInOut(float t) => (float)(1 - Math.Cos(Math.PI * t)) / 2;
	}

	public class UITween : Vector1Tween
	{
		public UITween(float duration, float from, float to, ValueSetter setter, bool gameplay) : base(duration, from, to, null, setter, gameplay) { }
		public void addAction(Action action) => onFinished += () => action();
	}

	public static class UITweens
	{
		public static UITween createNewTween_AlphaRelative(BaseObject target, bool gameplay)
		{
			float alpha = target.getAlpha();
			return new UITween(0.3f, 0, alpha, v => target.setAlpha((float)v), gameplay);
		}

		public static UITween createNewTween_PositionAbsolute(Entity entity, Vector3 to, bool gameplay, float duration) => new UITween(duration, 0, 1, TweenUtils.mover(entity, null, to), gameplay);
		public static void runTween(UITween tween) => TweenUtils.run(tween.start());
	}

	public class QuickAnimation : Vector1Tween
	{
		public QuickAnimation(float duration, float from, float to, ValueSetter setter, bool gameplay) : base(duration, from, to, null, setter, gameplay) { }
		public void setOnTweenComplete(Action action) => onFinished = () => action();
		public void removeOnTweenCompleteCallback(bool b) => onFinished = null;
		public void resetAnimation() => start();
	}

	public static class QuickAnimationManager
	{
		public static void registerAnimation(QuickAnimation animation) => ni.tween.TweenManager.addTween(animation);
		public static void forceStopAnimation(QuickAnimation animation) => ni.tween.TweenManager.removeTween(animation);
	}
}
namespace ni.animation.mesh
{
	// The quick-animation factories the menus use.
	public static class Tween
	{
		public static QuickAnimation fadeChild(BaseObject target, bool gameplay, float from = 0, float to = 1, float duration = 0.5f) => new QuickAnimation(duration, from, to, TweenUtils.fader(target), gameplay);
		public static QuickAnimation animateScale(Transform target, float from, float to, bool gameplay, float duration) => new QuickAnimation(duration, from, to, TweenUtils.scaler(target), gameplay);

		public static ni.tween.Tween tweenFabricAlpha0To1LinearOut(BaseObject window) => TweenUtils.run(TweenUtils.fade(window, 0, 1, 0.3f));
	}
}
namespace ni.math
{
	public class CubicEaseIn
	{
		public static implicit operator EasingFunction(CubicEaseIn e) => t => t * t * t;
	}

	public class QuadEaseOut
	{
		public static implicit operator EasingFunction(QuadEaseOut e) => t => t * (2 - t);
	}
}
namespace ni.utils.tween
{
	public class AbstractTween { }
}
