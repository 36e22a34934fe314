// Stand-in for the VSTO runtime (Office's add-in loader, which can't run here): the Factory, the
// add-in's base class with the start that the host calls, and the ribbon's controls, with the
// host's acts that raise a ribbon's Load and a button's Click.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }

    public abstract class AddInBase
    {
        public event EventHandler Startup;

        protected abstract void Initialize();
        protected abstract RibbonBase[] CreateRibbonObjects();

        // The host's start of an add-in: initialize it, create its ribbons, raise Startup, then each
        // ribbon's Load.
        public RibbonBase[] Start()
        {
            Initialize();
            RibbonBase[] ribbons = CreateRibbonObjects();
            Startup?.Invoke(this, EventArgs.Empty);
            foreach (RibbonBase ribbon in ribbons)
                ribbon.PerformLoad();
            return ribbons;
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonUIEventArgs : EventArgs { }
    public class RibbonControlEventArgs : EventArgs { }

    public class RibbonFactory
    {
        internal readonly List<RibbonBase> ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
    }

    public class RibbonBase : IDisposable
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.ribbons.Add(this);
        }

        public RibbonFactory Factory { get; private set; }
        public readonly List<RibbonTab> Tabs = new List<RibbonTab>();
        public event EventHandler<RibbonUIEventArgs> Load;

        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        public RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.ribbons.OfType<T>().FirstOrDefault();
        }
    }

    public class RibbonControl
    {
        public string Name;
        public string Label;
    }

    public class RibbonTab : RibbonControl { public readonly List<RibbonGroup> Groups = new List<RibbonGroup>(); }
    public class RibbonGroup : RibbonControl { public readonly List<RibbonControl> Items = new List<RibbonControl>(); }

    public class RibbonButton : RibbonControl
    {
        public bool Enabled = true;
        public event EventHandler<RibbonControlEventArgs> Click;

        public void PerformClick()
        {
            // Click fires even while Enabled is false, where Office gives a disabled button no
            // clicks.
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }
}
