namespace FenveLin.QuestionLibrary.Common
{
    partial class ucMultipleQuestion
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTotal = new System.Windows.Forms.Label();
            this.txttopic = new System.Windows.Forms.TextBox();
            this.lblType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblIndex = new System.Windows.Forms.Label();
            this.flpOptions = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.lblBasicAnswer = new System.Windows.Forms.Label();
            this.lblAnswer = new System.Windows.Forms.Label();
            this.txtanalyticDesc = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblTotal);
            this.panel1.Controls.Add(this.txttopic);
            this.panel1.Controls.Add(this.lblType);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblIndex);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(637, 125);
            this.panel1.TabIndex = 0;
            // 
            // lblTotal
            // 
            this.lblTotal.AutoSize = true;
            this.lblTotal.Location = new System.Drawing.Point(338, 14);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(23, 12);
            this.lblTotal.TabIndex = 8;
            this.lblTotal.Text = "100";
            // 
            // txttopic
            // 
            this.txttopic.Location = new System.Drawing.Point(28, 37);
            this.txttopic.Multiline = true;
            this.txttopic.Name = "txttopic";
            this.txttopic.ReadOnly = true;
            this.txttopic.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txttopic.Size = new System.Drawing.Size(606, 85);
            this.txttopic.TabIndex = 7;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblType.Location = new System.Drawing.Point(69, 14);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(0, 12);
            this.lblType.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "类型：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(328, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "/";
            // 
            // lblIndex
            // 
            this.lblIndex.AutoSize = true;
            this.lblIndex.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblIndex.Location = new System.Drawing.Point(308, 14);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new System.Drawing.Size(11, 12);
            this.lblIndex.TabIndex = 0;
            this.lblIndex.Text = "1";
            this.lblIndex.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // flpOptions
            // 
            this.flpOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpOptions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpOptions.Location = new System.Drawing.Point(0, 125);
            this.flpOptions.Name = "flpOptions";
            this.flpOptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
            this.flpOptions.Size = new System.Drawing.Size(637, 301);
            this.flpOptions.TabIndex = 1;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.txtanalyticDesc);
            this.pnlBottom.Controls.Add(this.lblBasicAnswer);
            this.pnlBottom.Controls.Add(this.lblAnswer);
            this.pnlBottom.Controls.Add(this.label4);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 278);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(637, 148);
            this.pnlBottom.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(29, 34);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "解析：";
            // 
            // lblBasicAnswer
            // 
            this.lblBasicAnswer.AutoSize = true;
            this.lblBasicAnswer.Location = new System.Drawing.Point(29, 11);
            this.lblBasicAnswer.Name = "lblBasicAnswer";
            this.lblBasicAnswer.Size = new System.Drawing.Size(65, 12);
            this.lblBasicAnswer.TabIndex = 10;
            this.lblBasicAnswer.Text = "正确答案：";
            // 
            // lblAnswer
            // 
            this.lblAnswer.AutoSize = true;
            this.lblAnswer.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblAnswer.Location = new System.Drawing.Point(99, 11);
            this.lblAnswer.Name = "lblAnswer";
            this.lblAnswer.Size = new System.Drawing.Size(0, 12);
            this.lblAnswer.TabIndex = 9;
            this.lblAnswer.Visible = false;
            // 
            // txtanalyticDesc
            // 
            this.txtanalyticDesc.Location = new System.Drawing.Point(66, 34);
            this.txtanalyticDesc.Multiline = true;
            this.txtanalyticDesc.Name = "txtanalyticDesc";
            this.txtanalyticDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtanalyticDesc.Size = new System.Drawing.Size(552, 101);
            this.txtanalyticDesc.TabIndex = 8;
            this.txtanalyticDesc.ReadOnly = true;
            // 
            // ucMultipleQuestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flpOptions);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.panel1);
            this.Name = "ucMultipleQuestion";
            this.Size = new System.Drawing.Size(637, 426);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblIndex;
        private System.Windows.Forms.FlowLayoutPanel flpOptions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txttopic;
        private System.Windows.Forms.TextBox txtanalyticDesc;
        private System.Windows.Forms.Label lblBasicAnswer;
        private System.Windows.Forms.Label lblAnswer;
        private System.Windows.Forms.Label lblTotal;
    }
}
