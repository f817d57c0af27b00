// Stand-in for outside code, not the real thing: these namespaces belong to outside libraries that
// the project's files only name in a `using` and never use. A `using` needs the namespace to
// exist, and a namespace exists only with a member, so each holds one empty internal marker class.

namespace DG.Tweening
{
    internal class NamespaceMarker
    {
    }
}

namespace PolyAndCode.UI
{
    internal class NamespaceMarker
    {
    }
}

namespace DefaultNamespace.Bonus
{
    internal class NamespaceMarker
    {
    }
}

namespace aggregator
{
    internal class NamespaceMarker
    {
    }
}
