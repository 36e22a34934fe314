using System;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace TLMPPTAddIn
{
    public partial class ThisAddIn
    {
        public static PowerPoint.Application pptApp;

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            pptApp = this.Application;
            new EventClassModule().PPTEvents = pptApp;
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
        }

        #endregion
    }
}
