/*
 * Event data that adds no members to EventArgs.
 */
using System;

namespace FenveLin.Controls.TabControl
{
    public class TabStripItemClosingEventArgs : EventArgs
    {
    }
}
