// Stand-in for the framework: variables, the player profile with sign-in, and the locale table.
using System.Globalization;
using System.IO;
using System.Linq;
using Json = System.Text.Json.JsonSerializer;

namespace ni.utils.calc
{
	public class CalcVarBase
	{
		public delegate void SetValueListener(CalcVarBase calcVar, float oldValue, float newValue);
		static ulong lastId;
		readonly List<KeyValuePair<ulong, SetValueListener>> myListeners = new List<KeyValuePair<ulong, SetValueListener>>();
		readonly Str myName;
		public Str myTags = Str.Empty;
		protected float myValue;

		public CalcVarBase(Str name, float value)
		{
			myName = name;
			myValue = value;
		}

		public Str getName() => myName;
		public float getValue() => myValue;
		public bool isTagged(Str tag) => myTags.String.Split(',').Contains(tag.String);
		protected virtual float normalize(float v) => v;

		public void setValue(float value)
		{
			float old = myValue;
			myValue = normalize(value);
			if (old != myValue)
			{
				foreach (var l in myListeners.ToArray())
				{
					l.Value(this, old, myValue);
				}
			}
		}

		public void inc(float d) => setValue(myValue + d);
		public void dec(float d) => setValue(myValue - d);

		public ulong addValueListener(SetValueListener listener)
		{
			myListeners.Add(new KeyValuePair<ulong, SetValueListener>(++lastId, listener));
			return lastId;
		}

		public void removeValueListener(ulong id) => myListeners.RemoveAll(p => p.Key == id);
	}

	public class CalcVar : CalcVarBase
	{
		public delegate void Listener(CalcVar calcVar, float oldValue, float newValue);
		public CalcVar(Str name, float value) : base(name, value) { }
		public ulong addValueListener(Listener listener) => addValueListener(new SetValueListener((v, o, n) => listener(this, o, n)));
	}

	public class CalcVarInt : CalcVar
	{
		public CalcVarInt(Str name, int value) : base(name, value) { }
		protected override float normalize(float v) => (int)v;
	}
}
namespace ni.game.logic
{
	// Named variables with tags; a missing variable is made at 0 when first asked for.
	public class GameData
	{
		readonly Dictionary<Str, CalcVar> myVars = new Dictionary<Str, CalcVar>();
		HashSet<Str> myModelVars = new HashSet<Str>();

		// The data model's variables stay for the whole game; a level's stay after it unloads and go when the next one loads.
		public void keepModelVariables() => myModelVars = new HashSet<Str>(myVars.Keys);
		public void removeLevelVariables() => myVars.Keys.Where(n => !myModelVars.Contains(n)).ToList().ForEach(n => myVars.Remove(n));

		public CalcVar addVariable(Str name, Str tags, float value, bool isInt = false)
		{
			var v = tryGetVariable(name);
			if (v == null)
			{
				myVars[name] = v = isInt ? new CalcVarInt(name, 0) : new CalcVar(name, 0);
			}
			v.myTags = tags ?? Str.Empty;
			v.setValue(value);
			return v;
		}

		public CalcVar addVariableInt(Str name, Str tags, int value) => addVariable(name, tags, value, true);
		public CalcVar tryGetVariable(Str name) => name != null && myVars.TryGetValue(name, out var v) ? v : null;
		public CalcVar getVariable(Str name) => tryGetVariable(name) ?? addVariable(name, null, 0);
		public void setVariableValue(Str name, float value) => getVariable(name).setValue(value);
		public int getVariableValueAsInt(Str name) => (int)getVariable(name).getValue();
		public bool isVariableTagged(Str name, Str tag) => tryGetVariable(name)?.isTagged(tag) == true;
		public List<CalcVarBase> getVariables(Str tag) => myVars.Values.Where(v => v.isTagged(tag)).ToList<CalcVarBase>();
	}

	// Players' values by key, kept as text in <profileFolder>/profiles.json. Sign-in: a player is online once chosen.
	public class UserProfileManager
	{
		public static string profileFolder = AppContext.BaseDirectory + "profiles";
		Dictionary<string, Dictionary<string, string>> myPlayers = new Dictionary<string, Dictionary<string, string>>();
		string myPlayer, myLastPlayer;
		bool myLoaded, myOnline;

