/*
 * Swaps the button's background image between two resources as the mouse enters and leaves, and
 * can show an info-icon tooltip titled "Tips" carrying the ToolTipValue text. The button owns its
 * ToolTip and disposes it when it is disposed itself.
 */
using System;
using System.ComponentModel;

namespace FenveLin.Controls.MyControls.Button
{
    public class ISButtonEx : System.Windows.Forms.Button
    {
        //鼠标经过时显示的Tooltip 
        System.Windows.Forms.ToolTip objToolTip = new System.Windows.Forms.ToolTip();
        private string _ToolTipValue = "";

        public ISButtonEx() : base()
        {
            // Starts with the same image that OnMouseLeave restores, so the idle look is
            // consistent before and after hovering.
            this.BackgroundImage = Properties.Resources.buttonbackimg;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.BackgroundImage = Properties.Resources.buttonbackimgOn;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.BackgroundImage = Properties.Resources.buttonbackimg;
        }
        [Bindable(true), Category("Custom_Property"), DefaultValue(""), Description("ToolTip显示字符")]
        public string ToolTipValue
        {
            get
            {
                return _ToolTipValue;
            }

            set
            {
                _ToolTipValue = value;
                // SetToolTip is only called for non-empty text, so assigning an empty string
                // leaves any earlier tooltip text in place.
                if (_ToolTipValue != "")
                {
                    objToolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info; //图标
                    objToolTip.ToolTipTitle = "Tips"; //Title
                    objToolTip.SetToolTip(this, ToolTipValue);
                }

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                objToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
