using System;
using System.Collections.Generic;
using System.Reflection;

//
// This library produces from member signatures similar to those on MSDN e.g:
//
// public/protected/private/internal const/static type Constructor(params)
//   eg. public static Foo()
// [MemberType] [Access] [Virtual] [Type] [Name][Generics]([ParameterString])
//   eg. public event AppDomainIntialiserHandler AppDomainInitializer
//       public virtual void Print<T>(T thing)
//
// MemberInfo  : https://msdn.microsoft.com/en-us/library/system.reflection.memberinfo(v=vs.110).aspx
//
// PropertyInfo: https://msdn.microsoft.com/en-us/library/system.reflection.propertyinfo(v=vs.110).aspx
// FieldInfo   : https://msdn.microsoft.com/en-us/library/system.reflection.fieldinfo(v=vs.110).aspx
// EventInfo   : https://msdn.microsoft.com/en-us/library/system.reflection.eventinfo(v=vs.110).aspx
//
// MethodInfo  : https://msdn.microsoft.com/en-us/library/system.reflection.methodinfo(v=vs.110).aspx
// ConstructorInfo:https://msdn.microsoft.com/en-us/library/system.reflection.constructorinfo(v=vs.110).aspx
//
// ParameterInfo: https://msdn.microsoft.com/en-us/library/system.reflection.parameterinfo%28v=vs.110%29.aspx
//

/// <summary>
/// Includes functions for converting the signature of members of a reflected type to string(s)
/// </summary>
public static class MemberDescription
{
    // C#'s fixed prefix/suffix for auto-properties' backing fields
    private const string BackingFieldPrefix = "<";
    /// <summary>
    /// For a property Age, the backing field is named "&lt;Age&gt;k__BackingField".
    /// </summary>
    private const string BackingFieldSuffix = ">k__BackingField";

    // Prefixes for get/set/add/remove property and event accessors
    // See: https://msdn.microsoft.com/en-us/library/bb882614.aspx
    private const string GetAccessorPrefix    = "get_";
    private const string SetAccessorPrefix    = "set_";
    private const string AddAccessorPrefix    = "add_";
    private const string RemoveAccessorPrefix = "remove_";

    /// <summary>
    /// Returns the signature of member, e.g a method, property etc
    /// </summary>
    public static string Signature(MemberInfo member, bool prefix = false, bool fullname = true)
    {
        string detail = string.Empty;
        // Unsupported member kinds produce a placeholder text instead of throwing.
        switch (member.MemberType)
        {
            case MemberTypes.Constructor:
                detail = Constructor(member as ConstructorInfo, fullname);
                break;
            case MemberTypes.Event:
                detail = Event(member as EventInfo, fullname);
                break;
            case MemberTypes.Field:
                detail = Field(member as FieldInfo, fullname);
                break;
            case MemberTypes.Method:
                detail = Method(member as MethodInfo, fullname);
                break;
            case MemberTypes.NestedType:
                detail = NestedType(member, fullname);
                break;
            case MemberTypes.Property:
                detail = Property(member as PropertyInfo, fullname);
                break;
            default:
                detail = string.Format("<{0} unsupported> Name = {1}",
                                       member.MemberType,
                                       member.Name);
                break;
        }

        if (prefix)
        {
            // With prefix set, the member kind is put first, e.g. "Method public void Foo()".
            return string.Format("{0} {1}", member.MemberType, detail);
        }
        else
        {
            return detail;
        }
    }

    /// <summary>
    /// Returns the signature of constructor, e.g public Foo(params)
    /// </summary>
    public static string Constructor(ConstructorInfo constructor, bool fullname = true)
    {
        string name = (constructor as MemberInfo).DeclaringType.Name(false);
        string constructorName = (!fullname) ? name : 
                                 string.Format("{0}.{1}", 
                                 (constructor as MemberInfo).DeclaringType.Name(true), name);

        // A null return type leaves the constructor without a type word before its name.
        return MethodBase(constructor, null, constructorName, fullname);
    }

