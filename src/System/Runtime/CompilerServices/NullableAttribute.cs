/*
 * This attribute carries one nullability byte per type position. The single-byte constructor wraps
 * its value in a one-element array, so NullableFlags holds an array either way.
 */
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter |
        AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public NullableAttribute(byte a)
        {
            NullableFlags = new[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            NullableFlags = a;
        }
    }
}
#nullable restore
