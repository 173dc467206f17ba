// Stands in for JsonFx: JSON over public fields, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, PublicFields.settings); }
	}

	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, PublicFields.settings); }
	}

	class PublicFields : DefaultContractResolver
	{
		internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new PublicFields() };

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			// Only public instance fields are read and written here; JsonFx also handles public
			// properties.
			return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
		}
	}
}