    /// <summary>
    /// Returns the signature of eventInfo, e.g event EventHandler Foo
    /// </summary>
    public static string Event(EventInfo eventInfo, bool fullname = true)
    {
        BindingFlags flags = BindingFlags.Static | 
                             BindingFlags.NonPublic | 
                             BindingFlags.Public | 
                             BindingFlags.Instance;

        // Look up the metadata for the event's "add" method - the one used to subscribe to the event
        string addMethodName = AddAccessorPrefix + eventInfo.Name;
        // EventInfo carries no access or static flags itself, so these are read from the add
        // accessor.
        MethodInfo addMethod = eventInfo.DeclaringType.GetMethod(addMethodName, flags);
        if (addMethod == null)
        {
            // This throws rather than returning a placeholder, unlike Signature's fallback for
            // unknown kinds.
            string eventDesc = "{0}.{1}".Args(eventInfo.DeclaringType.Name(true), eventInfo.Name);
            throw new Exception("Failed to get {0} accessor for event {1}".Args(addMethodName.Quote(), eventDesc.Quote()));
        }

        // Build the signature from the "add" method's metadata
        List<string> builder = new List<string>()
        {
            MethodProtection(addMethod),
        };
        if (addMethod.IsStatic)
        {
            builder.Add("static");
        }
        builder.Add("event");

        // Get the type of the delegate that subscribes to the event, which should be the "add" method's only parameter
        ParameterInfo[] parameters = addMethod.GetParameters();
        // An add accessor takes exactly the delegate being subscribed, so that parameter's type is
        // the event's type.
        if (parameters.Length != 1)
        {
            string methodDesc = "{0}.{1}".Args(eventInfo.DeclaringType.Name(true), addMethodName);
            throw new Exception("Event accessor {0} has {1} parameters, not 1".Args(methodDesc.Quote(), parameters.Length));
        }
        string type = parameters[0].ParameterType.Name(fullname);

        // Forming the event's sigature string
        string name = (!fullname) ? eventInfo.Name :
                           string.Format("{0}.{1}", eventInfo.DeclaringType.Name(true), eventInfo.Name);
        return string.Format("{0} {1} {2}", builder.Join(' '), type, name);
    }

    /// <summary>
    /// Returns the property a field is backing
    /// </summary>
    /// <seealso mref="MemberDescription.IsPropertyBackingField"/>
    public static PropertyInfo FieldProperty(FieldInfo field)
    {
        // Get the name of the property the field is backing
        string name = field.Name;
        if (!name.StartsWith(BackingFieldPrefix) || !name.EndsWith(BackingFieldSuffix))
        {
            return null;
        }
        // For example, "<Age>k__BackingField" has length 20, and 20 - 1 - 16 = 3 gives "Age".
        int subnameLength = name.Length - BackingFieldPrefix.Length - BackingFieldSuffix.Length;
        string description = name.Substring(BackingFieldPrefix.Length, subnameLength);

        // Search the reflected type to find the property that field is backing
        BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        PropertyInfo property = field.DeclaringType.GetProperty(description, flags);
        if (property == null)
        {
            string declaringType = field.DeclaringType.Name(true);
            Debug.LogWarning("Failed to get property {0} in declaring type \"{1}\"",
                             description.Quote(), 
                             declaringType.Quote());
        }

        // Return the property
        return property;
    }

    /// <summary>
    /// Returns true if field is an autoproperty's backing field - false otherwise
    /// </summary>
    /// <seealso mref="MemberDescription.FieldProperty"/>
    public static bool IsPropertyBackingField(FieldInfo field)
    {
        // A field whose name matches the pattern but whose property cannot be found also triggers
        // the warning in FieldProperty.
        return FieldProperty(field) != null;
    }

