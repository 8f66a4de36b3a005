namespace FenveLin.Controls.TabControl
{
    /// <summary>
    /// Specifies the kind of change made to a tab strip item.
    /// </summary>
    public enum FATabStripItemChangeTypes
    {
        /// <summary>
        /// Kind of change reported for a tab strip item.
        /// </summary>
        Added,
        Removed,
        Changed,
        SelectionChanged
    }
}
