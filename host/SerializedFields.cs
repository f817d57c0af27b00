using System;
using System.Reflection;

/// <summary>
/// Fills fields by name, public or private, searching base classes, the way a scene file fills a
/// script's serialized fields. A missing field throws, so a misspelt name shows at once.
/// </summary>
public static class SerializedFields
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Set(object target, string field, object value)
    {
        var f = Field(target, field);
        f.SetValue(target, value);
    }

    public static void Set(object target, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
        {
            Set(target, field, value);
        }
    }

    public static object Get(object target, string field)
    {
        return Field(target, field).GetValue(target);
    }

    private static FieldInfo Field(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, Flags);
            if (f != null)
            {
                return f;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