    /// <summary>
    /// Returns the signature of field, e.g public static int Foo
    /// </summary>
    public static string Field(FieldInfo field, bool fullname = true)
    {
        // Anything not matched above, including family-and-assembly fields, is printed as
        // "protected".
        string protection = (field.IsPublic) ? "public" :
                            (field.IsPrivate) ? "private" : 
                            (field.IsAssembly) ? "internal" :
                            (field.IsFamilyOrAssembly) ? "protected internal" :
                            "protected";
        // Const fields are also static, so IsLiteral must be tested first or a const would print
        // as "static".
        string stateSpecifier = (field.IsLiteral) ? " const" : 
                               ((field.IsStatic) ? " static" : 
                                string.Empty);

        string name = (!fullname) ? field.Name : 
                      string.Format("{0}.{1}", 
                      field.DeclaringType.Name(true), 
                      field.Name);

        return string.Format("{0}{1} {2} {3}", protection, stateSpecifier, field.FieldType.Name(fullname), name);
    }

    /// <summary>
    /// Returns the event a method accesses - null otherwise
    /// </summary>
    /// <seealso mref="MemberDescription.IsEventAccessor"/>
    public static EventInfo MethodEvent(MethodInfo method, bool warnOnFail = true)
    {
        // Get the name of the event the method accesses
        string name = method.Name;
        int stringStart = 0;
        // "add_" and "remove_" differ in length, so the cut point depends on which one matched.
        if (name.StartsWith(AddAccessorPrefix))
        {
            stringStart = AddAccessorPrefix.Length;
        }
        else if (name.StartsWith(RemoveAccessorPrefix))
        {
            stringStart = RemoveAccessorPrefix.Length;
        }
        else
        {
            return null;
        }
        string description = method.Name.Substring(stringStart);

        // Search the reflected type to find the event that method's accessing
        BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        EventInfo evt = method.DeclaringType.GetEvent(description, flags);
        if (evt == null) {
            if (warnOnFail) {
                Debug.LogWarning("Failed to get event \"{0}\" in declaring type \"{1}\"", description, method.DeclaringType);
            }
        }

        // Return the event info
        return evt;
    }

    /// <summary>
    /// Returns true if method is an event accessor - false otherwise
    /// </summary>
    /// <seealso mref="MemberDescription.MethodEvent"/>
    public static bool IsEventAccessor(MethodInfo method)
    {
        // The warning is turned off here because this is a probe that expects misses.
        return MethodEvent(method, false) != null;
    }

