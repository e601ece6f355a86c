// Stand-in for the FastJson serializer: JSON text through Newtonsoft.Json, over the members the game's data classes keep.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Turns objects into JSON text and back. An object's members are its public fields, its
/// non-public fields marked [SerializeField] (base classes' too), and its auto-properties that
/// have a setter of any access; static, readonly and [NonSerialized] fields are left out, and so
/// are properties with bodies, whose state lives in the serialized fields behind them. Lists,
/// sets, dictionaries, DateTime (its Kind kept) and enums (as numbers) go through Newtonsoft's
/// own handling, so a Serialize then Deserialize gives back an equal object.
/// </summary>
public static class FastJson
{
    private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
    {
        ContractResolver = new SerializedMemberResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        DateParseHandling = DateParseHandling.None,
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
    };

    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj, _settings);
    }

    public static T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, _settings);
    }

    /// <summary>Picks an object's members as described on FastJson; a derived class's member hides a base member of the same name.</summary>
    private class SerializedMemberResolver : DefaultContractResolver
    {
        private const BindingFlags _declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = new List<JsonProperty>();
            var names = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in SerializedMembers(t))
                {
                    if (!names.Add(member.Name))
                    {
                        continue;
                    }
                    JsonProperty property = CreateProperty(member, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    properties.Add(property);
                }
            }
            return properties;
        }

        private static IEnumerable<MemberInfo> SerializedMembers(Type type)
        {
            foreach (FieldInfo field in type.GetFields(_declared))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(CompilerGeneratedAttribute)))
                {
                    continue;
                }
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                {
                    yield return field;
                }
            }
            foreach (PropertyInfo property in type.GetProperties(_declared))
            {
                MethodInfo getter = property.GetGetMethod();
                if (getter != null && property.SetMethod != null && property.GetIndexParameters().Length == 0
                    && getter.IsDefined(typeof(CompilerGeneratedAttribute)))
                {
                    yield return property;
                }
            }
        }
    }
}
