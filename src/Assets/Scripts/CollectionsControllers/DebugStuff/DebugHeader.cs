/*
 * Attribute holding a single header string, applicable to methods, fields and properties.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
public class DebugHeader : Attribute
{
    public readonly string Text;

    public DebugHeader(string text)
    {
        Text = text;
    }
}
