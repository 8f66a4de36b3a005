/*
 * Exposes a read-only caption string for implementers.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace FenveLin.Controls.TabControl.Design
{
    public interface ICaptionSupport
    {
        string Caption { get; }
    }
}
