/*
 * Acts as a split button built on ISButtonEx. OnPaint draws a separator and a Webdings arrow in
 * the rightmost 20 pixels and stores the arrow's x in DropLeft. OnMouseUp then compares the
 * release x with DropLeft: on the drop part it shows the context menu below the button if the menu
 * has items, otherwise raises DropClick; left of it, it raises OnClick. MenuLists builds the menu
 * from key/text pairs, with each key kept in the item's Tag, and clicks on items are passed on
 * through MenuItemClick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenveLin.Controls.MyControls.Button
{
    public class ISDropButton : ISButtonEx
    {
        public ISDropButton()
        {
        }
        private ContextMenuStrip cmsMain = new ContextMenuStrip();

        #region Public Event

        public delegate void delgcmsMainItemClick(object sender, System.EventArgs e);
        public delegate void delgDropClick(MouseEventArgs e);
        public delegate void delgOnClick(EventArgs e);
        public event delgcmsMainItemClick MenuItemClick;
        public event delgDropClick DropClick;
        public event delgOnClick OnClick;


        #endregion

        #region Public Methods
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Graphics g = pevent.Graphics;
            SizeF textSize;
            //绘制边框 
            Pen drawpen = new Pen(System.Drawing.ColorTranslator.FromHtml("#cccccc"));
            //设置边框的位置
            int borderleft = 0;
            // The separator sits 20 pixels from the right edge, e.g. width 100 draws it at x=80
            // from y=2 to Height-2.
            borderleft = this.Width - 20;
            g.DrawLine(drawpen, new Point(borderleft, 2), new Point(borderleft, this.Height - 2));

            //绘制下拉箭头 
            FontFamily symbolfamily = new FontFamily("Webdings");
            Font symbolfont = new Font(symbolfamily, 9);
            textSize = pevent.Graphics.MeasureString("6", symbolfont);


            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml("#333333");

            //设置下拉箭头的位置
            float dropleft = 0;
            float droptop = 0;
            // Centres the glyph in the 20-pixel strip: with borderleft 80 and a glyph 12 wide,
            // dropleft is 80 + 4 = 84; droptop is vertically centred, then raised 2 pixels.
            dropleft = borderleft + (20 - textSize.Width) / 2;
            droptop = (this.Height - textSize.Height) / 2 - 2;

            SolidBrush dropbrush = new SolidBrush(color);
            g.DrawString("6", symbolfont, dropbrush, dropleft, droptop);
            dropbrush.Dispose();
            symbolfont.Dispose();
            symbolfamily.Dispose();
            drawpen.Dispose();
            // Until the first paint DropLeft stays 0, so any release at x of 0 or more counts as a
            // drop-part click.
            DropLeft = dropleft;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cmsMain.Dispose();
            }
            base.Dispose(disposing);
        }




        #endregion

        #region New Properties
        [Bindable(true), Category("Custom_Property"), DefaultValue(""), Description("设置取得菜单的Items")]
        public Dictionary<string, string> MenuLists
        {
            get
            {
                // Rebuilt on every get; an item without a Tag gets key "", and Dictionary.Add
                // throws if two items share a key.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int i = 0; i < cmsMain.Items.Count; i++)
                {
                    string key = "";
                    if (cmsMain.Items[i].Tag != null)
                    {
                        key = cmsMain.Items[i].Tag.ToString();
                    }
                    dic.Add(key, cmsMain.Items[i].Text);
                }
                return dic;
            }
            set
            {
                // Replaces every item; a null value in the input throws on ToString.
                cmsMain.Items.Clear();
                foreach (KeyValuePair<string, string> item in value)
                {
                    ToolStripMenuItem mainItem = new ToolStripMenuItem();
                    mainItem.Tag = item.Key;
                    mainItem.Text = item.Value.ToString();
                    // DefaultKey is only read here, so it must be set before MenuLists for the
                    // matching item to be checked.
                    if (item.Key == _DefaultKey)
                    {
                        mainItem.Checked = true;
                    }
                    mainItem.Click += new EventHandler(this.cmsMainItem_Click);
                    cmsMain.Items.Add(mainItem);
                }
            }
        }
        [Bindable(true), Category("Custom_Property"), DefaultValue(""), Description("定义默认的Key")]
        public string DefaultKey
        {
            get
            {
                return _DefaultKey;
            }
            set
            {
                _DefaultKey = value;
            }
        }
        private float _DropLeft = 0;
        [Bindable(true), Category("Custom_Property"), DefaultValue(""), Description("下拉菜单出现的位置")]
        public float DropLeft
        {
            get
            {
                return _DropLeft;
            }
            set
            {
                _DropLeft = value;
            }
        }
        #endregion

        #region Private Method
        protected void cmsMainItem_Click(object sender, System.EventArgs e)
        {
            // The sender is the clicked ToolStripMenuItem, so a handler can read its Tag to get
            // the key.
            if (MenuItemClick != null)
            {
                MenuItemClick(sender, e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            // The boundary is the arrow's left edge, not the separator: with the separator at 80
            // and the arrow at 84, a release at x=82 raises OnClick.
            if ((mevent.X >= DropLeft))
            {
                if (cmsMain != null && cmsMain.Items.Count > 0)
                {
                    // Opens the menu at the button's bottom-left corner.
                    cmsMain.Show(this, new Point(0, this.Height));
                }
                else
                {
                    if (DropClick != null)
                    {
                        DropClick(mevent);
                    }
                }

            }
            else
            {
                if (OnClick != null)
                {
                    OnClick(mevent);
                }
            }
        }

        string _DefaultKey = "";

        #endregion
    }

}
