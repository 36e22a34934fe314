namespace TLMPPTAddIn
{
    partial class RibbonPPTAddIn : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public RibbonPPTAddIn()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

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

        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_InsertInteractiveTimeline;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_LaunchTimelineMaker;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_InsertTimelineImage;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup LaunchGroup;
    }
}
