namespace FenveLin.Controls.TabControl
{
    /// <summary>
    /// Specifies theme used for painting associated FATabStrip.
    /// </summary>
    public enum ThemeTypes
    {
        /// <summary>
        /// Each value selects a painting style for the tab strip.
        /// </summary>
        WindowsXP,
        Office2000,
        Office2003
    }
}