		static string file => Path.Combine(profileFolder, "profiles.json");
		Dictionary<string, string> values => myPlayer != null && myPlayers.TryGetValue(myPlayer, out var d) ? d : new Dictionary<string, string>();

		public bool isProfileLoaded() => myLoaded;

		public void loadOrCreateDefaultUserProfileIfNotExists()
		{
			if (myLoaded)
			{
				return;
			}
			if (File.Exists(file))
			{
				var p = Json.Deserialize<Saved>(File.ReadAllText(file));
				myPlayers = p.players ?? myPlayers;
				myLastPlayer = p.last;
			}
			myLoaded = true;
			setPlayer(myLastPlayer ?? myPlayers.Keys.FirstOrDefault() ?? "Player");
		}

		public void initForAndroid()
		{
			myPlayers.Clear();
			myLoaded = true;
			setPlayer("Player");
		}

		public class Saved
		{
			public string last { get; set; }
			public Dictionary<string, Dictionary<string, string>> players { get; set; }
		}

		public void save(bool force = false)
		{
			Directory.CreateDirectory(profileFolder);
			File.WriteAllText(file, Json.Serialize(new Saved { last = myLastPlayer, players = myPlayers }));
		}

		// Makes the player (new if unknown) the current one in their saved mode; the framework's sign-in follows.
		public void setPlayer(string name)
		{
			if (!myPlayers.ContainsKey(name))
			{
				myPlayers[name] = new Dictionary<string, string>();
			}
			myPlayer = myLastPlayer = name;
			save();
			ProjectContext.setGameplayMode(getStr("GAMEPLAY_MODE") ?? ProjectContext.getGameplayModeName(0));
		}

		public void signIn()
		{
			myOnline = true;
			ProjectContext.eventHandler.fireEvent(new FinishUserAuthorisationEvent());
		}

		public List<string> getPlayers() => myPlayers.Keys.ToList();
		public string getPlayerName() => myPlayer;
		public string getLastPlayerName() => myLastPlayer;
		public bool isOnline() => myOnline;
		public string provideUserName() => myPlayer;

		public bool isContain(string key) => values.ContainsKey(key);
		public bool hasValue(string key) => isContain(key);
		public string getString(string key, string def = null) => values.TryGetValue(key, out var v) ? v : def;
		public Str getStr(string key, Str def = null) => Str.create(getString(key)) ?? def;
		public float getFloat(string key, float def = 0) => float.TryParse(getString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : def;
		public int getInt(string key, int def = 0) => (int)getFloat(key, def);
		public int getKeyCountValue(string key) => getInt(key);
		public bool getBool(string key, bool def = false) => isContain(key) ? getString(key) == "1" : def;

		public void setString(string key, string value)
		{
			if (myPlayer != null)
			{
				values[key] = value;
				save();
			}
		}

		public void setFloat(string key, float value) => setString(key, value.ToString(CultureInfo.InvariantCulture));
		public void setInt(string key, int value) => setString(key, value.ToString(CultureInfo.InvariantCulture));
		public void setBool(string key, bool value) => setString(key, value ? "1" : "0");
		public void setKeyCountValue(string key, bool value) => setBool(key, value);
		public void autoSaveChanges(bool force) => save(force);

		public void delete(string key)
		{
			values.Remove(key);
			save();
		}
	}

	// Texts by "%KEY%" from Config/locale.json; an unknown key is shown as written.
	public class LocaleTable
	{
		Dictionary<string, string> myTexts;

		public string getLocaleValue(string key)
		{
			if (myTexts == null)
			{
				var f = ResourcePaths.getResourcePath("Config/locale");
				myTexts = File.Exists(f) ? Json.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
			}
			return key != null && myTexts.TryGetValue(key, out var v) ? v : key;
		}

		public string getLocaleValue(Str key) => getLocaleValue(key?.String);
	}
}
namespace ni.game.languages
{
	public static class LanguageManager
	{
		public static Str getCurrentLanguage() => Str.create("en");
		// The "date" of a shop upgrade is the game clock in seconds.
		public static string getDate(bool inMs) => GameTimer.getCurrentTime(inMs).ToString(CultureInfo.InvariantCulture);
	}
}
