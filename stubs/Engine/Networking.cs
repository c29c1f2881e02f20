// Plain stand-in for Unity's engine: web requests and JSON (WWW, WWWForm, JsonUtility). A WWW is a real
// HTTP request that blocks until the answer is in, so it is done as soon as it is made.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Networking
{
	static class Http
	{
		internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	public class WWW
	{
		public string url { get; }
		public string text { get; } = "";
		public byte[] bytes { get; } = new byte[0];
		/// <summary>null when the answer is a success, else e.g. "404 Not Found" or the failure's message.</summary>
		public string error { get; }
		public bool isDone => true;

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>POST with postData as the body when it is not null, else GET.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using HttpResponseMessage response = Http.Client.Send(request);
				var body = new MemoryStream();
				response.Content.ReadAsStream().CopyTo(body);
				bytes = body.ToArray();
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

		/// <summary>The fields url-encoded.</summary>
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));

		/// <summary>A new dictionary on each call.</summary>
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	public static class JsonUtility
	{
		/// <summary>
		/// Fills the public fields of a new T (private nested classes too) from a JSON object; unknown keys
		/// are ignored, missing ones keep their initial value, and a quoted number fills a number field.
		/// </summary>
		public static T FromJson<T>(string json)
		{
			using JsonDocument doc = JsonDocument.Parse(json);
			return (T)Read(doc.RootElement, typeof(T));
		}

		static object Read(JsonElement e, Type type)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type == typeof(bool))
				return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (type.IsPrimitive || type.IsEnum)
			{
				double d = 0;
				if (e.ValueKind == JsonValueKind.Number)
					d = e.GetDouble();
				else if (e.ValueKind == JsonValueKind.String && !double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					double.TryParse(e.GetString(), out d);
				return type.IsEnum ? Enum.ToObject(type, (long)d) : Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				Type item = type.GetElementType();
				JsonElement[] items = e.EnumerateArray().ToArray();
				Array a = Array.CreateInstance(item, items.Length);
				for (int i = 0; i < items.Length; i++)
					a.SetValue(Read(items[i], item), i);
				return a;
			}
			object o = Activator.CreateInstance(type, true);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (e.TryGetProperty(f.Name, out JsonElement v))
					f.SetValue(o, Read(v, f.FieldType));
			return o;
		}
	}
}
