// The host's part, what the Unity engine does for the game: it makes the boot manager's GameObject, runs frames
// on the clock and passes the player's typed actions on.
using System;
using System.Text;
using hermes;
using ni.events;
using ni.game.logic;
using ni.ui;
using UnityEngine;

namespace start
{
	public class Host
	{
		public const int FrameMs = 20;
		public HermesBootManager bootManager;
		public bool quitRequested;

		public Host(string profileFolder = null)
		{
			if (profileFolder != null)
			{
				UserProfileManager.profileFolder = profileFolder;
			}
		}

		public void boot()
		{
			GameObject gameObject = new GameObject("BootManager");
			bootManager = gameObject.AddComponent<HermesBootManager>();
			bootManager.Start();
			frame();
		}

		public void frame()
		{
			Time.advance(FrameMs / 1000f);
			bootManager.Update();
		}

		public void wait(int ms)
		{
			for (int passed = 0; passed < ms; passed += FrameMs)
			{
				frame();
			}
		}

		// Runs one typed line and returns what it prints.
		public string run(string line)
		{
			string[] parts = line.Trim().Split(' ', 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			string output = "";
			switch (parts[0])
			{
				case "click": output = PlayerInput.click(arg) ? "" : "nothing to click: " + arg + "\n"; break;
				case "hover": PlayerInput.hover(arg); break;
				case "leave": PlayerInput.leave(arg); break;
				case "key": PlayerInput.key(arg); break;
				case "wait": wait(int.Parse(arg)); break;
				// trigger NAME [VALUE]: the level goal's parameter, a number when it reads as one.
				case "trigger":
					string[] t = arg.Split(' ', 2);
					ProjectContext.eventHandler.fireEvent(new TriggerCompletedEvent(t[0], t.Length < 2 ? null : int.TryParse(t[1], out int n) ? n : t[1]));
					break;
				case "show": output = PlayerInput.describe(); break;
				case "quit": quitRequested = true; break;
				case "": break;
				default: output = "unknown command: " + parts[0] + "\n"; break;
			}
			frame();
			return output;
		}
	}

	public static class Program
	{
		public static void Main()
		{
			Host host = new Host();
			host.boot();
			string line;
			while (!host.quitRequested && !BaseBootManager.quitRequested && (line = Console.ReadLine()) != null)
			{
				Console.Write(host.run(line));
			}
		}
	}
}
