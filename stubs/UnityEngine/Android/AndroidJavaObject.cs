// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJNIHelper (Unity engine, not
// rebuilt): there is no Java side. Calls and fields answer the empty value of the asked type (0,
// false, "", an empty array, or a blank Java object, so that chained calls go on) unless a static
// field is one of the Android constants below; nothing throws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> s_staticFields = new Dictionary<string, object>
        {
            { "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION", 4 },
        };

        readonly string m_className;

        public AndroidJavaObject(string className, params object[] args) { m_className = className ?? ""; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }

        public T Get<T>(string fieldName) { return Blank<T>(); }

        public T GetStatic<T>(string fieldName)
        {
            object value;
            return s_staticFields.TryGetValue(m_className + "." + fieldName, out value) && value is T t ? t : Blank<T>();
        }

        public IntPtr GetRawObject() { return IntPtr.Zero; }

        public void Dispose() { }

        internal static T Blank<T>()
        {
            Type type = typeof(T);
            if (type == typeof(string))
            {
                return (T)(object)"";
            }
            if (type.IsArray)
            {
                return (T)(object)Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type == typeof(AndroidJavaClass))
            {
                return (T)(object)new AndroidJavaClass("java.lang.Object");
            }
            if (type == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNIHelper
    {
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) { return AndroidJavaObject.Blank<ArrayType>(); }
    }
}
