/*
 * Runs a Windows Forms window that shows questions in a ucMultipleQuestion filling the window,
 * above a bottom strip of three buttons. All work goes through the question control. The form's
 * Load event loads question bank "sample" with Enumeration.Initialize, and the two step buttons
 * call Initialize again on that bank with a direction value. The main button calls Submit, and its
 * single drop-down item calls fnShowanalyticDesc.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenveLin.Controls.MyControls.Button;
using FenveLin.QuestionLibrary.Common;

namespace ExamDemo
{
    /// <summary>
    /// 试卷示例: 上一题 / 下一题, 交卷 (下拉菜单: 查看解析); 题库为 Temp/sample.txt
    /// </summary>
    public class MainForm : Form
    {
        ucMultipleQuestion ucQuestion = new ucMultipleQuestion();
        ISButtonEx btnPrevious = new ISButtonEx();
        ISButtonEx btnNext = new ISButtonEx();
        ISDropButton btnSubmit = new ISDropButton();

        public MainForm()
        {
            Text = "ExamDemo";
            Width = 700;
            Height = 480;
            ucQuestion.Dock = DockStyle.Fill;

            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 44 };
            btnPrevious.Text = "上一题";
            btnPrevious.ToolTipValue = "上一道题目";
            btnPrevious.SetBounds(20, 8, 90, 28);
            btnPrevious.Click += (s, e) => ucQuestion.Initialize("sample", Enumeration.Ascending, 0);
            btnNext.Text = "下一题";
            btnNext.ToolTipValue = "下一道题目";
            btnNext.SetBounds(120, 8, 90, 28);
            btnNext.Click += (s, e) => ucQuestion.Initialize("sample", Enumeration.Descending, 0);
            btnSubmit.Text = "交卷";
            btnSubmit.SetBounds(220, 8, 110, 28);
            btnSubmit.MenuLists = new Dictionary<string, string> { { "analytic", "查看解析" } };
            btnSubmit.OnClick += e => ucQuestion.Submit();
            btnSubmit.MenuItemClick += (s, e) => ucQuestion.fnShowanalyticDesc();
            pnlButtons.Controls.AddRange(new Control[] { btnPrevious, btnNext, btnSubmit });

            // The Fill control is added before the bottom panel because Windows Forms docks
            // controls from the last added backwards. This lets the panel take its 44 pixels at
            // the bottom first, and the question fills the rest instead of lying under the panel.
            Controls.Add(ucQuestion);
            Controls.Add(pnlButtons);
            Load += (s, e) => ucQuestion.Initialize("sample", Enumeration.Initialize, 0);
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
