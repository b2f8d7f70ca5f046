/*
 * Dialog for choosing the boss key: a letter from cbKey1 plus a modifier combination from cbKey2.
 * On OK it first releases any hotkey the owning fmAssistant holds. Only when at least one box is
 * not 无 does it build a new Hotkey on the owner's window handle and store the registration result
 * in the owner's BossKey, so choosing 无 in both boxes just clears the key. The dialog must be
 * shown with an fmAssistant as Owner, because the handler casts to it.
 */
namespace assistant
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class fmHotKey : Form
    {
        private Label label12;
        private Button btnBossKeyCancel;
        private Button btnBossKeyOK;
        private Label label24;
        private Label label22;
        private Label label14;
        public ComboBox cbKey2;
        public ComboBox cbKey1;
        private IContainer components = null;

        public fmHotKey()
        {
            this.InitializeComponent();
            // Both boxes start at index 0 (无), so opening the dialog and confirming without
            // changes removes the boss key.
            this.cbKey1.SelectedIndex = 0;
            this.cbKey2.SelectedIndex = 0;
        }

        public void btnBossKeyOK_Click(object sender, EventArgs e)
        {
            // The old registration is dropped first so a new key never stacks on top of the
            // previous one.
            if (((fmAssistant) base.Owner).hotkey != null)
            {
                ((fmAssistant) base.Owner).hotkey.UnregisterHotkeys();
			}
			if (cbKey1.SelectedIndex>0 || cbKey2.SelectedIndex>0)
            {
				Keys vk;
				if (this.cbKey1.SelectedIndex == 0)
				{
					vk = Keys.None;
				}
				else
				{
					// The item order matches the letters A to Z, so index 1 maps to Keys.A
					// and index 26 maps to Keys.Z.
					vk = Keys.A + (this.cbKey1.SelectedIndex - 1);
				}
            Hotkey.KeyFlags flags;
            switch (this.cbKey2.SelectedIndex)
                {
                    case 0:
                        flags = Hotkey.KeyFlags.MOD_NONE;
                        break;

                    case 1:
                        flags = Hotkey.KeyFlags.MOD_CONTROL;
                        break;

                    case 2:
                        flags = Hotkey.KeyFlags.MOD_ALT;
                        break;

                    case 3:
                        flags = Hotkey.KeyFlags.MOD_SHIFT;
                        break;

                    case 4:
                        flags = Hotkey.KeyFlags.MOD_ALT | Hotkey.KeyFlags.MOD_CONTROL;
                        break;

                    case 5:
                        flags = Hotkey.KeyFlags.MOD_CONTROL | Hotkey.KeyFlags.MOD_SHIFT;
                        break;

                    default:
                        flags = Hotkey.KeyFlags.MOD_CONTROL;
                        break;
                }
                ((fmAssistant) base.Owner).hotkey = new Hotkey(((fmAssistant) base.Owner).Handle);
                ((fmAssistant) base.Owner).BossKey = ((fmAssistant) base.Owner).hotkey.RegisterHotkey(vk, flags);
            }
            base.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label12 = new Label();
            this.btnBossKeyCancel = new Button();
            this.btnBossKeyOK = new Button();
            this.label24 = new Label();
            this.cbKey2 = new ComboBox();
            this.cbKey1 = new ComboBox();
            this.label22 = new Label();
            this.label14 = new Label();
            base.SuspendLayout();
            this.label12.AutoSize = true;
            this.label12.Location = new Point(48, 111);
            this.label12.Name = "label12";
            this.label12.Size = new Size(221, 12);
            this.label12.TabIndex = 19;
            this.label12.Text = "当两个按键都设定为[无]时为取消老板键";
            this.btnBossKeyCancel.DialogResult = DialogResult.Cancel;
            this.btnBossKeyCancel.Location = new Point(181, 140);
            this.btnBossKeyCancel.Name = "btnBossKeyCancel";
            this.btnBossKeyCancel.Size = new Size(75, 23);
            this.btnBossKeyCancel.TabIndex = 18;
            this.btnBossKeyCancel.Text = "取消";
            this.btnBossKeyCancel.UseVisualStyleBackColor = true;
            this.btnBossKeyOK.Location = new Point(77, 140);
            this.btnBossKeyOK.Name = "btnBossKeyOK";
            this.btnBossKeyOK.Size = new Size(75, 23);
            this.btnBossKeyOK.TabIndex = 17;
            this.btnBossKeyOK.Text = "确定";
            this.btnBossKeyOK.UseVisualStyleBackColor = true;
            this.btnBossKeyOK.Click += new EventHandler(this.btnBossKeyOK_Click);
            this.label24.AutoSize = true;
            this.label24.Location = new Point(48, 15);
            this.label24.Name = "label24";
            this.label24.Size = new Size(65, 12);
            this.label24.TabIndex = 16;
            this.label24.Text = "老板键设置";
            this.cbKey2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbKey2.FormattingEnabled = true;
            this.cbKey2.Items.AddRange(new object[] { "无", "Ctrl", "Alt", "Shift", "Ctrl+Alt", "Ctrl+Shift" });
            this.cbKey2.Location = new Point(150, 71);
            this.cbKey2.Name = "cbKey2";
            this.cbKey2.Size = new Size(88, 20);
            this.cbKey2.TabIndex = 15;
            this.cbKey1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbKey1.FormattingEnabled = true;
            this.cbKey1.Items.AddRange(new object[] { 
            "无", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", 
            "T", "U", "V", "W", "X", "Y", "Z"
             });
            this.cbKey1.Location = new Point(150, 39);
            this.cbKey1.Name = "cbKey1";
            this.cbKey1.Size = new Size(88, 20);
            this.cbKey1.TabIndex = 14;
            this.label22.AutoSize = true;
            this.label22.Location = new Point(94, 76);
            this.label22.Name = "label22";
            this.label22.Size = new Size(53, 12);
            this.label22.TabIndex = 13;
            this.label22.Text = "辅助按键";
            this.label14.AutoSize = true;
            this.label14.Location = new Point(94, 44);
            this.label14.Name = "label14";
            this.label14.Size = new Size(53, 12);
            this.label14.TabIndex = 12;
            this.label14.Text = "主要按键";
            base.AcceptButton = this.btnBossKeyOK;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnBossKeyCancel;
            base.ClientSize = new Size(336, 191);
            base.Controls.Add(this.label12);
            base.Controls.Add(this.btnBossKeyCancel);
            base.Controls.Add(this.btnBossKeyOK);
            base.Controls.Add(this.label24);
            base.Controls.Add(this.cbKey2);
            base.Controls.Add(this.cbKey1);
            base.Controls.Add(this.label22);
            base.Controls.Add(this.label14);
            this.Font = new Font("新宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "fmHotKey";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "老板键设置";
            base.TopMost = true;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }

}
