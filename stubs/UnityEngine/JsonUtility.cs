// Stand-in for UnityEngine's JsonUtility (the Unity engine isn't here): hands on to System.Text.Json, public fields.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter () } };

		public static string ToJson(object obj) { return JsonSerializer.Serialize (obj, obj.GetType (), options); }

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T> (json, options); }

		public static void FromJsonOverwrite(string json, object target)
		{
			object read = JsonSerializer.Deserialize (json, target.GetType (), options);
			foreach (FieldInfo f in target.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
				f.SetValue (target, f.GetValue (read));
		}
	}
}
