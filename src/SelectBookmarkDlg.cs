using System;
using System.Windows.Forms;

namespace TLMPPTAddIn
{
    public partial class SelectBookmarkDlg : Form
    {
        // The button that closed the dialog; Cancel when it was closed otherwise.
        public DialogResult m_ReturnVal = DialogResult.Cancel;

        public SelectBookmarkDlg()
        {
            InitializeComponent();
        }

        private void SelectBookmarkDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_ReturnVal = this.DialogResult;
        }
    }
}
