// Stand-in for the engine's JsonUtility (UnityEngine): hands on to System.Text.Json with fields included, serializing fields as the engine does.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { EngineRules } },
		};

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			return JsonSerializer.Deserialize<T>(json, options);
		}

		// Like the engine: fields only (no properties), not [NonSerialized] ones nor ones typed
		// plain object; a class without a parameterless constructor is created without running one.
		private static void EngineRules(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				JsonPropertyInfo p = info.Properties[i];
				FieldInfo field = p.AttributeProvider as FieldInfo;
				if (field == null || field.IsDefined(typeof(NonSerializedAttribute), false) || field.FieldType == typeof(object))
					info.Properties.RemoveAt(i);
			}
			Type type = info.Type;
			if (info.CreateObject == null && !type.IsAbstract && !type.IsInterface && !type.IsValueType
				&& type.GetConstructor(Type.EmptyTypes) == null)
				info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
