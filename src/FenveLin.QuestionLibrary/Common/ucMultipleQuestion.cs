/*
 * Runs one quiz session in a WinForms control, driven by repeated calls to Initialize. The first
 * call loads an encrypted JSON question file from the Temp folder into list. Each later call first
 * records the option letters picked on the question now shown, then moves to another question.
 * BindData rebuilds the option buttons and restores earlier picks from answered. Submit records
 * the last question, sets isSubmit and sums the scores of the questions in corrected; from then
 * on, navigation shows the answer and analysis instead of recording.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenveLin.QuestionLibrary.Models.Tables;
using System.IO;
using FenveLin.Business.Method;
using FenveLin.Business.Class;
using System.Linq;

namespace FenveLin.QuestionLibrary.Common
{
    public partial class ucMultipleQuestion : UserControl
    {
        /// <summary>
        /// Base name of the question file. LoadData reads Temp/&lt;fileName&gt;.txt under the
        /// application base directory.
        /// </summary>
        public string fileName { get; set; }
        /// <summary>
        /// Questions loaded by LoadData. Lookups match each question's string index against
        /// lblIndex text, such as "3".
        /// </summary>
        public List<QL_QuestionInfo> list = new List<QL_QuestionInfo>();
        /// <summary>
        /// Maps a question's index text to the option letters picked, such as "B" or "ACD". An
        /// empty string means nothing was picked.
        /// </summary>
        Dictionary<string, string> answered = new Dictionary<string, string>();//已学习的题目
        /// <summary>
        /// Same keys as answered. Each recorded index goes into exactly one of corrected or
        /// errored, and Submit scores only corrected.
        /// </summary>
        Dictionary<string, string> corrected = new Dictionary<string, string>();
        Dictionary<string, string> errored = new Dictionary<string, string>();
        /// <summary>
        /// Once true, Initialize stops recording picks and BindData shows the answer panel.
        /// </summary>
        bool isSubmit = false;//是否是交卷提交

        /// <summary>
        /// 构造函数
        /// </summary>
        public ucMultipleQuestion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="currentIndex"></param>
        public void Initialize(string name, Enumeration type, int currentIndex)
        {
            //针对答题转化保存当前题目
            if (!isSubmit)
            {
                // Clears the old record for this question first, because Dictionary.Add would
                // throw on a key that already exists.
                answered.Remove(lblIndex.Text);
                corrected.Remove(lblIndex.Text);
                errored.Remove(lblIndex.Text);
                string answer = string.Empty;
                // On the very first call no options exist yet, so this loop does not run and the
                // fallback below records lblIndex's designer text "1" as blank.
                for (int i = 0; i < flpOptions.Controls.Count; i++)
                {
                    // The type label of the question now shown decides the cast. BindData builds
                    // checkboxes for 多选题.
                    if (lblType.Text == "多选题")
                    {
                        var ckb = (CheckBox)flpOptions.Controls[i];
                        if (ckb.Checked)
                        {
                            // Letters are joined in control order, which is A to F. Ticking C and
                            // then A still gives "AC", and it must equal the answer text exactly
                            // to count as correct.
                            answer += ckb.Name;
                        }
                        // Records only after the last option, so a multiple-choice question gets
                        // one entry, even when nothing is ticked.
                        if (i == flpOptions.Controls.Count - 1)
                        {
                            answered.Add(lblIndex.Text, answer);
                            if (answer == lblAnswer.Text)
                                corrected.Add(lblIndex.Text, answer);
                            else
                                errored.Add(lblIndex.Text, answer);
                        }
                    }
                    else
                    {
                        var rdb = (RadioButton)flpOptions.Controls[i];
                        if (rdb.Checked)
                        {
                            // Radio buttons in one container are mutually exclusive, so at most
                            // one Add runs per question.
                            answered.Add(lblIndex.Text, rdb.Name);
                            //是否正确，用于错题集
                            if (rdb.Name == lblAnswer.Text)
                                corrected.Add(lblIndex.Text, rdb.Name);
                            else
                                errored.Add(lblIndex.Text, rdb.Name);
                        }
                    }
                }
                // Covers a single-choice question left unanswered: it is stored as an empty answer
                // and counted wrong.
                if (!answered.ContainsKey(lblIndex.Text))
                {
                    answered.Add(lblIndex.Text, "");
                    errored.Add(lblIndex.Text, "");
                }
            }
            // Initialize always starts from question 1. The other cases overwrite this value.
            int index = 1;
            switch (type)
            {
                // Loads the file and shows question 1. Picks made on the previous screen were
                // already recorded above.
                case Enumeration.Initialize:
                    fileName = name;
                    LoadData();
                    BindData(index);
                    break;
                case Enumeration.Descending:
                    // Moves to the next question. At the last one, for example index 20 of 20, it
                    // shows a message and the screen stays the same.
                    index = Function.StringToInt(lblIndex.Text, 1);
                    if (index == list.Count)
                    {
                        MessageBox.Show("已经为最后一道题目");
                        break;
                    }
                    index += 1;
                    BindData(index);
                    break;
                case Enumeration.Ascending:
                    // Moves to the previous question. From question 1 the index becomes 0, so it
                    // shows a message and does not rebind.
                    index = Function.StringToInt(lblIndex.Text, 1);
                    index -= 1;
                    if (index == 0)
                    {
                        MessageBox.Show("已经为第一道题目");
                        break;
                    }
                    BindData(index);
                    break;
                case Enumeration.SelectQuestion:
                    // Jumps straight to currentIndex. If no question has that index, BindData
                    // returns and the current screen remains.
                    index = currentIndex;
                    BindData(index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="index"></param>
        private void BindData(int index)
        {
            // Returns without changes when no question matches, for example after a failed load
            // where list is empty.
            QL_QuestionInfo obj = list.Find(w => w.index == index.ToString());
            if (obj == null)
                return;
            lblIndex.Text = obj.index;
            txttopic.Text = obj.topic;
            lblType.Text = obj.type;
            lblAnswer.Text = obj.answer;
            // Total shown is the question count, so indexes are expected to run 1 to Count for the
            // navigation bounds above.
            lblTotal.Text = list.Count.ToString();
            txtanalyticDesc.Text = obj.analyticDesc;
            //交卷后显示答案和解析
            if (!isSubmit)
            {
                lblAnswer.Visible = false;
                pnlBottom.Visible = false;
                lblBasicAnswer.Visible = false;
            }
            else
            {
                lblAnswer.Visible = true;
                pnlBottom.Visible = true;
                lblBasicAnswer.Visible = true;
            }
            // Removes the previous question's buttons. The next Initialize call reads whatever
            // controls are built here.
            flpOptions.Controls.Clear();
            // Single-choice and true/false questions get radio buttons. Any other type text gets
            // checkboxes.
            if (obj.type == "单选题" || obj.type == "判断题")
            {
                // An option is shown only when its text is non-empty, so a true/false question
                // with only A and B gets two buttons. The button Name holds the letter that
                // Initialize stores.
                if (!string.IsNullOrEmpty(obj.A))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "A";
                    rdb.Text = "A." + obj.A;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    // Restores an earlier pick by comparing it with the whole stored string, which
                    // is a single letter for these types.
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "A")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
                if (!string.IsNullOrEmpty(obj.B))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "B";
                    rdb.Text = "B." + obj.B;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "B")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
                if (!string.IsNullOrEmpty(obj.C))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "C";
                    rdb.Text = "C." + obj.C;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "C")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
                if (!string.IsNullOrEmpty(obj.D))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "D";
                    rdb.Text = "D." + obj.D;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "D")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
                if (!string.IsNullOrEmpty(obj.E))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "E";
                    rdb.Text = "E." + obj.E;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "E")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
                if (!string.IsNullOrEmpty(obj.F))
                {
                    RadioButton rdb = new RadioButton();
                    rdb.AutoSize = true;
                    rdb.Name = "F";
                    rdb.Text = "F." + obj.F;
                    rdb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index] == "F")
                            rdb.Checked = true;
                    flpOptions.Controls.Add(rdb);
                    rdb.Show();
                }
            }
            else
            {
                // Checkboxes restore by Contains, so a stored value of "AC" ticks both A and C.
                if (!string.IsNullOrEmpty(obj.A))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "A";
                    ckb.Text = "A." + obj.A;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("A"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
                if (!string.IsNullOrEmpty(obj.B))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "B";
                    ckb.Text = "B." + obj.B;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("B"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
                if (!string.IsNullOrEmpty(obj.C))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "C";
                    ckb.Text = "C." + obj.C;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("C"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
                if (!string.IsNullOrEmpty(obj.D))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "D";
                    ckb.Text = "D." + obj.D;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("D"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
                if (!string.IsNullOrEmpty(obj.E))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "E";
                    ckb.Text = "E." + obj.E;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("E"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
                if (!string.IsNullOrEmpty(obj.F))
                {
                    var ckb = new CheckBox();
                    ckb.AutoSize = true;
                    ckb.Name = "F";
                    ckb.Text = "F." + obj.F;
                    ckb.Padding = new Padding(30, 0, 0, 0);
                    if (answered.ContainsKey(obj.index))
                        if (answered[obj.index].Contains("F"))
                            ckb.Checked = true;
                    flpOptions.Controls.Add(ckb);
                }
            }
        }

        /// <summary>
        /// 加载本地数据
        /// </summary>
        private void LoadData()
        {
            // Fills list from disk. On any failure it shows the exception message and leaves list
            // as it was.
            string str = string.Empty;
            try
            {
                // Reads the whole file as UTF-8 text. The content is decrypted by AESHelper before
                // JSON parsing.
                StreamReader sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "Temp/" + fileName + ".txt", System.Text.Encoding.UTF8);
                str = sr.ReadToEnd();
                sr.Close();
                //解密
                str = AESHelper.DecryptString(str);
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Raises the serializer's length limit so a large question set is not rejected.
                serializer.MaxJsonLength = Int32.MaxValue;
                list = serializer.Deserialize<List<QL_QuestionInfo>>(str);
            }
            catch (Exception ex)
            {
                MessageBox.Show("异常:" + ex.Message);
                return;
            }
        }

        /// <summary>
        /// 提交试卷
        /// </summary>
        public void Submit()
        {
            // The question on screen is recorded first, as a move would record it.
            Initialize(fileName, Enumeration.SelectQuestion, Function.StringToInt(lblIndex.Text, 1));
            // Set only after that call, because Initialize records picks only while isSubmit is
            // false.
            isSubmit = true;
            var score = 0;
            // Every answer recorded in corrected is scored. A score that does not parse
            // adds 0, so correct questions scored "2" and "3" give 5.
            foreach (var item in corrected)
            {
                // Looks up the question by its index key to read its score text.
                score += Function.StringToInt(list.Find(w => w.index == item.Key).score, 0);
            }
            MessageBox.Show("本次考了" + score + "分");
        }

        /// <summary>
        /// 显示解析
        /// </summary>
        public void fnShowanalyticDesc()
        {
            // Shows the answer and analysis without changing isSubmit. Before submission, the next
            // BindData hides them again.
            pnlBottom.Visible = true;
            lblBasicAnswer.Visible = true;
            lblAnswer.Visible = true;
        }
    }
}
