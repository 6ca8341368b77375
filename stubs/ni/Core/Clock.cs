// Stand-in for the framework: the game clock, the frame loop and delayed or repeating jobs.
using System.Linq;

namespace ni.utils.proto
{
	public class ADisposable
	{
		public bool isDisposed;
		public virtual void dispose() => isDisposed = true;
	}
}
namespace ni.game.based
{
	public delegate void R();
	public delegate void HookHandler();

	public class Job : ADisposable
	{
		internal R job;
		internal float due, delay;
		internal int count;
		internal bool repeat;
		internal List<Job> owner;
		public string name;

		// Runs the job now if it is still pending.
		public void run()
		{
			if (!isDisposed)
			{
				job();
			}
		}

		public override void dispose()
		{
			base.dispose();
			owner?.Remove(this);
		}
	}

	public class WaitableJob : Job { }
}
namespace ni.game.logic
{
	public delegate void ACallable();
	public class RunnerJob : WaitableJob { }

	// Jobs on one clock: the gameplay processor stops while the game is paused, the UI one does not.
	public class JobProcessor
	{
		readonly List<Job> myJobs = new List<Job>();
		float myTime;

		public RunnerJob addJob(int delay, R job, string name = null, bool repeat = false, int count = 0)
		{
			var j = new RunnerJob { job = job, delay = delay, due = myTime + delay, name = name, repeat = repeat, count = count, owner = myJobs };
			myJobs.Add(j);
			return j;
		}

		public RunnerJob execute(int delay, R job, string name = null, bool repeat = false) => addJob(delay, job, name, repeat);
		public RunnerJob doLater(int delay, R job, string name = null) => addJob(delay, job, name);
		public RunnerJob doLaterMain(int delay, R job, string name = null) => addJob(delay, job, name);
		public RunnerJob addRunnerJob(int delay, R stepHandler, string id = null, bool isRepeating = false, int numberOfRepeat = 0) => addJob(delay, stepHandler, id, isRepeating, numberOfRepeat);
		public void cancelJob(ADisposable job) => job?.dispose();
		public void cancelWaitableJob(ADisposable job) => job?.dispose();
		public void removeJob(ADisposable job) => job?.dispose();
		public void removeRunnerJob(ADisposable job) => job?.dispose();

		public void update(float deltaMs)
		{
			myTime += deltaMs;
			foreach (var j in myJobs.Where(j => j.due <= myTime).OrderBy(j => j.due).ToList())
			{
				if (j.isDisposed)
				{
					continue;
				}
				if (j.repeat && (j.count <= 0 || --j.count > 0))
				{
					j.due += j.delay;
				}
				else
				{
					j.dispose();
				}
				j.job();
			}
		}
	}

	// One game clock in ms; BaseBootManager.Update advances it each frame.
	public static class GameTimer
	{
		public static float time, gameTime;
		static float? swStart, swStop;
		public static readonly FastList<OnEventFrameListener> frameListeners = new FastList<OnEventFrameListener>();

		public static void addFrameListener(OnEventFrameListener listener) => frameListeners.add(listener);

		public static void reset()
		{
			time = gameTime = 0;
			swStart = swStop = null;
			frameListeners.Clear();
		}

		public static void update(float deltaMs)
		{
			time += deltaMs;
			bool paused = GeneralUtils.isGamePaused();
			if (!paused)
			{
				gameTime += deltaMs;
				ProjectContext.jobProcessor.update(deltaMs);
			}
			ProjectContext.jobUIProcessor.update(deltaMs);
			foreach (var l in frameListeners.ToArray())
			{
				l(deltaMs);
			}
		}

		public static float getCurrentTime(bool inMs) => inMs ? time : time / 1000;

		// The stopwatch measures unpaused game time of a level.
		public static void startStopwatch()
		{
			swStart = gameTime;
			swStop = null;
		}

		public static void stopStopwatch(bool keepValue)
		{
			swStop = keepValue ? gameTime : null;
			if (!keepValue)
			{
				swStart = null;
			}
		}

		public static bool isStopwatchValid() => swStart != null;
		public static float getStopwatchValue() => ((swStop ?? gameTime) - (swStart ?? gameTime)) / 1000;
	}
}