    /// <summary>
    /// Returns the property a method accesses - null otherwise
    /// </summary>
    /// <seealso mref="MemberDescription.IsPropertyAccessor"/>
    public static PropertyInfo MethodProperty(MethodInfo method, bool warnOnFail = true)
    {
        // Get the name of the property the method accesses
        string name = method.Name;
        if (!name.StartsWith(GetAccessorPrefix) && 
            !name.StartsWith(SetAccessorPrefix))
        {
            return null;
        }
        // "get_" and "set_" are both 4 characters, so one length serves both prefixes.
        string description = method.Name.Substring(GetAccessorPrefix.Length);

        // Search the reflected type to find the property that method's accessing
        BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        // With several indexers sharing the name "Item", this lookup throws
        // AmbiguousMatchException.
        PropertyInfo prop = method.DeclaringType.GetProperty(description, flags);
        if (prop == null) {
            if (warnOnFail) {
                Debug.LogWarning("Failed to get property \"{0}\" in declaring type \"{1}\"", description, method.DeclaringType);
            }
        }

        // Return the property info
        return prop;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/system.typeinitializationexception(v=vs.110).aspx
    /// System.TypeInitializationException: System.Reflection.AmbiguousMatchException
    ///                                     System.Reflection.AmbiguousMatchException: Ambiguous match found.
    /// </summary>
    public static bool IsPropertyAccessor(MethodInfo method)
    {
        try
        {
            return MethodProperty(method, false) != null;
        }
        catch (AmbiguousMatchException)
        {
            // An ambiguous match means at least one property of that name exists, so the method
            // counts as an accessor.
            return true;
        }
    }

    /// <summary>
    /// Returns the signature of method, e.g public static void Print(params)
    /// </summary>
    public static string Method(MethodInfo method, bool fullname = true)
    {
        string name = (!fullname) ? method.Name :
                      string.Format("{0}.{1}", 
                      method.DeclaringType.Name(true), 
                      method.Name);

        return MethodBase(method, method.ReturnType, name, fullname);
    }

    private static string MethodBase(MethodBase method, Type returnType, string name, bool fullname = true)
    {
        List<string> builder = new List<string>()
        {
            MethodProtection(method)
        };
        if (method.IsAbstract)
        {
            builder.Add("abstract");
        }
        if (method.IsStatic)
        {
            builder.Add("static");
        }
        // Methods that are virtual but final, such as sealed interface implementations, are not
        // printed as virtual.
        if (method.IsVirtual && !method.IsFinal)
        {
            builder.Add("virtual");
        }

        string type = (returnType != null) ? " " + returnType.Name(fullname) : string.Empty;
        string generics = string.Empty;
        if (method.IsGenericMethod)
        {
            List<string> genericParameters = new List<string>();
            Type[] types = method.GetGenericArguments();
            foreach(Type t in types)
            {
                // Open generic parameters print by their bare name (T), while closed type
                // arguments go through Name(fullname).
                genericParameters.Add((t.IsGenericParameter) ?
                                      (t as MemberInfo).Name :
                                      t.Name(fullname));
            }
            generics = string.Format("<{0}>", genericParameters.Join(", "));
        }

        List<string> parameters = new List<string>();
        ParameterInfo[] info = method.GetParameters();
        foreach(ParameterInfo i in info)
        {
            parameters.Add(ParameterString(i, fullname));
        }
        string parameterString = parameters.Join(", ");

        string methodProtection = builder.Join(' ');
        // This gives e.g. "public static void Print<T>(T thing)". The type part already carries
        // its leading space.
        return string.Format("{0}{1} {2}{3}({4})", methodProtection, type, name, generics, parameterString);
    }

    /// <summary>
    /// Returns the signature of nestedType - throws otherwise
    /// </summary>
    public static string NestedType(MemberInfo member, bool fullname = true)
    {
        // Nested type lookup looks only at Public/NonPublic, so no Static or Instance flag is
        // needed.
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public;
        Type nestedType = member.DeclaringType.GetNestedType(member.Name, flags);
        if (nestedType == null)
        {
            string typeName = member.DeclaringType.Name(true);
            throw new Exception("Failed to get nested type {0} in reflected type {1}".Args(member.Name.Quote(), typeName.Quote()));
        }

        return nestedType.Signature(fullname);
    }

    private static string ParameterString(ParameterInfo parameter, bool fullname)
    {
        // In with Out gives "ref ", In alone gives "in ", and Out alone gives "out ". A parameter
        // with neither flag gets no specifier.
        string specifier = (parameter.IsIn) ?
                          ((parameter.IsOut) ? "ref " : "in ") :
                          ((parameter.IsOut) ? "out " :
                            string.Empty);

        Type paramType = parameter.ParameterType;
        string name = (paramType.IsGenericParameter) ? 
                      (paramType as MemberInfo).Name : 
                      paramType.Name(fullname);

        // RawDefaultValue gives the stored constant, so an enum default comes through as its
        // underlying number.
        string optional = (parameter.IsOptional) ? 
                          string.Format(" = {0}", ValueUtils.ToString(parameter.RawDefaultValue)) : 
                          string.Empty;

        return string.Format("{0}{1} {2}{3}", specifier, name, parameter.Name, optional);
    }

    /// <summary>
    /// Returns the signature of property, e.g public int Age { get; set; }
    /// </summary>
    public static string Property(PropertyInfo property, bool fullname = true)
    {
        bool isPublic = false;
        bool isProtected = false;
        bool isStatic = false;

        // https://msdn.microsoft.com/en-us/library/z2z63yx7.aspx
        string[] getAccessor = CheckAccessor(property.GetGetMethod(true), "get", ref isPublic, ref isProtected, ref isStatic);
        string[] setAccessor = CheckAccessor(property.GetSetMethod(true), "set", ref isPublic, ref isProtected, ref isStatic);

        // Public wins if either accessor is public. Otherwise it is protected if either is
        // non-private, and private if not.
        string generalProtection = (isPublic) ? "public" : ((isProtected) ? "protected" : "private");
        foreach (string[] accessor in new string[][] { getAccessor, setAccessor })
        {
            // An accessor with the same level as the property has its level dropped, so only a
            // differing one prints, e.g. "public int Age { get; private set; }".
            if (accessor[0].StartsWith(generalProtection)) // To prevent, for eg:  "public get public set"
            {
                accessor[0] = string.Empty;
            }
        }

        List<string> builder = new List<string>()
        {
            generalProtection
        };
        if (isStatic)
        {
            builder.Add("static");
        }
        string staticSpecifier = builder.Join(' ');

        // Forming the property's sigature string
        Type type = property.PropertyType;
        string name = (!fullname) ? property.Name : string.Format("{0}.{1}", property.DeclaringType.Name(true), property.Name);
        string getLine = getAccessor.Join();
        string setLine = setAccessor.Join();
        // Doubled braces are literal, giving " { get; set; }". Each accessor text already ends in
        // a space.
        string accessorsLine = string.Format(" {{ {0}{1}}}", getLine, setLine);
        return string.Format("{0} {1} {2}{3}", staticSpecifier, type.Name(fullname), name, accessorsLine);
    }

    private static string[] CheckAccessor(MethodInfo accessor, string name, ref bool isPublic, ref bool isProtected, ref bool isStatic)
    {
        // A missing accessor stays as two empty strings and prints nothing.
        string[] arr = new string[2] { string.Empty, string.Empty };
        if (accessor != null)
        {
            isPublic = isPublic || accessor.IsPublic;
            // Once isPublic is true this stays false. Any non-private accessor, internal included,
            // sets it otherwise.
            isProtected = (!isPublic) && (isProtected || !accessor.IsPrivate);
            // The last non-null accessor decides; a property's accessors share the same static
            // state.
            isStatic = accessor.IsStatic;

            // Compile the information for the property's accessors.
            // All accesssors may have the same information (public,private,protected) -
            // except as an exception such as "public int Age { get; private set }"
            arr[0] = MethodProtection(accessor) + " ";
            arr[1] = string.Format("{0}; ", name);
        }
        return arr;
    }

    /// <summary>
    /// Returns the signature of the protection of method, e.g public
    /// </summary>
    private static string MethodProtection(MethodBase method)
    {
        // https://msdn.microsoft.com/en-us/library/c0tkccke.aspx
        // https://stackoverflow.com/questions/5341172/what-does-it-mean-for-a-member-to-be-assembly-or-family-vs-family-and-assemb
        if (method.IsPublic)
        {
            return "public";
        }
        if (method.IsFamily)
        {
            return "protected";
        }
        if (method.IsAssembly)
        {
            return "internal";
        }
        if (method.IsFamilyOrAssembly)
        {
            return "protected internal";
        }
        if (method.IsFamilyAndAssembly)
        {
            return "private protected";
        }
        if (method.IsPrivate)
        {
            return "private";
        }

        string memberName = "{0}.{1}".Args(method.DeclaringType.Name(true), method.Name);

        // "Throw never returns"
        // https://stackoverflow.com/questions/15196623/c-sharp-compiler-error-not-all-code-paths-return-a-value#answer-31774160
        throw new Exception("Can't work out protection for {0}".Args(memberName.Quote()));
    }
}
