// The host's part, as PowerPoint plays it: loads the add-in, then takes typed commands that act as a
// person acts in PowerPoint (see README.md).
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        // With no argument the reported host version is "16.0".
        var app = new Application(args.Length > 0 ? args[0] : "16.0");
        // Start runs Initialize, builds the ribbons, raises Startup (where ThisAddIn stores the
        // application and hooks EventClassModule) and then each Load, so all handlers exist before
        // the first command.
        RibbonBase[] ribbons = new TLMPPTAddIn.ThisAddIn(new Factory(), app).Start();
        // Deferred: the ribbons' items are walked again on each click or list.
        var buttons = ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>();
        foreach (RibbonTab tab in ribbons.SelectMany(r => r.Tabs))
        {
            Console.WriteLine("tab " + tab.Label);
            foreach (RibbonGroup group in tab.Groups)
                Console.WriteLine("  group " + group.Label + ": " + string.Join(", ", group.Items.Select(b => b.Label + " (" + b.Name + ")")));
        }
        Console.WriteLine("commands: open FOLDER [SLIDES], select N[,M...], click BUTTON, save, show, list, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so a blank line yields an empty array and a null command.
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Missing arguments, bad numbers, unknown button names and host errors all reach the
            // catch, which prints them and keeps reading.
            try
            {
                switch (w.FirstOrDefault())
                {
                    // An absolute path makes relative and full spellings of a folder reach the
                    // same kept presentation; the slide count, default 1, counts only on its first
                    // open.
                    case "open": app.Open(Path.GetFullPath(w[1]), w.Length > 2 ? int.Parse(w[2]) : 1); break;
                    case "select": app.Select(w[1].Split(',').Select(int.Parse).ToArray()); break;
                    // Single throws when no button, or several, carry that name.
                    case "click": buttons.Single(b => b.Name == w[1]).PerformClick(); break;
                    case "save": app.Save(); break;
                    case "show": app.RunShow(); break;
                    case "list": List(app, buttons); break;
                    case "quit": return;
                    // Blank lines and unknown commands skip the "ok" line.
                    case null: continue;
                    default: Console.WriteLine("unknown command"); continue;
                }
                Console.WriteLine("ok");
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void List(Application app, System.Collections.Generic.IEnumerable<RibbonButton> buttons)
    {
        foreach (RibbonButton b in buttons)
            Console.WriteLine("button " + b.Name + " enabled=" + b.Enabled);
        // Before any open this throws, as ActivePresentation is still null.
        foreach (Slide slide in app.ActivePresentation.Slides)
        {
            Console.WriteLine("slide " + slide.SlideIndex);
            foreach (Shape s in slide.Shapes)
            {
                string tags = string.Join(" ", Enumerable.Range(1, s.Tags.Count).Select(i => s.Tags.Name(i) + "=" + s.Tags[s.Tags.Name(i)]));
                Console.WriteLine("  {0} {1} at {2},{3} size {4}x{5} visible={6} tags: {7}", s.Type, s.OLEFormat == null ? "" : s.OLEFormat.ProgID,
                    s.Left, s.Top, s.Width, s.Height, s.Visible == Microsoft.Office.Core.MsoTriState.msoTrue, tags);
                if (s.OLEFormat != null)
                    Console.WriteLine("    control: " + s.OLEFormat.Object);
            }
        }
    }
}
