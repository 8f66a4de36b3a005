namespace FenveLin.Controls.TabControl
{
    /// <summary>
    /// Specifies return value for HitTest method of FATabStrip.
    /// </summary>
    public enum HitTestResult
    {
        /// <summary>
        /// Values are listed from the most specific hit area to no hit at all.
        /// </summary>
        CloseButton, //test point is on close button
        MenuGlyph, //test point is on menu popup horizontal button
        TabItem, //test point is on tab item, but not on close button nor on menu button
        None //test point is not on the tab strip
    }
}
