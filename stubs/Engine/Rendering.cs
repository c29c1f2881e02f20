// Plain stand-in for Unity's engine: screen, camera, sprites, the Resources folder and the clock
// (Screen, Camera, SpriteRenderer, Sprite, Resources, Time).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => EngineHost.FrameTime;
	}

	public enum ScreenOrientation
	{
		Portrait,
		AutoRotation
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main => EngineHost.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
	}

	public class Sprite : Object
	{
		public const float pixelsPerUnit = 100f;

		public Rect rect { get; }

		internal Sprite(string name, int width, int height)
		{
			this.name = name;
			rect = new Rect(0f, 0f, width, height);
		}

		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
	}

	public class Renderer : Component
	{
		public int sortingOrder;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		/// <summary>The sprite's size at 100 pixels a unit times the lossy scale, centred on the position; empty without a sprite.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 s = transform.lossyScale;
				Vector3 size = sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
			}
		}
	}

	/// <summary>
	/// Reads the Resources folder beside the program: .png as Sprite (size from the PNG header), .wav and
	/// .ogg as AudioClip. Each file is read once.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly (string ext, Type type)[] kinds = { (".png", typeof(Sprite)), (".wav", typeof(AudioClip)), (".ogg", typeof(AudioClip)) };

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			foreach (var kind in kinds)
			{
				string file = Path.Combine(Root, path + kind.ext);
				if (type.IsAssignableFrom(kind.type) && File.Exists(file))
					return Read(file);
			}
			return null;
		}

		/// <summary>Every file of that type directly in the folder, sorted by name.</summary>
		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return new Object[0];
			return Directory.GetFiles(folder).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
				.Where(f => kinds.Any(k => k.ext == Path.GetExtension(f).ToLowerInvariant() && type.IsAssignableFrom(k.type)))
				.Select(Read).ToArray();
		}

		static Object Read(string file)
		{
			Object o;
			if (cache.TryGetValue(file, out o))
				return o;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					byte[] png = File.ReadAllBytes(file);
					o = new Sprite(name, BigEndian(png, 16), BigEndian(png, 20));
					break;
				default:
					o = AudioClip.Read(name, File.ReadAllBytes(file));
					break;
			}
			cache[file] = o;
			return o;
		}

		static int BigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
	}
}
