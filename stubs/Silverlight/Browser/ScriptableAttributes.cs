// Stand-ins for Silverlight's System.Windows.Browser.ScriptableTypeAttribute and
// ScriptableMemberAttribute, which mark the types and members that page script may call.
namespace System.Windows.Browser
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ScriptableTypeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = false, Inherited = true)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }
}
