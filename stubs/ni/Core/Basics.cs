// Stand-in for the framework: Str, collections, text, math, logging and debug helpers.
using System.Globalization;
using System.IO;
using System.Linq;

namespace ni.utils.str
{
	public partial class Str
	{
		static readonly Dictionary<string, Str> all = new Dictionary<string, Str>();
		public static readonly Str Empty = create("");
		public readonly string String;

		Str(string s)
		{
			String = s;
		}

		public static Str create(string s)
		{
			if (s == null)
			{
				return null;
			}
			lock (all)
			{
				if (!all.TryGetValue(s, out var r))
				{
					all[s] = r = new Str(s);
				}
				return r;
			}
		}

		public static bool isNullOrEmpty(Str s) => s == null || s.String.Length == 0;
		public Str[] split(char c) => Array.ConvertAll(String.Split(c), create);
		public override string ToString() => String;
	}

	public static class NIMathUtils
	{
		static readonly System.Random random = new System.Random();
		public static int ParseToInt(string s) => int.TryParse(s?.Trim(), out var i) ? i : 0;
		public static int randomNormal(int min, int max) => random.Next(min, max + 1);
		public static float roundXdigits(float v, int digits) => (float)Math.Round(v, digits);
		public static float truncate2digits(float v) => (float)Math.Truncate(v * 100) / 100;
		public static bool zero(float v) => Math.Abs(v) < 1e-5f;
	}

	public static class StringUtils
	{
		public static string formatInt(int v) => v.ToString(CultureInfo.InvariantCulture);
		public static string formatAsInt(float v) => formatInt((int)v);
	}
}
namespace ni.utils.math
{
	public static class TypeConvert
	{
		public static int asInt(float v) => (int)v;
		public static float asFloat(float v) => v;
	}
}
namespace ni.utils
{
	public class HashMap<K, V> : Dictionary<K, V>
	{
		public V get(K k) => k != null && TryGetValue(k, out var v) ? v : default;
		public V provideValue(K k) => get(k);
		public void put(K k, V v) => this[k] = v;
		public void set(K k, V v) => this[k] = v;
		public bool isContain(K k) => k != null && ContainsKey(k);
		public bool has(K k) => isContain(k);
		public void remove(K k) => Remove(k);
		public void clear() => Clear();
	}

	public class Map<K, V> : HashMap<K, V> { }

	public class MyValuePair<K, V>
	{
		readonly K myKey;
		readonly V myValue;

		public MyValuePair(K key, V value)
		{
			myKey = key;
			myValue = value;
		}

		public K getKey() => myKey;
		public V getValue() => myValue;
	}

	public class ReadOnlyFastList<T> : List<T>
	{
		public ReadOnlyFastList(int capacity = 0) : base(capacity) { }
		public int count() => Count;
		public T get(int i) => this[i];
	}

	public static class GeneralUtils
	{
		static bool paused;
		public static bool isGamePaused() => paused;

		public static void setGamePaused(bool p)
		{
			if (paused != p)
			{
				paused = p;
				ProjectContext.eventHandler.fireEvent(new GameplayPauseEvent(p));
			}
		}
	}

	public static class ResourcePaths
	{
		public static string root => AppContext.BaseDirectory + "Resources/";
		public static string getProgramRelativePath() => AppContext.BaseDirectory;
		public static string getResourcePath(string path) => root + path + (path.EndsWith(".json") ? "" : ".json");
	}

	public static class Guard
	{
		public static void NullLocalVariable(object value, string name)
		{
			if (value == null)
			{
				throw new NullReferenceException(name + " is null");
			}
		}
	}

	public delegate void OnEventFrameListener(float elapsedMs);
}
namespace ni.utils.coll
{
	public class Hashtable<K, V> : HashMap<K, V> { }
}
namespace ni.game.logic
{
	public class Cmap<K, V> : HashMap<K, V> { }
	public enum LogLevel { Debug, Error }
	public enum LogGroups { Gameplay }

	public class Logger
	{
		public void log(string color, string message) { }
		public void logError(LogGroups group, string message) => Console.Error.WriteLine(group + ": " + message);
	}

	public class ExceptionHandler
	{
		public void registerException(Exception e, string message) => Console.Error.WriteLine(message + e);
	}
}
namespace ni.game.based
{
	public class FastList<T> : ReadOnlyFastList<T>
	{
		public FastList(int capacity = 0) : base(capacity) { }
		public void add(T item) => Add(item);
		public void remove(T item) => Remove(item);
	}
}
namespace ni.debug
{
	public static class DebugConsts
	{
		public static float secondsForAchieveTooltip = 5000;
		public static Str workerAnimator = Str.create("worker");
	}

	// Debug switches, in the build settings beside the build's flags.
	public static class DebugConfig
	{
		public static bool getBool(string key, bool def) => ni.game.logic.ConfigurationContext.settings.getBool(key, def);
	}
}
namespace ni.serialization
{
	using System.Text.Json;
	using System.Text.Json.Nodes;

	// A JSON object read from a resource file; arrays hand out their items as live objects.
	public partial class JsonSerializer
	{
		public readonly JsonObject node;

		public JsonSerializer(JsonObject node = null)
		{
			this.node = node ?? new JsonObject();
		}

		public static JsonSerializer createFromTextFile(Str path, bool mustExist = true)
		{
			string file = ResourcePaths.getResourcePath(path.String);
			if (!mustExist && !File.Exists(file))
			{
				return null;
			}
			return createFromString(File.ReadAllText(file));
		}

		public static JsonSerializer createFromString(string text) => new JsonSerializer(JsonNode.Parse(text, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject());

		internal static string text(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
		internal static double? number(JsonNode n) => double.TryParse(text(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

		public string getString(string key, string def = null) => text(node[key]) ?? def;
		// A missing key reads as Str.Empty unless a default is given.
		public Str getStr(string key, Str def = null) => Str.create(getString(key)) ?? def ?? Str.Empty;
		public int getInt(string key, int def = 0) => (int)(number(node[key]) ?? def);
		public float getFloat(string key, float def = 0) => (float)(number(node[key]) ?? def);
		public bool getBool(string key, bool def = false) => node[key] == null ? def : text(node[key]) is "true" or "1";
		public Array getArray(string key) => node[key] is JsonArray a ? new Array(a) : null;

		// The objects of an array, each made into an item; empty when the key is missing.
		public List<T> getList<T>(string key, Func<JsonSerializer, T> item)
		{
			var a = getArray(key);
			var list = new List<T>();
			for (int i = 0; a != null && i < a.size(); i++)
			{
				list.Add(item(a.getItem(i)));
			}
			return list;
		}

		public void add(string key, object value) => node[key] = value switch
		{
			JsonSerializer j => j.node,
			Array a => a.node,
			Str s => s.String,
			null => null,
			_ => JsonValue.Create(value)
		};

		public override string ToString() => node.ToJsonString();

		public partial class Array
		{
			public readonly JsonArray node;

			public Array(JsonArray node = null)
			{
				this.node = node ?? new JsonArray();
			}

			public int size() => node.Count;
			public JsonSerializer getItem(int i) => node[i] is JsonObject o ? new JsonSerializer(o) : null;
			public Str getStr(int i) => Str.create(text(node[i]));
			public void addItem(JsonSerializer item) => node.Add(item.node);
		}
	}
}
