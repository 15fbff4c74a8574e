// Stand-in for the JSON library's serializer, handing on to System.Text.Json: public fields and
// properties, enums by name, lists, arrays and dictionaries.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace FullSerializer
{
    public class fsSerializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SetReadOnlyFields } },
        };

        // The saved classes keep their collections in readonly fields, which the library writes
        // through reflection; System.Text.Json would skip them.
        private static void SetReadOnlyFields(JsonTypeInfo typeInfo)
        {
            foreach (var property in typeInfo.Properties)
            {
                if (property.Set == null && property.AttributeProvider is FieldInfo field && field.IsInitOnly)
                {
                    property.Set = field.SetValue;
                }
            }
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            try
            {
                data = new fsData(JsonSerializer.SerializeToNode(instance, Options), null);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// On failure the instance is left as it was.
        /// </summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            if (data.parseError != null)
            {
                return fsResult.Fail(data.parseError);
            }
            try
            {
                instance = data.node == null ? default(T) : data.node.Deserialize<T>(Options);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }
    }
}
