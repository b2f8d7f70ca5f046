/*
 * Modal dialog that shows the item name, prefills its current memo, and on OK leaves the trimmed
 * text in memo for the caller.
 */
namespace assistant {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class fmMemo : Form {
        private Button btnCancel;

        private Button btnOK;

        private IContainer components = null;

        /// <summary>
        /// Left empty unless OK is clicked, so read it only after ShowDialog returns OK.
        /// </summary>
        public string memo = "";

        private Label lbTitle;

        private TextBox txtMemo;

        public fmMemo(string name, string curMemo) {
            this.InitializeComponent();
            this.lbTitle.Text = string.Format("请输入[{0}]的备注信息", name);
            this.txtMemo.Text = curMemo;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void btnOK_Click(object sender, EventArgs e) {
            this.memo = this.txtMemo.Text.Trim();
            // btnOK has no DialogResult of its own; setting it here closes the modal form.
            this.DialogResult = DialogResult.OK;
        }

        private void fmMemo_Shown(object sender, EventArgs e) {
            this.txtMemo.Focus();
        }

        private void InitializeComponent() {
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.lbTitle = new Label();
            this.txtMemo = new TextBox();
            this.SuspendLayout();
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(210, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 20;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnOK.Location = new Point(106, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 19;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += this.btnOK_Click;
            this.lbTitle.AutoSize = true;
            this.lbTitle.Location = new Point(8, 8);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new Size(131, 12);
            this.lbTitle.TabIndex = 21;
            this.lbTitle.Text = "请输入[{0}]的备注信息";
            this.txtMemo.Location = new Point(8, 32);
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.Size = new Size(376, 21);
            this.txtMemo.TabIndex = 22;
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(391, 114);
            this.Controls.Add(this.txtMemo);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("新宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fmMemo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "添加备注";
            this.TopMost = true;
            this.Shown += this.fmMemo_Shown;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
