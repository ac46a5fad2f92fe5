// Stand-in for the LitJson.Extensions helpers of LitJSON's Unity fork (third-party library, not here): a
// property written as its name and its value.
namespace LitJson.Extensions
{
    public static class Extensions
    {
        public static void WriteProperty(this JsonWriter w, string name, float value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, int value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }
    }
}
