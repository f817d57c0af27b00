namespace ToolScripts
{
    public enum LoopType
    {
        /// <summary>
        /// Plays once and stays at each transform's destValue.
        /// </summary>
        Once
    }
}
