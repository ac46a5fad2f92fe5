// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJNIHelper (Unity engine, not
// rebuilt): there is no Java side. Calls and fields answer the empty value of the asked type (0,
// false, "", an empty array, or a blank Java object, so that chained calls go on) unless a static
// field is one of the Android constants below or a call is one the stand-in phone answers: its maker and
// model (SystemInfo.deviceModel is the two), its external storage (mounted: the persistent-data folder,
// with a Pictures folder) and its android_id (made once, kept in the persistent-data folder); nothing throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> s_staticFields = new Dictionary<string, object>
        {
            { "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION", 4 },
            { "android.os.Build.MANUFACTURER", "Stand-in" },
            { "android.os.Build.MODEL", "Phone" },
            { "android.os.Environment.MEDIA_MOUNTED", "mounted" },
            { "android.os.Environment.DIRECTORY_PICTURES", "Pictures" },
        };

        // The calls the stand-in phone answers, by class and method, from the object's and the call's arguments.
        static readonly Dictionary<string, Func<object[], object[], object>> s_methods = new Dictionary<string, Func<object[], object[], object>>
        {
            { "android.os.Environment.getExternalStorageState", (self, args) => "mounted" },
            { "android.os.Environment.getExternalStorageDirectory", (self, args) => new AndroidJavaObject("java.io.File", ExternalStorage()) },
            { "java.io.File.getAbsolutePath", (self, args) => self[0] },
            { "android.provider.Settings$Secure.getString", (self, args) => "android_id".Equals(args[1]) ? AndroidId() : null },
        };

        readonly string m_className;
        readonly object[] m_args;

        public AndroidJavaObject(string className, params object[] args) { m_className = className ?? ""; m_args = args; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

        T Answer<T>(string methodName, object[] args)
        {
            Func<object[], object[], object> method;
            return s_methods.TryGetValue(m_className + "." + methodName, out method) && method(m_args, args) is T t ? t : Blank<T>();
        }

        static string ExternalStorage()
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Pictures"));
            return Application.persistentDataPath;
        }

        static string AndroidId()
        {
            string file = Path.Combine(Application.persistentDataPath, "android_id");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
            }
            return File.ReadAllText(file);
        }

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
