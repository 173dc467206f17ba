// Stands in for the Unity engine: serialized-field rules for Instantiate copies, placeholders and the Resources JSON reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static bool IsSerialized(FieldInfo f)
		{
			// Any public or SerializeField field counts here whatever its type, delegates aside;
			// Unity also skips fields of types it cannot serialize, such as dictionaries.
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		internal static List<FieldInfo> SerializedFields(Type type)
		{
			var list = new List<FieldInfo>();
			var names = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (IsSerialized(f) && names.Add(f.Name)) list.Add(f);
			return list;
		}

		// ---- Instantiate

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			var o = value as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string || depth > 7) return value;
			var array = value as Array;
			if (array != null)
			{
				// Multidimensional arrays get a shallow clone here, though Unity does not
				// serialize them at all.
				if (array.Rank != 1) return array.Clone();
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			// Other reference types, such as dictionaries, end up shared between the original and
			// the copy; Unity does not serialize such fields.
			return value;
		}

		// ---- Resources JSON

		static JsonSerializer serializer;

		static JsonSerializer Serializer
		{
			get
			{
				if (serializer != null) return serializer;
				var settings = new JsonSerializerSettings
				{
					ContractResolver = new FieldResolver(),
					MissingMemberHandling = MissingMemberHandling.Error,
					ObjectCreationHandling = ObjectCreationHandling.Replace,
				};
				settings.Converters.Add(new ObjectReferenceConverter());
				settings.Error = (sender, e) =>
				{
					if (e.CurrentObject != e.ErrorContext.OriginalObject) return;
					Debug.LogError("Resources: " + e.ErrorContext.Error.Message);
					e.ErrorContext.Handled = true;
				};
				return serializer = JsonSerializer.Create(settings);
			}
		}

		internal static void Populate(JObject data, object target) { Serializer.Populate(data.CreateReader(), target); }

		class FieldResolver : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type objectType)
			{
				if (typeof(Object).IsAssignableFrom(objectType)) return CreateObjectContract(objectType);
				return base.CreateContract(objectType);
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return SerializedFields(objectType).ConvertAll(f => (MemberInfo)f);
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}

		class ObjectReferenceConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				if (reader.TokenType != JsonToken.String)
				{
					JToken.Load(reader);
					Debug.LogError("Resources: a " + objectType.Name + " reference must be a string (" + reader.Path + ")");
					return existingValue;
				}
				var text = (string)reader.Value;
				if (text.StartsWith("res:")) return Resources.Load(text.Substring(4), objectType);
				return Resources.BlankAsset(objectType, text);
			}
		}
	}

	// Placeholder rule (1): unassigned serialized engine/NGUI fields of game components get blank stand-ins.
	internal static class Placeholders
	{
		internal static void Fill(Component c)
		{
			if (c.GetType().Assembly == EngineHost.stubs) return;
			foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
			{
				if (f.DeclaringType.Assembly == EngineHost.stubs || f.GetValue(c) != null) continue;
				Type type = f.FieldType;
				if (Resources.IsBlankAssetType(type)) f.SetValue(c, Resources.BlankAsset(type, f.Name));
				else if (type == typeof(GameObject)) f.SetValue(c, EngineHost.MakePlaceholder(c.go, f.Name));
				else if (type == typeof(Transform)) f.SetValue(c, EngineHost.MakePlaceholder(c.go, f.Name).transformField);
				else if (EngineHost.IsStubComponent(type)) f.SetValue(c, EngineHost.MakePlaceholder(c.go, f.Name).AddComponent(type));
			}
		}
	}
}
