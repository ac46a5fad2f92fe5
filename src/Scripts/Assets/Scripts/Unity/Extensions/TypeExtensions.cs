/*
 * Reflection helpers. They test and perform conversion by assignability or by a user-defined
 * implicit operator, read class attributes, and match types against open generic definitions
 * through interfaces or base classes.
 */
using System;
using System.Reflection;

public static class TypeExtensions
{
	public static bool CanConvertTo<TTarget>(this Type sourceType)
	{
		return sourceType.IsAssignableTo<TTarget>() || sourceType.HasImplicitConversion<TTarget>();
	}

	public static TTarget ConvertTo<TTarget>(this Type sourceType, object value)
	{
		if (sourceType.IsAssignableTo<TTarget>())
		{
			// An assignable value needs only a cast. Anything else goes through the op_Implicit
			// method, invoked statically with the value as its only argument.
			return (TTarget) value;
		}

		var implicitConverter = sourceType.GetImplicitConverter(typeof(TTarget));

		if (implicitConverter == null)
		{
			throw new ArgumentException("Can't assign or implicitly cast {0} to {1}".Args(TypeUtils.Name(sourceType, true), TypeUtils.Name<TTarget>(true)));
		}

		return (TTarget) implicitConverter.Invoke(null, new object[] { value });
	}

	public static T GetClassAttribute<T>(this Type type, bool inherit = true) where T : Attribute
	{
		var attributes = type.GetClassAttributes<T>(inherit);
		// Returns the first attribute found, or null when there are none.
		return attributes.Length > 0 ? attributes[0] : null;
	}


	public static T[] GetClassAttributes<T>(this Type type, bool inherit = true) where T : Attribute
	{
		return (T[]) type.GetCustomAttributes(typeof(T), inherit);
	}

	public static bool HasImplicitConversion<TTarget>(this Type sourceType)
	{
		return sourceType.GetImplicitConverter(typeof(TTarget)) != null;
	}

	public static bool IsAssignableFrom<TSource>(this Type targetType)
	{
		return targetType.IsAssignableFrom(typeof(TSource));
	}

	public static bool IsAssignableTo<TTarget>(this Type sourceType)
	{
		return typeof(TTarget).IsAssignableFrom(sourceType);
	}

	public static bool IsAssignableTo(this Type sourceType, Type targetType)
	{
		return targetType.IsAssignableFrom(sourceType);
	}

	public static bool ImplementsGenericInterface(this Type type, Type generic)
	{
		var interfaces = type.GetInterfaces();

		foreach (var i in interfaces)
		{
			// Compares against the open definition, so typeof(IEnumerable<>) matches a type that
			// implements IEnumerable<int>.
			if (i.IsGenericType && i.GetGenericTypeDefinition() == generic)
			{
				return true;
			}
		}

		return false;
	}

	public static Type GetGenericAncestor(this Type type, Type generic)
	{
		// Walks base classes only, not interfaces, and stops before object. It returns the
		// constructed ancestor, so for List<> a class deriving from List<int> gives List<int>.
		while (type != null && type != typeof(object))
		{
			var ct = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
			if (ct == generic)
			{
				return type;
			}

			type = type.BaseType;
		}

		return null;
	}

	public static bool IsSubclassOfRawGeneric(this Type type, Type generic)
	{
		return type.GetGenericAncestor(generic) != null;
	}

	private static MethodInfo GetImplicitConverter(this Type sourceType, Type targetType)
	{
		// Without FlattenHierarchy, only operators declared on sourceType itself are seen. The
		// return type and the parameter type must match exactly.
		var methods = sourceType.GetMethods(BindingFlags.Public | BindingFlags.Static);

		for (int i = 0, n = methods.Length; i < n; i++)
		{
			var method = methods[i];
			if (method.Name != "op_Implicit" || method.ReturnType != targetType)
			{
				continue;
			}

			var parameters = method.GetParameters();
			if (parameters.Length == 1 && parameters[0].ParameterType == sourceType)
			{
				return method;
			}
		}

		return null;
	}

	/// <summary>
	/// The declaration of a type, e.g. "public static class Outer.Inner".
	/// </summary>
	public static string Signature(this Type type, bool full)
	{
		// Nested protected-internal and other remaining access levels fall through to internal.
		string access = type.IsPublic || type.IsNestedPublic ? "public" : type.IsNestedFamily ? "protected" : type.IsNestedPrivate ? "private" : "internal";
		// Enum is tested before struct, because enums are value types. Abstract-and-sealed is how
		// static classes appear in metadata.
		string kind = type.IsInterface ? "interface" : type.IsEnum ? "enum" : type.IsValueType ? "struct" : typeof(Delegate).IsAssignableFrom(type) ? "delegate" : type.IsAbstract && type.IsSealed ? "static class" : "class";
		return "{0} {1} {2}".Args(access, kind, type.Name(full));
	}
}
