// Plain stand-in for the Unity player's host side (not Unity API): loads a scene built in code, steps
// frames on a simulated clock, taps buttons, sends messages and lists the screen as text.
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class EngineHost
{
	public const float FrameTime = 0.05f;

	internal static List<GameObject> roots = new List<GameObject>();
	internal static List<Component> components = new List<Component>();
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	internal static bool building;
	internal static int frame;
	internal static double clock;

	static string prefsPath = "PlayerPrefs.txt";
	static int shownUrls, shownSounds, shownAds;
	static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

	/// <summary>The PlayerPrefs file; setting it drops the prefs held in memory.</summary>
	public static string PrefsPath
	{
		get { return prefsPath; }
		set { prefsPath = value; PlayerPrefs.Unload(); }
	}

	public static List<string> OpenedUrls = new List<string>();
	public static List<string> PlayedSounds = new List<string>();
	public static List<Exception> Errors = new List<Exception>();
	public static bool QuitRequested;

	public static void Reset()
	{
		roots.Clear();
		components.Clear();
		coroutines.Clear();
		building = false;
		frame = 0;
		clock = 0;
		OpenedUrls.Clear();
		PlayedSounds.Clear();
		Errors.Clear();
		GoogleMobileAds.Api.AdsRecord.Calls.Clear();
		shownUrls = shownSounds = shownAds = 0;
		QuitRequested = false;
		PlayerPrefs.Unload();
		Screen.SetResolution(1080, 1920, true);
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	/// <summary>Builds the scene, then wakes every component of active objects in creation order, then starts them.</summary>
	public static void LoadScene(Action build)
	{
		building = true;
		try
		{
			build();
		}
		finally
		{
			building = false;
		}
		foreach (Component c in components.ToList())
			if (!c.awoken && c.gameObject.activeInHierarchy)
				Wake(c);
		foreach (Component c in components.ToList())
			StartIfReady(c);
	}

	/// <summary>Takes the tree out of the scene: it is never woken, updated or listed.</summary>
	public static GameObject AsPrefab(GameObject g)
	{
		g.inScene = false;
		roots.Remove(g);
		return g;
	}

	/// <summary>Runs ceil(seconds / FrameTime) frames: Start where due, Update, then the coroutines whose wait is over.</summary>
	public static void Step(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
		for (int i = 0; i < frames; i++)
		{
			frame++;
			clock = frame * (double)FrameTime;
			foreach (Component c in components.ToList())
				StartIfReady(c);
			foreach (Component c in components.ToList())
				if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled)
					Call(b, "Update");
			foreach (Coroutine co in coroutines.ToList())
			{
				if (!co.done && !co.owner.gameObject.activeInHierarchy)
					co.done = true;
				if (co.Ready)
					co.Advance();
			}
			coroutines.RemoveAll(co => co.done);
		}
	}

	/// <summary>Taps the interactable Button on the first active object of that name.</summary>
	public static bool Tap(string buttonName)
	{
		foreach (GameObject g in Scene())
		{
			Button b = g.GetComponent<Button>();
			if (g.name != buttonName || b == null || !b.interactable || !b.enabled)
				continue;
			try
			{
				b.onClick.Invoke();
			}
			catch (Exception e)
			{
				Report(e);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// As Unity's SendMessage: a public method with no parameters on the first component of the active
	/// object that has one; an IEnumerator result runs as a coroutine.
	/// </summary>
	public static bool Send(string objectName, string method)
	{
		foreach (GameObject g in Scene())
		{
			if (g.name != objectName)
				continue;
			foreach (Component c in g.components.ToList())
			{
				if (c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes) == null)
					continue;
				Call(c, method, true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// "path: text" for each enabled Text on an active object, in scene order (line breaks shown as \n),
	/// then "opened: URL", "sound: NAME" and "ad: CALL" for what was recorded since the last listing.
	/// </summary>
	public static string ScreenText()
	{
		var lines = new List<string>();
		foreach (GameObject g in Scene())
			foreach (Component c in g.components)
				if (c is Text t && t.enabled)
					lines.Add(PathOf(g) + ": " + (t.text ?? "").Replace("\r", "").Replace("\n", "\\n"));
		for (; shownUrls < OpenedUrls.Count; shownUrls++)
			lines.Add("opened: " + OpenedUrls[shownUrls]);
		for (; shownSounds < PlayedSounds.Count; shownSounds++)
			lines.Add("sound: " + PlayedSounds[shownSounds]);
		for (; shownAds < GoogleMobileAds.Api.AdsRecord.Calls.Count; shownAds++)
			lines.Add("ad: " + GoogleMobileAds.Api.AdsRecord.Calls[shownAds]);
		return string.Join("\n", lines);
	}

	/// <summary>The first component of that type in the scene, for a test to read.</summary>
	public static T Find<T>() where T : Component
	{
		return components.OfType<T>().FirstOrDefault(c => c.gameObject.inScene);
	}

	/// <summary>Saves PlayerPrefs, as the player does when it closes.</summary>
	public static void End()
	{
		PlayerPrefs.Save();
	}

	static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

	/// <summary>Active scene objects, depth first in scene order.</summary>
	static List<GameObject> Scene()
	{
		var all = new List<GameObject>();
		foreach (GameObject root in roots.ToList())
			AddActive(root, all);
		return all;
	}

	static void AddActive(GameObject g, List<GameObject> all)
	{
		if (!g.activeSelf)
			return;
		all.Add(g);
		foreach (Transform child in g.transform.children)
			AddActive(child.gameObject, all);
	}

	static void StartIfReady(Component c)
	{
		if (c is MonoBehaviour b && b.awoken && !b.started && b.isActiveAndEnabled)
		{
			b.started = true;
			Call(b, "Start");
		}
	}

	internal static void Wake(Component c)
	{
		c.awoken = true;
		Call(c, "Awake");
		if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
			Call(c, "OnEnable");
	}

	/// <summary>The tree became active: wake what never woke, enable the rest (deferred while a scene is built).</summary>
	internal static void Activate(GameObject g)
	{
		if (building || !g.activeInHierarchy)
			return;
		foreach (Component c in g.GetComponentsInChildren<Component>())
		{
			if (!c.gameObject.activeInHierarchy)
				continue;
			if (!c.awoken)
				Wake(c);
			else if (c is Behaviour b && b.enabled)
				Call(c, "OnEnable");
		}
	}

	/// <summary>The active tree is about to go inactive: disable its behaviours.</summary>
	internal static void Disable(GameObject g)
	{
		foreach (Component c in g.GetComponentsInChildren<Component>())
			if (c.awoken && c is Behaviour b && b.enabled)
				Call(c, "OnDisable");
	}

	/// <summary>Stops the coroutines of behaviours whose object is no longer active, as Unity does.</summary>
	internal static void StopInactive()
	{
		foreach (Coroutine co in coroutines)
			if (!co.owner.gameObject.activeInHierarchy)
				co.done = true;
	}

	/// <summary>Calls a parameterless method of that name (private ones too) if the component has one.</summary>
	internal static void Call(Component c, string name, bool publicOnly = false)
	{
		MethodInfo m;
		if (!methods.TryGetValue((c.GetType(), name), out m))
		{
			for (Type t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
			methods[(c.GetType(), name)] = m;
		}
		if (m == null || (publicOnly && !m.IsPublic))
			return;
		try
		{
			if (m.Invoke(c, null) is IEnumerator routine && c is MonoBehaviour b)
				b.StartCoroutine(routine);
		}
		catch (TargetInvocationException e)
		{
			Report(e.InnerException);
		}
	}

	internal static void Report(Exception e)
	{
		Console.Error.WriteLine(e);
		Errors.Add(e);
	}
}
