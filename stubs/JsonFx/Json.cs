// Stand-in for JsonFx (JSON library): reads and writes public fields and properties through Newtonsoft.Json.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnoreAttribute : Attribute {}

	public static class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonWriter.settings); }
	}

	public static class JsonWriter
	{
		class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
					p.Ignored = true;
				return p;
			}
		}

		internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new Resolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, settings); }
	}
}
