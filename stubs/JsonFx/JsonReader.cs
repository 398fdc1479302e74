// Stand-in for the JsonFx library: JsonReader hands on to Newtonsoft.Json, reading the fields the
// engine serializes (public ones and those marked [SerializeField]).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        private class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
            {
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                members.AddRange(objectType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.IsDefined(typeof(UnityEngine.SerializeField), true)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo && member.IsDefined(typeof(UnityEngine.SerializeField), true)) property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new SerializedFields() };

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, _settings);
        }
    }
}
