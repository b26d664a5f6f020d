// Stand-in for Microsoft.VisualBasic on Mono: the two attributes that PackageIO's My Project classes carry.
using System;

namespace Microsoft.VisualBasic
{
    /// <summary>
    /// Marks a module whose name is left out when its members are named.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class HideModuleNameAttribute : Attribute
    {
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    /// <summary>
    /// Marks a class compiled from a Visual Basic module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StandardModuleAttribute : Attribute
    {
    }
}
