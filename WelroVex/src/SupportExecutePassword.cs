/*
 * Shows a modal challenge dialog: it displays a code made of seven random digits followed by the
 * reversed active venue ID, and the user must type a number derived from that code. The
 * constructor builds the form and generates the code, which also stores the expected answer in
 * mPassword. It then blocks in ShowDialog, so Accepted can be read only after the dialog closes.
 */
using System;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex {
    public class SupportExecutePassword:FormTemplate {
        #region Component Declares
        private Label CommentLabel;
        private Button OkBtn;
        private Button CloseBtn;
        private TextBox InputTextBox;
        private Label InputLabel;
        private TextBox CodeTxb;
        private Label label1;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Expected answer, written only by SetPassword.
        /// </summary>
        private string mPassword;

        #region Properties
        public bool Accepted { get; set; }
        #endregion

        public SupportExecutePassword() {
            InitializeComponent();
            CodeTxb.Text=GeCode();
            // Because the dialog is shown here, a caller's new returns only after the dialog is
            // closed.
            ShowDialog();
        }

        protected override void Dispose(bool disposing) {
            if (disposing&&components!=null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Helper Methods
        private void InitializeComponent() {
            CommentLabel=new Label();
            OkBtn=new Button();
            CloseBtn=new Button();
            InputTextBox=new TextBox();
            InputLabel=new Label();
            CodeTxb=new TextBox();
            label1=new Label();
            SuspendLayout();
            
            CommentLabel.ImeMode=ImeMode.NoControl;
            CommentLabel.Location=new System.Drawing.Point(12,9);
            CommentLabel.Name="CommentLabel";
            CommentLabel.Size=new System.Drawing.Size(240,40);
            CommentLabel.TabIndex=12;
            CommentLabel.Text="Please Enter the Execute Password:";
            CommentLabel.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;

            OkBtn.ImeMode=ImeMode.NoControl;
            OkBtn.Location=new System.Drawing.Point(86,107);
            OkBtn.Name="OkBtn";
            OkBtn.Size=new System.Drawing.Size(80,25);
            OkBtn.TabIndex=9;
            OkBtn.Text="OK";
            OkBtn.Click+=new EventHandler(OkBtn_Click);

            CloseBtn.DialogResult=DialogResult.Cancel;
            CloseBtn.ImeMode=ImeMode.NoControl;
            CloseBtn.Location=new System.Drawing.Point(172,107);
            CloseBtn.Name="CloseBtn";
            CloseBtn.Size=new System.Drawing.Size(80,25);
            CloseBtn.TabIndex=10;
            CloseBtn.Text="Close";
            CloseBtn.Click+=new EventHandler(CloseBtn_Click);

            InputTextBox.ImeMode=ImeMode.NoControl;
            InputTextBox.Location=new System.Drawing.Point(87,78);
            InputTextBox.Name="InputTextBox";
            InputTextBox.PasswordChar='*';
            InputTextBox.Size=new System.Drawing.Size(165,20);
            InputTextBox.TabIndex=8;
            
            InputLabel.ImeMode=ImeMode.NoControl;
            InputLabel.Location=new System.Drawing.Point(7,77);
            InputLabel.Name="InputLabel";
            InputLabel.Size=new System.Drawing.Size(74,20);
            InputLabel.TabIndex=11;
            InputLabel.Text="Password :";
            InputLabel.TextAlign=System.Drawing.ContentAlignment.MiddleRight;

            CodeTxb.ImeMode=ImeMode.NoControl;
            CodeTxb.Location=new System.Drawing.Point(87,52);
            CodeTxb.Name="CodeTxb";
            CodeTxb.Size=new System.Drawing.Size(165,20);
            CodeTxb.TabIndex=13;
            CodeTxb.KeyDown+=CodeTxb_KeyDown;

            label1.ImeMode=ImeMode.NoControl;
            label1.Location=new System.Drawing.Point(27,52);
            label1.Name="label1";
            label1.Size=new System.Drawing.Size(54,20);
            label1.TabIndex=14;
            label1.Text="Code :";
            label1.TextAlign=System.Drawing.ContentAlignment.MiddleRight;
            AutoScaleDimensions=new System.Drawing.SizeF(6F,13F);
            AutoScaleMode=AutoScaleMode.Font;
            ClientSize=new System.Drawing.Size(271,144);
            ControlBox=false;
            Controls.Add(CodeTxb);
            Controls.Add(label1);
            Controls.Add(CommentLabel);
            Controls.Add(OkBtn);
            Controls.Add(CloseBtn);
            Controls.Add(InputTextBox);
            Controls.Add(InputLabel);
            FormBorderStyle=FormBorderStyle.FixedDialog;
            MaximumSize=new System.Drawing.Size(277,173);
            MinimumSize=new System.Drawing.Size(277,173);
            Name="SupportExecutePassword";
            StartPosition=FormStartPosition.CenterScreen;
            Text="Support Execute Password";
            TopMost=true;
            ResumeLayout(false);
            PerformLayout();
        }

        private void OkBtn_Click(object sender,EventArgs e) {
            if (String.Compare(InputTextBox.Text.Trim(),mPassword,StringComparison.CurrentCultureIgnoreCase)==0) {
                Accepted=true;
                Close();
                return;
            }
            // A wrong entry replaces the code, so the old answer no longer works.
            CodeTxb.Text=GeCode();
            InputTextBox.Text="";
            InputTextBox.Focus();
            MessageBox.Show(this,SdlResources.getValue("strErrPassword"),"Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Stop);
        }
        string GeCode() {
            string res=string.Empty;
            var rand=new Random();
            // Each digit is 0 to 9, so leading zeros can occur.
            while(res.Length<7) {
                res+=rand.Next(0,10).ToString();
            }
            string pass=res+Reverse(SdlCache.ActiveVenueID.ToString());
            SetPassword(pass);
            return pass;
        }
        private void SetPassword(string pCode) {
            string p1=pCode.Substring(0,7);
            string p2=pCode.Substring(7);
            int i=0;
            string s1=string.Empty;
            string s2=string.Empty;
            foreach(char cat in p1) {
                if (i%2==0) {
                    s1+=cat.ToString();
                }else {
                    s2+=cat.ToString();
                }
                i++;
            }
            // Example: code "123456721" (venue 12) gives the even positions 1357, the odd
            // positions 246 and the reversed suffix 12, so the answer is 1357+246+12=1615.
            long actu=Convert.ToInt64(s1)+Convert.ToInt64(s2)+Convert.ToInt64(Reverse(p2));
            mPassword=actu.ToString();
        }
        public string Reverse(string s) {
            var charArray=s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        private void CodeTxb_KeyDown(object sender,KeyEventArgs e) {
            // Blocks every key except Ctrl+C, so the code can be copied but not edited.
            e.SuppressKeyPress=!e.Control||e.KeyCode!=Keys.C;
        }

        private void CloseBtn_Click(object sender,EventArgs e) {
            Close();
        }
        #endregion
    }
}
