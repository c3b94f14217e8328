/*
 * Declares attributes for fields and properties that only hold inspector settings: slider ranges,
 * show conditions keyed by another member's name, a tooltip, and a draw method name with
 * arguments. None of these classes acts on its values; whatever reads them by reflection decides
 * what they do.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class FloatSliderInInspector : System.Attribute
{
    /// <summary>
    /// Min and max are kept exactly as passed; nothing checks that MinValue is not above MaxValue.
    /// </summary>
    public float MinValue;
    public float MaxValue;

    public FloatSliderInInspector(float minValue, float maxValue)
    {
        this.MinValue = minValue;
        this.MaxValue = maxValue;
    }
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class IntSliderInInspector : System.Attribute
{
    public int MinValue;
    public int MaxValue;

    public IntSliderInInspector(int minValue, int maxValue)
    {
        this.MinValue = minValue;
        this.MaxValue = maxValue;
    }
}
//____________________________________________________________________________________________________________
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorIfBool : System.Attribute
{
    /// <summary>
    /// Holds the other member's name as plain text, so renaming that member does not update this
    /// string.
    /// </summary>
    public string BooleanField;
    public bool EqualsValue;

    public ShowInInspectorIfBool(string booleanField, bool equalsValue)
    {
        this.BooleanField = booleanField;
        this.EqualsValue = equalsValue;
    }
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorIfEnum : System.Attribute
{
    public string EnumField;
    /// <summary>
    /// Typed as object so any enum value can be passed; no check ties it to the type of EnumField.
    /// </summary>
    public object EnumValue;

    public ShowInInspectorIfEnum(string enumField, object enumValue)
    {
        this.EnumField = enumField;
        this.EnumValue = enumValue;
    }
}
//____________________________________________________________________________________________________________
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class InspectorTooltip : System.Attribute
{
    public string Tooltip { get; set; }
    public InspectorTooltip(string tooltip)
    {
        this.Tooltip = tooltip;
    }
}

//____________________________________________________________________________________________________________
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class CustomDrawMethod : System.Attribute
{
    public string DrawMethod;
    public object[] Parameters;

    public CustomDrawMethod(string drawMethod)
    {
        this.DrawMethod = drawMethod;
        // An empty array rather than null lets ParametersToString and other readers loop over
        // Parameters without a null check.
        this.Parameters = new object[0];
    }

    public CustomDrawMethod(string drawMethod, params object[] parameters)
    {
        this.DrawMethod = drawMethod;
        this.Parameters = parameters;
    }

    /// <summary>
    /// Puts ", " before every parameter, so (3, "a") gives ", 3, a" and no parameters give an empty
    /// string; each element must be non-null because ToString is called on it.
    /// </summary>
    public string ParametersToString()
    {
        string output = string.Empty;
        for (int i = 0; i < Parameters.Length; i++)
            output += ", " + Parameters[i].ToString();
        return output;
    }
}
