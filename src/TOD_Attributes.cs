/*
 * Declares three field attributes based on Unity's PropertyAttribute that only store a lower
 * bound, an upper bound, or both. Each may be applied once per field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class TOD_MinAttribute : PropertyAttribute
{
    public float min;

    public TOD_MinAttribute(float min)
    {
        this.min = min;
    }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class TOD_MaxAttribute : PropertyAttribute
{
    public float max;

    public TOD_MaxAttribute(float max)
    {
        this.max = max;
    }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class TOD_RangeAttribute : PropertyAttribute
{
    public float min;
    public float max;

    public TOD_RangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
