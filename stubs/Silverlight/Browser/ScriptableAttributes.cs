// Stand-ins for Silverlight's System.Windows.Browser.ScriptableTypeAttribute and
// ScriptableMemberAttribute: they mark the types and members that page script may use.
namespace System.Windows.Browser
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ScriptableTypeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = false, Inherited = true)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }
}
