// Stand-in for PowerPoint's object model (the host program, which can't run here): presentations,
// slides, shapes and tags kept in memory, with the members the add-in calls, and the host's own acts
// (open, select, save, slide show) that raise the events PowerPoint raises.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoShapeType { msoPicture = 13, msoOLEControlObject = 12, msoPlaceholder = 14 }
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
    public enum MsoZOrderCmd { msoBringToFront = 0, msoSendToBack = 1, msoBringForward = 2, msoSendBackward = 3 }
    public enum MsoScaleFrom { msoScaleFromTopLeft = 0 }
}

// Namespaces that the add-in names in usings and never uses.
namespace Microsoft.Office.Interop.Excel { class Unused { } }
namespace Microsoft.Office.Interop.Word { class Unused { } }
namespace Microsoft.Office.Interop.Outlook { class Unused { } }
namespace Microsoft.Office.Tools.Excel { class Unused { } }
namespace Microsoft.Office.Tools.Word { class Unused { } }

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideLayout { ppLayoutTitleOnly = 11, ppLayoutBlank = 12 }

    public class Application
    {
        private readonly Dictionary<string, Presentation> kept = new Dictionary<string, Presentation>();

        public Application(string version)
        {
            Version = version;
        }

        public string Version { get; private set; }
        public Presentation ActivePresentation { get; private set; }
        public readonly DocumentWindow ActiveWindow = new DocumentWindow();

        public event Action<SlideRange> SlideSelectionChanged;
        public event Action<Presentation> PresentationOpen;
        public event Action<Presentation> PresentationSave;
        public event Action<SlideShowWindow> SlideShowBegin;
        public event Action<SlideShowWindow> SlideShowNextSlide;
        public event Action<Presentation> SlideShowEnd;

        // The host's acts. Opens the presentation kept for the folder, new with that many blank slides at first.
        public Presentation Open(string folder, int slides)
        {
            Presentation pres;
            if (!kept.TryGetValue(folder, out pres))
            {
                kept[folder] = pres = new Presentation(this, folder);
                for (int i = 1; i <= slides; i++)
                    pres.Slides.Add(i, PpSlideLayout.ppLayoutBlank);
            }
            ActivePresentation = pres;
            ActiveWindow.View.Slide = pres.Slides.Count > 0 ? pres.Slides[1] : null;
            PresentationOpen?.Invoke(pres);
            return pres;
        }

        public void Select(params int[] slideIndexes)
        {
            // Only the first index becomes the viewed slide and the SlideRange carries just a
            // count, unlike PowerPoint, whose SlideRange holds the selected slides themselves.
            ActiveWindow.View.Slide = ActivePresentation.Slides[slideIndexes[0]];
            SlideSelectionChanged?.Invoke(new SlideRange { Count = slideIndexes.Length });
        }

        public void Save()
        {
            // Only raises PresentationSave; nothing is written to disk, unlike PowerPoint's save.
            PresentationSave?.Invoke(ActivePresentation);
        }

        public void RunShow()
        {
            var window = new SlideShowWindow { Application = this };
            SlideShowBegin?.Invoke(window);
            foreach (Slide slide in ActivePresentation.Slides)
            {
                window.View.Slide = slide;
                SlideShowNextSlide?.Invoke(window);
            }
            SlideShowEnd?.Invoke(ActivePresentation);
        }
    }

    public class View { public Slide Slide; }
    public class DocumentWindow { public readonly View View = new View(); }
    public class SlideShowWindow { public Application Application; public readonly View View = new View(); }
    public class SlideRange { public int Count; }
    /// <summary>
    /// Fixed at 960 by 540 in this stub; in PowerPoint the master follows the presentation's slide
    /// size.
    /// </summary>
    public class SlideMaster { public float Width = 960, Height = 540; }

    public class Presentation
    {
        public Presentation(Application application, string path)
        {
            Application = application;
            Path = path;
            Slides = new Slides(this);
        }

        public Application Application { get; private set; }
        public string Path { get; private set; }
        public Slides Slides { get; private set; }
        public readonly SlideMaster SlideMaster = new SlideMaster();
    }

    public class Slides : IEnumerable
    {
        private readonly Presentation pres;
        internal readonly List<Slide> items = new List<Slide>();

        internal Slides(Presentation pres)
        {
            this.pres = pres;
        }

        public int Count { get { return items.Count; } }
        public Slide this[int index] { get { return items[index - 1]; } }
        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }

        public Slide Add(int index, PpSlideLayout layout)
        {
            var slide = new Slide(pres);
            if (layout == PpSlideLayout.ppLayoutTitleOnly)
                slide.Shapes.Add(new Shape(MsoShapeType.msoPlaceholder, 48, 28, 864, 100));
            items.Insert(index - 1, slide);
            return slide;
        }
    }

    public class Slide
    {
        private readonly Presentation pres;

        internal Slide(Presentation pres)
        {
            this.pres = pres;
            Shapes = new Shapes();
        }

        public Shapes Shapes { get; private set; }
        public int SlideIndex { get { return pres.Slides.items.IndexOf(this) + 1; } }

        public void Select()
        {
            pres.Application.Select(SlideIndex);
        }
    }

    public class Shapes : IEnumerable
    {
        internal readonly List<Shape> items = new List<Shape>();

        public int Count { get { return items.Count; } }
        public Shape this[int index] { get { return items[index - 1]; } }
        // Over a snapshot, so that a loop may add and delete shapes.
        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }

        internal Shape Add(Shape shape)
        {
            shape.parent = this;
            items.Add(shape);
            return shape;
        }

        // Embeds the picture's bytes; -1 for width or height keeps the picture's own size.
        public Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height)
        {
            // linkToFile and saveWithDocument are ignored here and the picture is always embedded,
            // whereas PowerPoint links to the file when asked.
            byte[] bytes = File.ReadAllBytes(fileName);
            using (var image = Image.FromStream(new MemoryStream(bytes)))
            {
                var shape = new Shape(MsoShapeType.msoPicture, left, top, width == -1 ? image.Width : width, height == -1 ? image.Height : height);
                shape.Picture = bytes;
                return Add(shape);
            }
        }

        // Creates the class registered under the ProgId, matched without regard to case as Windows does.
        public Shape AddOLEObject(float left, float top, float width, float height, string className, string fileName, MsoTriState displayAsIcon)
        {
            // Searches this assembly's types for a ProgId attribute rather than the system
            // registry, and ignores fileName and displayAsIcon.
            foreach (Type type in typeof(Shapes).Assembly.GetTypes())
            {
                var progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
                if (progId != null && string.Equals(progId.Value, className, StringComparison.OrdinalIgnoreCase))
                {
                    var shape = new Shape(MsoShapeType.msoOLEControlObject, left, top, width, height);
                    shape.OLEFormat = new OLEFormat { ProgID = progId.Value, Object = Activator.CreateInstance(type) };
                    return Add(shape);
                }
            }
            throw new COMException("Class not registered: " + className);
        }
    }

    public class ObjectVerbs { public int Count; }

    public class OLEFormat
    {
        public string ProgID;
        public object Object;
        public readonly ObjectVerbs ObjectVerbs = new ObjectVerbs();
    }

    public class Shape
    {
        internal Shapes parent;
        public byte[] Picture;

        internal Shape(MsoShapeType type, float left, float top, float width, float height)
        {
            Type = type;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public MsoShapeType Type { get; private set; }
        public OLEFormat OLEFormat { get; internal set; }
        public readonly Tags Tags = new Tags();
        public float Left, Top, Width, Height;
        public MsoTriState Visible = MsoTriState.msoTrue;
        public int ZOrderPosition { get { return parent.items.IndexOf(this) + 1; } }

        public void ZOrder(MsoZOrderCmd cmd)
        {
            int i = parent.items.IndexOf(this);
            parent.items.RemoveAt(i);
            if (cmd == MsoZOrderCmd.msoBringToFront)
                i = parent.items.Count;
            else if (cmd == MsoZOrderCmd.msoSendToBack)
                i = 0;
            else
                i = Math.Max(0, Math.Min(parent.items.Count, cmd == MsoZOrderCmd.msoBringForward ? i + 1 : i - 1));
            parent.items.Insert(i, this);
        }

        public void Delete()
        {
            parent.items.Remove(this);
        }

        public void IncrementLeft(float increment) { Left += increment; }
        public void IncrementTop(float increment) { Top += increment; }

        // Scales from the top-left corner, which stays in place.
        public void ScaleWidth(float factor, MsoTriState relativeToOriginalSize, MsoScaleFrom scale)
        {
            // relativeToOriginalSize and scale are ignored: the current width is always
            // multiplied, whereas PowerPoint scales from the original size when asked.
            Width *= factor;
        }
    }

    public class Tags
    {
        private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public int Count { get { return items.Count; } }
        /// <summary>
        /// Names are kept and matched with their exact case here; PowerPoint stores tag names in
        /// upper case and matches them without regard to case.
        /// </summary>
        public string this[string name] { get { return items.FirstOrDefault(t => t.Key == name).Value ?? ""; } }
        public string Name(int index) { return items[index - 1].Key; }

        public void Add(string name, string value)
        {
            Delete(name);
            items.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Delete(string name)
        {
            items.RemoveAll(t => t.Key == name);
        }
    }
}
