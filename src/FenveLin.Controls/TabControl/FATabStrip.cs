using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Microsoft.VisualBasic;
using FenveLin.Controls.TabControl.Helpers;

namespace FenveLin.Controls.TabControl
{
    /// <summary>
    /// An event handler called when ItemClosing event occurs. E contains ItemClosing event data.
    /// </summary>
    public delegate void TabStripItemClosingHandler(TabStripItemClosingEventArgs e);
    /// <summary>
    /// An event handler called when ItemChanged event occurs. E contains ItemChanged event data.
    /// </summary>
    public delegate void TabStripItemChangedHandler(TabStripItemChangedEventArgs e);
}
