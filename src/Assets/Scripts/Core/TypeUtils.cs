using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

/// <summary>
/// Readable names of types and methods: the short form is the bare name ("List"), the full form adds the
/// declaring types and the generic arguments ("Dictionary&lt;string, List&lt;int&gt;&gt;", "Outer.Inner").
/// </summary>
public static class TypeUtils
{
    private static readonly Dictionary<Type, string> k_aliases = new Dictionary<Type, string>
    {
        { typeof(bool), "bool" },
        { typeof(byte), "byte" },
        { typeof(sbyte), "sbyte" },
        { typeof(char), "char" },
        { typeof(short), "short" },
        { typeof(ushort), "ushort" },
        { typeof(int), "int" },
        { typeof(uint), "uint" },
        { typeof(long), "long" },
        { typeof(ulong), "ulong" },
        { typeof(float), "float" },
        { typeof(double), "double" },
        { typeof(decimal), "decimal" },
        { typeof(string), "string" },
        { typeof(object), "object" },
        { typeof(void), "void" }
    };

    public static string Name<T>()
    {
        return Name(typeof(T), false);
    }

    public static string Name<T>(bool full)
    {
        return Name(typeof(T), full);
    }

    public static string Name(Type type)
    {
        return Name(type, false);
    }

    public static string Name(this Type type, bool full)
    {
        if (type == null)
        {
            return "null";
        }

        if (type.IsByRef)
        {
            return Name(type.GetElementType(), full);
        }

        if (type.IsPointer)
        {
            return Name(type.GetElementType(), full) + "*";
        }

        if (type.IsArray)
        {
            return "{0}[{1}]".Args(Name(type.GetElementType(), full), new string(',', type.GetArrayRank() - 1));
        }

        string alias;
        if (k_aliases.TryGetValue(type, out alias))
        {
            return alias;
        }

        if (!full || type.IsGenericParameter)
        {
            return BareName(type);
        }

        var builder = new StringBuilder();
        AppendFullName(builder, type, type.GetGenericArguments());
        return builder.ToString();
    }

    public static string MethodName(MethodInfo method, bool full)
    {
        if (method == null)
        {
            return "null";
        }

        var builder = new StringBuilder();

        if (full && method.DeclaringType != null)
        {
            builder.Append(Name(method.DeclaringType, true));
            builder.Append('.');
        }

        builder.Append(method.Name);

        if (full && method.IsGenericMethod)
        {
            Type[] arguments = method.GetGenericArguments();
            AppendArguments(builder, arguments, 0, arguments.Length);
        }

        return builder.ToString();
    }

    private static string BareName(Type type)
    {
        string name = type.Name;
        int tick = name.IndexOf('`');
        return tick < 0 ? name : name.Substring(0, tick);
    }

    private static void AppendFullName(StringBuilder builder, Type type, Type[] arguments)
    {
        int outerCount = 0;

        if (type.IsNested)
        {
            Type outer = type.DeclaringType;
            outerCount = outer.GetGenericArguments().Length;
            AppendFullName(builder, outer, arguments);
            builder.Append('.');
        }

        builder.Append(BareName(type));

        int count = type.GetGenericArguments().Length - outerCount;
        if (count > 0)
        {
            AppendArguments(builder, arguments, outerCount, count);
        }
    }

    private static void AppendArguments(StringBuilder builder, Type[] arguments, int start, int count)
    {
        builder.Append('<');

        for (int i = 0; i < count; i++)
        {
            if (i > 0)
            {
                builder.Append(", ");
            }

            builder.Append(Name(arguments[start + i], true));
        }

        builder.Append('>');
    }
}
