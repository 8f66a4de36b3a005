/*
 * Drives the WinForms button controls and the ucMultipleQuestion exam control without user input.
 * Call and Field reach protected event handlers and private fields by reflection.
 * CloseMessageBoxes closes and records any MessageBox a control shows, and Show hosts a control in
 * a visible form so it has a handle and a size. The question tests write an encrypted question
 * file with WriteExam and load it through Initialize. They then use Text, Options, Choose and
 * Chosen to find child controls by name and to read or set what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using FenveLin.Business.Class;
using FenveLin.Controls.MyControls.Button;
using FenveLin.QuestionLibrary.Common;
using Xunit;

namespace FenveLin.Tests
{
    [Collection("WinForms")]
    public class WinFormsTests
    {
        /// <summary>
        /// Covers private and protected members, static or instance, since the reflection helpers
        /// need both kinds.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static void Call(Control control, string method, EventArgs e)
        {
            // The method is looked up on Control itself, so an override in a subclass such as
            // ISButtonEx still runs through virtual dispatch.
            typeof(Control).GetMethod(method, Hidden).Invoke(control, new object[] { e });
        }

        static T Field<T>(object owner, string name)
        {
            // Uses the runtime type of owner, so the private field must be declared on that exact
            // class and not on a base class.
            return (T)owner.GetType().GetField(name, Hidden).GetValue(owner);
        }

        /// <summary>Runs action, closing every MessageBox it shows; returns their texts.</summary>
        static List<string> CloseMessageBoxes(Action action)
        {
            List<string> texts = new List<string>();
            // A WinForms Timer ticks on the UI thread's message loop, and a MessageBox's modal
            // loop keeps pumping it. The handler therefore runs while a box is open and closes it
            // within about 100 ms.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The open forms are copied first because closing one removes it from
                // Application.OpenForms. Only forms with a msgbox_text field are treated as
                // message boxes.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", Hidden);
                    if (text != null)
                    {
                        texts.Add((string)text.GetValue(f));
                        f.Close();
                    }
                }
            };
            timer.Start();
            action();
            // Stopping the timer here keeps it from closing forms opened by later steps.
            timer.Stop();
            return texts;
        }

        static Form Show(Control control)
        {
            Form form = new Form { Width = 700, Height = 500 };
            form.Controls.Add(control);
            form.Show();
            // DoEvents processes the pending creation and layout messages, so sizes and child
            // positions are set before the test reads them.
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void ButtonSwapsImageOnHoverAndShowsTips()
        {
            ISButtonEx button = new ISButtonEx();
            // Pixel (1,1) is the sample: entering must change its colour, and leaving must bring
            // back the same colour.
            Color normal = ((Bitmap)button.BackgroundImage).GetPixel(1, 1);
            Call(button, "OnMouseEnter", EventArgs.Empty);
            Color hover = ((Bitmap)button.BackgroundImage).GetPixel(1, 1);
            Assert.NotEqual(normal, hover);
            Call(button, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(normal, ((Bitmap)button.BackgroundImage).GetPixel(1, 1));

            button.ToolTipValue = "上一题";
            ToolTip tip = Field<ToolTip>(button, "objToolTip");
            Assert.Equal("上一题", tip.GetToolTip(button));
            Assert.Equal("Tips", tip.ToolTipTitle);
            Assert.Equal(ToolTipIcon.Info, tip.ToolTipIcon);
        }

        [Fact]
        public void DropButtonClickPaths()
        {
            ISDropButton button = new ISDropButton { Width = 100, Height = 30 };
            using (Form form = Show(button))
            {
                button.Refresh();
                // With a width of 100, the drop part starts between x=70 and x=99, so x=10 below
                // lands on the main part and x=95 on the drop part.
                Assert.InRange(button.DropLeft, 70, 99);
                List<string> clicks = new List<string>();
                button.OnClick += e => clicks.Add("click");
                button.DropClick += e => clicks.Add("drop");
                button.MenuItemClick += (s, e) => clicks.Add("item " + ((ToolStripItem)s).Tag);

                Call(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
                Call(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 95, 5, 0));
                // While the menu has no items, a release on the drop part raises DropClick.
                Assert.Equal(new[] { "click", "drop" }, clicks);

                button.DefaultKey = "b";
                // Items are built in key order, a then b, and the one whose key equals DefaultKey
                // "b" is the checked one.
                button.MenuLists = new Dictionary<string, string> { { "a", "分析" }, { "b", "交卷" } };
                Assert.Equal(new Dictionary<string, string> { { "a", "分析" }, { "b", "交卷" } }, button.MenuLists);
                ContextMenuStrip menu = Field<ContextMenuStrip>(button, "cmsMain");
                Assert.True(((ToolStripMenuItem)menu.Items[1]).Checked);
                Assert.False(((ToolStripMenuItem)menu.Items[0]).Checked);

                // Once items exist, the same release opens the menu instead of raising DropClick.
                // So clicks gains only "item a", whose letter comes from the clicked item's Tag.
                Call(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 95, 5, 0));
                Assert.True(menu.Visible);
                menu.Items[0].PerformClick();
                Assert.Equal(new[] { "click", "drop", "item a" }, clicks);
            }
        }

        /// <summary>
        /// Three questions worth 2, 3 and 5 points, with answers B, AC and A. An empty option text
        /// such as D of question 1 gets no control, and question 3 defines only A and B.
        /// </summary>
        const string Exam = "[" +
            "{\"index\":\"1\",\"topic\":\"1+1=?\",\"type\":\"单选题\",\"answer\":\"B\",\"analyticDesc\":\"1+1=2\",\"A\":\"1\",\"B\":\"2\",\"C\":\"3\",\"D\":\"\",\"E\":\"\",\"F\":\"\",\"score\":\"2\"}," +
            "{\"index\":\"2\",\"topic\":\"偶数\",\"type\":\"多选题\",\"answer\":\"AC\",\"analyticDesc\":\"2 和 4\",\"A\":\"2\",\"B\":\"3\",\"C\":\"4\",\"D\":\"5\",\"E\":\"\",\"F\":\"\",\"score\":\"3\"}," +
            "{\"index\":\"3\",\"topic\":\"天是蓝的\",\"type\":\"判断题\",\"answer\":\"A\",\"analyticDesc\":\"晴天\",\"A\":\"对\",\"B\":\"错\",\"score\":\"5\"}]";

        /// <summary>Writes Temp/name.txt as the question file: Base64 of AESHelper's AES ciphertext.</summary>
        static void WriteExam(string name, string json)
        {
            using (Aes aes = Aes.Create())
            {
                // Key and IV are the UTF-8 bytes of AESHelper's private static strKey and strIV
                // strings. Aes.Create's defaults give CBC mode with PKCS7 padding.
                aes.Key = Encoding.UTF8.GetBytes((string)typeof(AESHelper).GetField("strKey", Hidden).GetValue(null));
                aes.IV = Encoding.UTF8.GetBytes((string)typeof(AESHelper).GetField("strIV", Hidden).GetValue(null));
                byte[] plain = Encoding.UTF8.GetBytes(json);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // The file goes under the application base directory, where Initialize loads it by
                // the same name, so each test uses its own name.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Temp");
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Temp/" + name + ".txt", Convert.ToBase64String(cipher));
            }
        }

        static string Text(Control owner, string name)
        {
            // Searches all descendants and takes the first match. A name that is not found throws
            // IndexOutOfRangeException.
            return owner.Controls.Find(name, true)[0].Text;
        }

        static Control[] Options(Control owner)
        {
            // The option controls are the children of flpOptions, each named by its letter and
            // with text such as A.1.
            return owner.Controls.Find("flpOptions", true)[0].Controls.Cast<Control>().ToArray();
        }

        static void Choose(Control owner, params string[] letters)
        {
            foreach (Control option in Options(owner))
            {
                if (letters.Contains(option.Name))
                {
                    // Multiple-choice options are CheckBoxes and the rest are RadioButtons, so
                    // checking one radio clears the others.
                    if (option is CheckBox) ((CheckBox)option).Checked = true; else ((RadioButton)option).Checked = true;
                }
            }
        }

        static string Chosen(Control owner)
        {
            // Joins the checked options' letters in control order, so A and C give AC.
            return string.Concat(Options(owner).Where(o => o is CheckBox ? ((CheckBox)o).Checked : ((RadioButton)o).Checked).Select(o => o.Name));
        }

        [Fact]
        public void QuestionsLoadMoveAndRecord()
        {
            WriteExam("move", Exam);
            ucMultipleQuestion uc = new ucMultipleQuestion { Dock = DockStyle.Fill };
            using (Show(uc))
            {
                // Enumeration.Initialize shows question 1. Descending moves to the next question,
                // Ascending to the previous one, and SelectQuestion jumps to the 1-based index in
                // the last argument.
                uc.Initialize("move", Enumeration.Initialize, 0);
                Assert.Equal("单选题", Text(uc, "lblType"));
                Assert.Equal("1+1=?", Text(uc, "txttopic"));
                Assert.Equal("1 / 3", Text(uc, "lblIndex") + " / " + Text(uc, "lblTotal"));
                Assert.Equal(new[] { "A.1", "B.2", "C.3" }, Options(uc).Select(o => o.Text));
                Assert.All(Options(uc), o => Assert.IsType<RadioButton>(o));

                // The choice is kept when the control moves away, as the B read back after
                // returning to question 1 shows.
                Choose(uc, "B");
                uc.Initialize("move", Enumeration.Descending, 0);
                Assert.Equal("多选题", Text(uc, "lblType"));
                Assert.Equal(4, Options(uc).Length);
                Assert.All(Options(uc), o => Assert.IsType<CheckBox>(o));
                Choose(uc, "A", "C");

                uc.Initialize("move", Enumeration.Ascending, 0);
                Assert.Equal("1", Text(uc, "lblIndex"));
                Assert.Equal("B", Chosen(uc));
                uc.Initialize("move", Enumeration.SelectQuestion, 2);
                Assert.Equal("AC", Chosen(uc));

                uc.Initialize("move", Enumeration.SelectQuestion, 3);
                Assert.Equal(new[] { "A.对", "B.错" }, Options(uc).Select(o => o.Text));
                // Moving past question 3 or before question 1 shows one message and leaves the
                // current question on screen.
                Assert.Equal(new[] { "已经为最后一道题目" }, CloseMessageBoxes(() => uc.Initialize("move", Enumeration.Descending, 0)));
                uc.Initialize("move", Enumeration.SelectQuestion, 1);
                Assert.Equal(new[] { "已经为第一道题目" }, CloseMessageBoxes(() => uc.Initialize("move", Enumeration.Ascending, 0)));
                Assert.Equal("1", Text(uc, "lblIndex"));
            }
        }

        [Fact]
        public void SubmitScoresTheQuestionOnScreenAndShowsAnalysis()
        {
            WriteExam("submit", Exam);
            ucMultipleQuestion uc = new ucMultipleQuestion { Dock = DockStyle.Fill };
            using (Show(uc))
            {
                uc.Initialize("submit", Enumeration.Initialize, 0);
                Choose(uc, "B");
                uc.Initialize("submit", Enumeration.Descending, 0);
                Choose(uc, "A", "B");
                uc.Initialize("submit", Enumeration.Descending, 0);
                Choose(uc, "A");
                // The analysis panel stays hidden until fnShowanalyticDesc is called.
                Assert.False(uc.Controls.Find("pnlBottom", true)[0].Visible);

                // 1 (2 points) and 3 (5 points, on screen) right, 2 wrong
                Assert.Equal(new[] { "本次考了7分" }, CloseMessageBoxes(uc.Submit));

                // Shows the answer and analysis of question 3, the one on screen, and lays out the
                // options above the panel.
                uc.fnShowanalyticDesc();
                Assert.True(uc.Controls.Find("pnlBottom", true)[0].Visible);
                Assert.True(uc.Controls.Find("flpOptions", true)[0].Bottom <= uc.Controls.Find("pnlBottom", true)[0].Top);
                Assert.Equal("A", Text(uc, "lblAnswer"));
                Assert.Equal("晴天", Text(uc, "txtanalyticDesc"));
                // On question 2 the answer label stays visible with that question's answer AC,
                // next to the recorded wrong choice AB.
                uc.Initialize("submit", Enumeration.SelectQuestion, 2);
                Assert.True(uc.Controls.Find("lblAnswer", true)[0].Visible);
                Assert.Equal("AC", Text(uc, "lblAnswer"));
                Assert.Equal("AB", Chosen(uc));
            }
        }

        [Fact]
        public void BadQuestionFileShowsTheErrorAndNoQuestion()
        {
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Temp");
            // The file holds Base64 of 32 zero bytes instead of encrypted questions. Initialize
            // must then show exactly one message starting with 异常: and build no options.
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Temp/bad.txt", Convert.ToBase64String(new byte[32]));
            ucMultipleQuestion uc = new ucMultipleQuestion();
            List<string> messages = CloseMessageBoxes(() => uc.Initialize("bad", Enumeration.Initialize, 0));
            Assert.StartsWith("异常:", Assert.Single(messages));
            Assert.Empty(Options(uc));
            // A name with no file behind it produces the same single 异常: message.
            Assert.StartsWith("异常:", Assert.Single(CloseMessageBoxes(() => uc.Initialize("missing", Enumeration.Initialize, 0))));
        }
    }
}
