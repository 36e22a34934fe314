namespace TLMPPTAddIn
{
    partial class SelectBookmarkDlg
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblBookmark = new System.Windows.Forms.Label();
            this.cboBookmarkList = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblBookmark
            // 
            this.lblBookmark.AutoSize = true;
            this.lblBookmark.Location = new System.Drawing.Point(12, 15);
            this.lblBookmark.Name = "lblBookmark";
            this.lblBookmark.Text = "Choose the timeline to insert:";
            // 
            // cboBookmarkList
            // 
            this.cboBookmarkList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBookmarkList.Location = new System.Drawing.Point(12, 38);
            this.cboBookmarkList.Name = "cboBookmarkList";
            this.cboBookmarkList.Size = new System.Drawing.Size(300, 21);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(156, 75);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 75);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // SelectBookmarkDlg
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 110);
            this.Controls.Add(this.lblBookmark);
            this.Controls.Add(this.cboBookmarkList);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectBookmarkDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Insert Interactive Timeline";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectBookmarkDlg_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblBookmark;
        internal System.Windows.Forms.ComboBox cboBookmarkList;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
