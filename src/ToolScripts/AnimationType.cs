/*
 * Declares one animation kind, Scale, inside the ToolScripts namespace.
 */
namespace ToolScripts
{
    public enum AnimationType
    {
        Scale
    }
}
