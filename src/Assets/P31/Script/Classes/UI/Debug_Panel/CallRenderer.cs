using System;
using System.Reflection;

/// <summary>
/// Edits one member in the debug panel: through a renderer delegate, or through an instance of a
/// DebugMember type made for the member (DebugEdit's renderer type).
/// </summary>
public class CallRenderer
{
    public delegate bool Renderer(object instance, MemberInfo member, ref object value);

    private readonly Renderer Render;

    public CallRenderer(Renderer renderer)
    {
        Render = renderer;
    }

    public CallRenderer(Type rendererType, MemberInfo member)
    {
        object debugMember = Activator.CreateInstance(rendererType, member);
        MethodInfo edit = rendererType.GetMethod("Edit", BindingFlags.Instance | BindingFlags.Public);

        Render = (object instance, MemberInfo info, ref object value) =>
        {
            object[] args = { instance, value };
            bool changed = (bool)edit.Invoke(debugMember, args);
            value = args[1];
            return changed;
        };
    }

    public bool Edit(object instance, MemberInfo member, ref object value)
    {
        return Render(instance, member, ref value);
    }
}
