// Stand-in (working replacement) for uFrame: the namespaces uFrame, uFrame.MVVM and
// uFrame.Serialization, which the app imports but whose members it does not call.
namespace uFrame
{
    internal static class NamespaceHolder
    {
    }
}

namespace uFrame.MVVM
{
    internal static class NamespaceHolder
    {
    }
}

namespace uFrame.Serialization
{
    internal static class NamespaceHolder
    {
    }
}
