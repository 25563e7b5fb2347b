using System;

namespace System.Security
{
    /// <summary>
    /// May be applied several times to one method and is not inherited by overrides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited=false, AllowMultiple=true)]
    sealed class DynamicSecurityMethodAttribute : Attribute
    {
        public DynamicSecurityMethodAttribute()
        {
        }
    }
}
