using System;
using UnityEngine;

/// <summary>
/// Shows a field in the inspector only when another field (named by conditionalSourceField) is
/// true or, for an enum or int source, holds one of the given values. hideInInspector hides it
/// instead of greying it out.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string conditionalSourceField;
    public int[] enumValues;
    public bool hideInInspector;

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector = false)
    {
        this.conditionalSourceField = conditionalSourceField;
        this.enumValues = new int[0];
        this.hideInInspector = hideInInspector;
    }

    public ConditionalHideAttribute(string conditionalSourceField, int enumValue, bool hideInInspector)
    {
        this.conditionalSourceField = conditionalSourceField;
        this.enumValues = new int[] { enumValue };
        this.hideInInspector = hideInInspector;
    }

    public ConditionalHideAttribute(string conditionalSourceField, int enumValue1, int enumValue2, bool hideInInspector)
    {
        this.conditionalSourceField = conditionalSourceField;
        this.enumValues = new int[] { enumValue1, enumValue2 };
        this.hideInInspector = hideInInspector;
    }
}
