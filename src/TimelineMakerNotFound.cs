/*
 * A fixed message form whose layout comes entirely from InitializeComponent.
 */
using System.Windows.Forms;

namespace TLMPPTAddIn
{
    public partial class TimelineMakerNotFound : Form
    {
        public TimelineMakerNotFound()
        {
            InitializeComponent();
        }
    }
}
