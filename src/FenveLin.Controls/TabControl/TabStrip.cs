using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using FenveLin.Controls.TabControl.Design;
using FenveLin.Controls.TabControl.Helpers;

namespace FenveLin.Controls.TabControl
{
    /// <summary>
    /// An event to handle TabStripMenuItem adjust
    /// </summary>
    public delegate void TabStripMenuItemAdjustClick(object sender, System.EventArgs e);
}
