// Stand-in for UnityEngine.JsonUtility (Unity engine, not rebuilt): JSON of the fields Unity serializes
// (public and [SerializeField]), handed on to Json.NET. A reference to an engine object is written as
// its instance id; in the game's data files it may be given as a Resources path, which is loaded, or as
// "#Name", a component or object in the prefab being loaded.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Object.SerializedFields(objectType).ConvertAll(f => (MemberInfo)f);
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
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type != JTokenType.String)
                {
                    return null;
                }
                string reference = (string)token;
                return reference.StartsWith("#") ? Resources.FindInLoadingPrefab(reference.Substring(1), objectType) : Resources.Load(reference, objectType);
            }
        }

        static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new ObjectReferenceConverter() },
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = System.Globalization.CultureInfo.InvariantCulture
        });

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JObject json = new JObject();
            foreach (FieldInfo f in Object.SerializedFields(obj.GetType()))
            {
                object value = f.GetValue(obj);
                json[f.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, s_serializer);
            }
            return json.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JObject data = JObject.Parse(json);
            foreach (FieldInfo f in Object.SerializedFields(objectToOverwrite.GetType()))
            {
                JToken token;
                if (data.TryGetValue(f.Name, out token))
                {
                    f.SetValue(objectToOverwrite, token.ToObject(f.FieldType, s_serializer));
                }
            }
        }
    }
}
