// Stand-in for LitJSON's JsonMapper (third-party library, not here): keeps the exporters registered per
// type; ToJson writes a value with the exporter registered for its type (or a base type). Nothing reads
// JSON back, so the importers (JSON of one type turned into a value of another) are not kept.
using System;
using System.Collections.Generic;

namespace LitJson
{
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public static class JsonMapper
    {
        static readonly Dictionary<Type, Action<object, JsonWriter>> s_exporters = new Dictionary<Type, Action<object, JsonWriter>>();

        public static void RegisterExporter<T>(ExporterFunc<T> exporter)
        {
            s_exporters[typeof(T)] = (obj, writer) => exporter((T)obj, writer);
        }

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer) { }

        public static string ToJson(object obj)
        {
            foreach (KeyValuePair<Type, Action<object, JsonWriter>> exporter in s_exporters)
            {
                if (exporter.Key.IsInstanceOfType(obj))
                {
                    JsonWriter writer = new JsonWriter();
                    exporter.Value(obj, writer);
                    return writer.ToString();
                }
            }
            throw new InvalidOperationException("No exporter is registered for " + (obj == null ? "null" : obj.GetType().FullName));
        }
    }
}
