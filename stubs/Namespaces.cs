// Stand-in for outside code, not the real thing: these namespaces belong to outside libraries (and
// the engine) that the project's files only name in a `using` and never use, so an empty
// declaration is all a `using` needs.

namespace DG.Tweening
{
}

namespace PolyAndCode.UI
{
}

namespace DefaultNamespace.Bonus
{
}

namespace aggregator
{
}

namespace UnityEngine.Serialization
{
}
