namespace TLMPPTAddIn {
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase {
        
        internal Microsoft.Office.Interop.PowerPoint.Application Application;
        
        private Microsoft.Office.Tools.Factory factory;
        
        public ThisAddIn(Microsoft.Office.Tools.Factory factory, Microsoft.Office.Interop.PowerPoint.Application application) {
            this.factory = factory;
            this.Application = application;
        }
        
        protected override void Initialize() {
            Globals.Factory = this.factory;
            Globals.ThisAddIn = this;
            this.InternalStartup();
        }
        
        protected override Microsoft.Office.Tools.Ribbon.RibbonBase[] CreateRibbonObjects() {
            return new Microsoft.Office.Tools.Ribbon.RibbonBase[] { new RibbonPPTAddIn() };
        }
    }
    
    internal sealed partial class Globals {
        
        private static ThisAddIn _ThisAddIn;
        
        private static Microsoft.Office.Tools.Factory _factory;
        
        private static ThisRibbonCollection _ThisRibbonCollection;
    }
    
    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
        
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory) {
        }
        
        internal RibbonPPTAddIn Ribbon1 {
            get {
                return this.GetRibbon<RibbonPPTAddIn>();
            }
        }
    }
}
