using System;
using System.Collections;
using System.Text;

/// <summary>
/// Shows a value as the debug panel and the logs print it: null, strings quoted, engine objects by name and
/// type, types by their readable name, and collections with their items.
/// </summary>
public static class ValueUtils
{
    public static string ToString(object value)
    {
        if (value == null)
        {
            return "null";
        }

        var unityObject = value as UnityEngine.Object;
        if (!ReferenceEquals(unityObject, null))
        {
            return unityObject == null ? "null" : "{0} ({1})".Args(unityObject.name.Quote(), TypeUtils.Name(value.GetType()));
        }

        var text = value as string;
        if (text != null)
        {
            return text.Quote();
        }

        if (value is char)
        {
            return "'{0}'".Args(value);
        }

        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }

        var type = value as Type;
        if (type != null)
        {
            return TypeUtils.Name(type, true);
        }

        var dictionary = value as IDictionary;
        if (dictionary != null)
        {
            var builder = new StringBuilder("{");
            foreach (DictionaryEntry entry in dictionary)
            {
                builder.Append(builder.Length > 1 ? ", " : " ");
                builder.Append(ToString(entry.Key));
                builder.Append(": ");
                builder.Append(ToString(entry.Value));
            }
            builder.Append(builder.Length > 1 ? " }" : "}");
            return builder.ToString();
        }

        var collection = value as IEnumerable;
        if (collection != null)
        {
            var builder = new StringBuilder("[");
            foreach (object item in collection)
            {
                builder.Append(builder.Length > 1 ? ", " : string.Empty);
                builder.Append(ToString(item));
            }
            builder.Append(']');
            return builder.ToString();
        }

        return value.ToString();
    }
}
