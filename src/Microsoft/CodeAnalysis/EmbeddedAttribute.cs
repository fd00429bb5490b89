using System;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the type or file declaring this attribute is embedded from another assembly, rather than
    /// from the current assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
