namespace ValriTia.Tests
{
    /// <summary>
    /// Under Mono, in the test host (a plain program is not affected), the first
    /// HttpUtility.HtmlDecode or HtmlEncode (Post calls HtmlDecode) starts System.Web's HttpRuntime
    /// to look up the encoder, and HttpRuntime swaps the configuration system for the web one:
    /// from then on AppSettings is empty in the whole test process, and
    /// TopicsBaitaiAction, SftpAccess and the other setting readers fall back to their real
    /// addresses. Giving HttpEncoder its default before any test runs keeps HttpRuntime from
    /// starting.
    /// </summary>
    internal static class MonoAppSettingsGuard
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// net48 lacks this attribute; the compiler looks it up by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
