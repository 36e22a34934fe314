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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab_TimelineMaker = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btn_InsertInteractiveTimeline = this.Factory.CreateRibbonButton();
            this.btn_InsertTimelineImage = this.Factory.CreateRibbonButton();
            this.LaunchGroup = this.Factory.CreateRibbonGroup();
            this.btn_LaunchTimelineMaker = this.Factory.CreateRibbonButton();
            // 
            // tab_TimelineMaker
            // 
            this.tab_TimelineMaker.Groups.Add(this.group1);
            this.tab_TimelineMaker.Groups.Add(this.LaunchGroup);
            this.tab_TimelineMaker.Label = "Timeline";
            this.tab_TimelineMaker.Name = "tab_TimelineMaker";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btn_InsertInteractiveTimeline);
            this.group1.Items.Add(this.btn_InsertTimelineImage);
            this.group1.Label = "Insert";
            this.group1.Name = "group1";
            // 
            // btn_InsertInteractiveTimeline
            // 
            this.btn_InsertInteractiveTimeline.Label = "Interactive Timeline";
            this.btn_InsertInteractiveTimeline.Name = "btn_InsertInteractiveTimeline";
            this.btn_InsertInteractiveTimeline.Click += this.btn_InsertInteractiveTimeline_Click_1;
            // 
            // btn_InsertTimelineImage
            // 
            this.btn_InsertTimelineImage.Label = "Timeline Image";
            this.btn_InsertTimelineImage.Name = "btn_InsertTimelineImage";
            this.btn_InsertTimelineImage.Click += this.btn_InsertTimelineImage_Click_1;
            // 
            // LaunchGroup
            // 
            this.LaunchGroup.Items.Add(this.btn_LaunchTimelineMaker);
            this.LaunchGroup.Label = "Timeline Application";
            this.LaunchGroup.Name = "LaunchGroup";
            // 
            // btn_LaunchTimelineMaker
            // 
            this.btn_LaunchTimelineMaker.Label = "Launch";
            this.btn_LaunchTimelineMaker.Name = "btn_LaunchTimelineMaker";
            this.btn_LaunchTimelineMaker.Click += this.btn_LaunchTimelineMaker_Click_1;
            // 
            // RibbonPPTAddIn
            // 
            this.Tabs.Add(this.tab_TimelineMaker);
            this.Load += this.RibbonPPTAddIn_Load;
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab_TimelineMaker;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_InsertInteractiveTimeline;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_LaunchTimelineMaker;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btn_InsertTimelineImage;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup LaunchGroup;
    }
}
