using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace KJson
{
	/// <summary>
	/// Tells Json.NET which members of a type the game's mapper reads and writes: public instance
	/// fields and properties (only the fields of the engine's value types, whose properties are
	/// derived from them), plus non-public ones marked JsonSerialize; JsonIgnore leaves a member out
	/// of writing, reading or both; a class's JsonRename reads an old key into the renamed member and
	/// its JsonDelete skips a key that no member takes any more.
	/// </summary>
	internal class JsonContractResolver : DefaultContractResolver
	{
		private const BindingFlags DeclaredInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var members = new List<MemberInfo>();
			foreach (var member in base.GetSerializableMembers(objectType))
			{
				if (!IsEngineValueType(objectType) || member is FieldInfo)
				{
					members.Add(member);
				}
			}

			for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var member in type.GetMembers(DeclaredInstanceMembers))
				{
					if ((member is FieldInfo || member is PropertyInfo) && IsNonPublic(member) && member.IsDefined(typeof(JsonSerialize), true))
					{
						members.Add(member);
					}
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);

			if (member.IsDefined(typeof(JsonSerialize), true))
			{
				// Read and set through non-public accessors as well.
				var field = member as FieldInfo;
				var prop = member as PropertyInfo;
				property.Readable = field != null || prop.GetGetMethod(true) != null;
				property.Writable = field != null ? !field.IsInitOnly : prop.GetSetMethod(true) != null;
			}

			var ignore = (JsonIgnore)Attribute.GetCustomAttribute(member, typeof(JsonIgnore), true);
			if (ignore != null)
			{
				bool serializing = (ignore.Usage & JsonIgnoreWhen.Serializing) != 0;
				bool deserializing = (ignore.Usage & JsonIgnoreWhen.Deserializing) != 0;
				if (serializing && deserializing)
				{
					// Still known, so the key is skipped when read instead of being an error.
					property.Ignored = true;
				}
				else if (serializing)
				{
					property.ShouldSerialize = o => false;
				}
				else if (deserializing)
				{
					property.ShouldDeserialize = o => false;
				}
			}
			return property;
		}

		protected override IList<JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
		{
			var properties = base.CreateProperties(type, memberSerialization);

			if (JsonMapper.EnableRenameAttributes)
			{
				foreach (JsonRenameAttribute rename in type.GetCustomAttributes(typeof(JsonRenameAttribute), true))
				{
					var target = Find(properties, rename.To);
					if (target == null || Find(properties, rename.From) != null)
						continue;

					var alias = new JsonProperty();
					alias.PropertyName = rename.From;
					alias.UnderlyingName = target.UnderlyingName;
					alias.PropertyType = target.PropertyType;
					alias.DeclaringType = target.DeclaringType;
					alias.ValueProvider = target.ValueProvider;
					alias.Converter = target.Converter;
					alias.Readable = false;
					alias.Writable = target.Writable;
					alias.Ignored = target.Ignored;
					alias.ShouldDeserialize = target.ShouldDeserialize;
					properties.Add(alias);
				}
			}

			if (JsonMapper.EnableDeleteAttributes)
			{
				foreach (JsonDeleteAttribute delete in type.GetCustomAttributes(typeof(JsonDeleteAttribute), true))
				{
					if (Find(properties, delete.Name) != null)
						continue;

					var deleted = new JsonProperty();
					deleted.PropertyName = delete.Name;
					deleted.PropertyType = typeof(object);
					deleted.DeclaringType = type;
					deleted.Ignored = true;
					properties.Add(deleted);
				}
			}
			return properties;
		}

		private static JsonProperty Find(IList<JsonProperty> properties, string name)
		{
			foreach (var property in properties)
			{
				if (property.PropertyName == name)
					return property;
			}
			return null;
		}

		private static bool IsNonPublic(MemberInfo member)
		{
			var field = member as FieldInfo;
			if (field != null)
				return !field.IsPublic;
			var property = member as PropertyInfo;
			if (property != null)
			{
				var getter = property.GetGetMethod(true);
				var setter = property.GetSetMethod(true);
				return (getter == null || !getter.IsPublic) && (setter == null || !setter.IsPublic);
			}
			return false;
		}

		/// <summary>
		/// Vector3, Color, Quaternion ...: their properties (normalized, eulerAngles ...) are computed
		/// from the fields and some return the type itself, so only the fields are written.
		/// </summary>
		private static bool IsEngineValueType(Type type)
		{
			return type.IsValueType && type.Namespace == "UnityEngine";
		}
	}
}
