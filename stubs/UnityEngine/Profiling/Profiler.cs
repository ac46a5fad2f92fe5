// Stand-in for UnityEngine.Profiling.Profiler (Unity engine, not rebuilt): memory figures come from the
// .NET garbage collector and from the objects' own fields.
using System;
using System.Reflection;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }

        // The object's own size: a header, its fields, and the arrays and strings it holds directly.
        public static long GetRuntimeMemorySizeLong(Object o)
        {
            if (ReferenceEquals(o, null))
            {
                return 0;
            }
            long size = 2 * IntPtr.Size;
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    size += FieldSize(f.FieldType);
                    object value = f.GetValue(o);
                    if (value is Array array)
                    {
                        Type element = array.GetType().GetElementType();
                        size += 2 * IntPtr.Size + array.Length * FieldSize(element);
                    }
                    else if (value is string text)
                    {
                        size += 2 * IntPtr.Size + 2L * text.Length;
                    }
                }
            }
            return size;
        }

        static long FieldSize(Type t) { return t.IsValueType ? ValueSize(t) : IntPtr.Size; }

        static long ValueSize(Type t)
        {
            if (t.IsEnum)
            {
                t = Enum.GetUnderlyingType(t);
            }
            if (t.IsPrimitive)
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(t == typeof(bool) ? typeof(byte) : t == typeof(char) ? typeof(short) : t);
            }
            long size = 0;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                size += FieldSize(f.FieldType);
            }
            return Math.Max(size, 1);
        }
    }
}
