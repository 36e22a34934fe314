// The add-in's jobs, run as the example runs them: the stand-in host starts the add-in once, then each
// test opens a presentation of its own, clicks the ribbon and answers the dialogs as a user would.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using TLMPPTAddIn;
using TLMVIEWPRESENTATIONLib;
using Xunit;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

public class AddInTests
{
    const string ProgId = "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1";
    /// <summary>
    /// AddControl inserts controls under this ProgID, and the insert test expects the same ProgID
    /// back from shape.OLEFormat.ProgID, so both must stay in step.
    /// </summary>
    static readonly Application App = new Application("15.0");
    /// <summary>
    /// The static initializer runs Start once, before any test reads Ribbons, so every test clicks
    /// the same ribbon objects that Button searches; the load test checks that ThisAddIn.pptApp is
    /// this same App.
    /// </summary>
    static readonly RibbonBase[] Ribbons = new ThisAddIn(new Factory(), App).Start();
    /// <summary>
    /// The insert tests expect this file to hold a bookmark named Key Milestones at list index 1,
    /// with chart id 102.
    /// </summary>
    static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.tlm");

    // A folder of the test's own, new each run.
    static string Folder(string name)
    {
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", name);
        // Deleting recursively first keeps files from an earlier run out of the folder; the open
        // test depends on exactly which files sit beside the presentation.
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        return folder;
    }

    static string Write(string folder, string name, string text)
    {
        // An existing file with the same name is overwritten, which lets the cancel test reuse
        // bad.tlm for three different contents.
        File.WriteAllText(Path.Combine(folder, name), text);
        return Path.Combine(folder, name);
    }

    static RibbonButton Button(string name)
    {
        // Tabs, groups and items are flattened, and non-button items are skipped. Single throws
        // when no button or more than one button has the name, so every test that uses that button
        // fails.
        return Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().Single(b => b.Name == name);
    }

    // Clicks a ribbon button and answers the dialogs it opens in turn; returns the dialogs' types.
    static List<string> Click(string button, params Action<Form>[] answers)
    {
        // PerformClick blocks while the add-in's modal dialogs run their own message loops, and
        // the WinForms timer ticks on that same thread. Each tick answers the newest visible form
        // once, remembering it in last. Answers left over are dropped, and a dialog that opens
        // after the queue is empty gets no answer from here.
        var seen = new List<string>();
        var queue = new Queue<Action<Form>>(answers);
        Form last = null;
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault();
                // A form that exists but is not shown yet is skipped, so its buttons are not
                // clicked before the dialog appears.
                if (form == null || form == last || !form.Visible || queue.Count == 0)
                    return;
                last = form;
                seen.Add(form.GetType().Name);
                queue.Dequeue()(form);
            };
            timer.Start();
            // PerformClick returns only after the handler and all its dialogs have finished, and
            // the using block then stops the timer.
            Button(button).PerformClick();
        }
        return seen;
    }

    static Action<Form> Press(string text)
    {
        // Only the form's top-level controls are searched, and First throws if no button there has
        // that exact text.
        return form => form.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == text).PerformClick();
    }

    static Action<Form> ChooseFile(string path)
    {
        return form =>
        {
            // The file name box is found as the only editable combo, with DropDown style;
            // list-only combos are ignored.
            form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Press("Open")(form);
        };
    }

    static Action<Form> ChooseBookmark(int index)
    {
        return form =>
        {
            // Single requires the dialog to have exactly one combo box. With the sample file,
            // index 1 selects Key Milestones.
            form.Controls.OfType<ComboBox>().Single().SelectedIndex = index;
            Press("OK")(form);
        };
    }

    // A timeline control as the add-in leaves it on a slide.
    static Shape AddControl(Slide slide, string file, int chartId)
    {
        // The control is placed at 0,0 and sized 960 by 100, the full slide width. The last
        // argument is DisplayAsIcon, so the control itself is shown.
        Shape shape = slide.Shapes.AddOLEObject(0, 0, 960, 100, ProgId, "", MsoTriState.msoFalse);
        // Only these three tags are set. The bookmark, focus effect and step mode tags that an
        // inserted control carries are left unset.
        shape.Tags.Add("FILENAME", file);
        shape.Tags.Add("DRAWOBJECT", "PLAYLIST");
        shape.Tags.Add("CHARTID", chartId.ToString());
        return shape;
    }

    static TLMViewPresentation Control(Shape shape)
    {
        // The cast throws if the shape's object is not this timeline control.
        return (TLMViewPresentation)shape.OLEFormat.Object;
    }

    [Fact]
    public void Load_StartsTheAddInAndShowsItsRibbon()
    {
        Assert.Same(App, ThisAddIn.pptApp);
        RibbonTab tab = Ribbons.Single().Tabs.Single();
        // This passes only when the label is already all upper case.
        Assert.Equal(tab.Label.ToUpper(), tab.Label);
        Assert.Equal(new[] { "group1", "LaunchGroup" }, tab.Groups.Select(g => g.Name));
        Assert.Equal(new[] { "btn_InsertInteractiveTimeline", "btn_InsertTimelineImage" }, tab.Groups[0].Items.Select(b => b.Name));
        Assert.Equal("btn_LaunchTimelineMaker", tab.Groups[1].Items.Single().Name);
    }

    [Fact]
    public void InsertInteractiveTimeline_PutsTheChosenBookmarkOnTheSlideAtFullWidth()
    {
        Presentation pres = App.Open(Folder("insert"), 1);
        // The answers are used in order: the file dialog gets the sample path, then the bookmark
        // dialog gets index 1.
        var dialogs = Click("btn_InsertInteractiveTimeline", ChooseFile(Sample), ChooseBookmark(1));

        Assert.Equal(new[] { "DialogForm", "SelectBookmarkDlg" }, dialogs);
        Shape shape = pres.Slides[1].Shapes.Cast<Shape>().Single();
        Assert.Equal(ProgId, shape.OLEFormat.ProgID);
        // Expected values pair with the tag names by position; for example, Key Milestones must be
        // stored under BOOKMARKNAME.
        Assert.Equal(new[] { Sample, "PLAYLIST", "Key Milestones", "Glow", "Right Page Step", "102" },
            new[] { "FILENAME", "DRAWOBJECT", "BOOKMARKNAME", "FOCUSEFFECT", "STEPMODE", "CHARTID" }.Select(t => shape.Tags[t]));
        Assert.Equal(960, shape.Width);
        // The control's ToString reports its settings as key=value text, so this shows the control
        // was given chart 102.
        Assert.Contains("chart=102", Control(shape).ToString());
    }

    [Fact]
    public void InsertTimeline_CancelledOrGivenAFileItCannotUse_InsertsNothing()
    {
        string folder = Folder("cancel");
        Presentation pres = App.Open(folder, 1);
        Click("btn_InsertInteractiveTimeline", Press("Cancel"));
        // Cancelling in the image flow comes after a file is chosen, so the second dialog's Cancel
        // is what aborts the insert.
        Click("btn_InsertTimelineImage", ChooseFile(Sample), Press("Cancel"));
        // No timeline file, a version older than 354, no bookmarks: one message each, then nothing.
        foreach (string text in new[] { "no timeline", "TLM 353\n1 A\n", "TLM 400\n" })
            Assert.Equal(new[] { "DialogForm", "MessageBoxForm" },
                Click("btn_InsertInteractiveTimeline", ChooseFile(Write(folder, "bad.tlm", text)), Press("OK"), Press("OK"), Press("OK")));
        // Neither a shape nor an extra slide may be left behind by any of the five aborted
        // inserts.
        Assert.Equal(0, pres.Slides[1].Shapes.Count);
        Assert.Equal(1, pres.Slides.Count);
    }

    [Fact]
    public void InsertInteractiveTimeline_OnASlideWithAControl_GoesOnANewSlideAfterIt()
    {
        string folder = Folder("second");
        Presentation pres = App.Open(folder, 2);
        AddControl(pres.Slides[1], Sample, 101);
        Slide old2 = pres.Slides[2];
        // Only the file dialog is answered, so a file with a single bookmark must not bring up the
        // bookmark dialog.
        Click("btn_InsertInteractiveTimeline", ChooseFile(Write(folder, "one.tlm", "TLM 400\n7 Plan\n")));

        Assert.Equal(3, pres.Slides.Count);
        // If the new slide were appended, the old second slide would stay at position 2. Finding
        // it at 3 shows the new slide went in directly after the slide that holds a control.
        Assert.Same(old2, pres.Slides[3]);
        Shape[] shapes = pres.Slides[2].Shapes.Cast<Shape>().ToArray();
        // The new slide keeps its layout placeholder, and the control is added after it.
        Assert.Equal(new[] { MsoShapeType.msoPlaceholder, MsoShapeType.msoOLEControlObject }, shapes.Select(s => s.Type).ToArray());
        Assert.Equal("Plan", shapes[1].Tags["BOOKMARKNAME"]);
    }

    [Fact]
    public void InsertTimelineImage_PutsAPictureOfTheSlidesSizeOnTheSlide()
    {
        string folder = Folder("image");
        Presentation pres = App.Open(folder, 1);
        string file = Write(folder, "one.tlm", "TLM 400\n7 Plan\n");
        // The temp bitmaps are snapshotted before the click and compared after it, so any bitmap
        // the insert writes must be deleted again.
        string[] temp = Directory.GetFiles(Path.GetTempPath(), "*.bmp");
        var dialogs = Click("btn_InsertTimelineImage", ChooseFile(file));

        Assert.Equal(new[] { "DialogForm" }, dialogs);
        Shape picture = pres.Slides[1].Shapes.Cast<Shape>().Single();
        Assert.Equal(MsoShapeType.msoPicture, picture.Type);
        // The picture covers the whole 960 by 540 slide.
        Assert.Equal(new float[] { 0, 0, 960, 540 }, new[] { picture.Left, picture.Top, picture.Width, picture.Height });
        // The TLMCHARTIMG tag holds its own name as its value, the chart id 7 comes from the
        // file's only bookmark, and AUTOUPDATE is off.
        Assert.Equal(new[] { "TLMCHARTIMG", file, "7", "0" }, new[] { "TLMCHARTIMG", "FILEPATH", "CHARTID", "AUTOUPDATE" }.Select(t => picture.Tags[t]));
        // Bitmap data starts with the ASCII bytes BM, so the stored picture is a BMP.
        Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(picture.Picture, 0, 2));
        Assert.Equal(temp, Directory.GetFiles(Path.GetTempPath(), "*.bmp"));
    }

    [Fact]
    public void LaunchTimelineApplication_NothingInstalled_ShowsTheNotFoundDialog()
    {
        Assert.Equal(new[] { "TimelineMakerNotFound" }, Click("btn_LaunchTimelineMaker", Press("OK")));
    }

    [Fact]
    public void SlideSelection_EnablesTheInsertButtonsForExactlyOneSlide()
    {
        App.Open(Folder("select"), 2);
        // With two slides selected both insert buttons are disabled; with one slide selected both
        // are enabled.
        App.Select(1, 2);
        Assert.False(Button("btn_InsertInteractiveTimeline").Enabled || Button("btn_InsertTimelineImage").Enabled);
        App.Select(2);
        Assert.True(Button("btn_InsertInteractiveTimeline").Enabled && Button("btn_InsertTimelineImage").Enabled);
    }

    [Fact]
    public void PresentationOpen_FindsEachControlsFileAndFlagsBrokenOrMissing()
    {
        string folder = Folder("open");
        string elsewhere = Folder("open-elsewhere");
        string stored = Write(elsewhere, "stored.tlm", "TLM 400\n1 A\n");
        Write(folder, "moved.tlm", "TLM 400\n1 A\n");
        Write(folder, "zipped.tlmz", "TLM 400\n1 A\n");
        Write(folder, "newer.tlm", "TLM 500\n1 A\n");
        Slide slide = App.Open(folder, 1).Slides[1];
        Shape[] shapes =
        {
            AddControl(slide, stored, 1),
            AddControl(slide, Path.Combine(elsewhere, "moved.tlm"), 1),
            AddControl(slide, Path.Combine(elsewhere, "zipped.tlm"), 1),
            AddControl(slide, Path.Combine(elsewhere, "gone.tlm"), 1),
            AddControl(slide, stored, 2),
            AddControl(slide, Path.Combine(folder, "newer.tlm"), 1),
        };
        // Reopening the folder runs the open handling over controls that were added since the last
        // open. The shape references stay usable afterwards.
        App.Open(folder, 1);

        // In order, the expected results are: a stored file that exists is kept, and a missing
        // file is looked up by name beside the presentation, first as .tlm and then as .tlmz. A
        // file found nowhere is pointed at the .tlmz path there and flagged missing. A chart id
        // the file lacks, or a newer file version, is flagged broken.
        string[] expected =
        {
            "file=" + stored + " chart=1 draw=playlist", "file=" + Path.Combine(folder, "moved.tlm"),
            "file=" + Path.Combine(folder, "zipped.tlmz"), "file=" + Path.Combine(folder, "gone.tlmz"),
            "file=" + stored + " chart=2", "file=" + Path.Combine(folder, "newer.tlm"),
        };
        for (int i = 0; i < shapes.Length; i++)
            Assert.StartsWith(expected[i], Control(shapes[i]).ToString());
        Assert.Equal(new[] { false, false, false, false, true, true }, shapes.Select(s => Control(s).IsChartBroken()));
        Assert.Equal(new[] { false, false, false, true, false, false }, shapes.Select(s => Control(s).IsFileMissing()));
    }

    [Fact]
    public void PresentationOpen_RefreshesAnAutoUpdatePictureOnlyWhenItsFileIsNewer()
    {
        string folder = Folder("refresh");
        string file = Write(folder, "chart.tlm", "TLM 400\n7 Plan\n");
        string image = Path.Combine(folder, "old.bmp");
        using (var bitmap = new Bitmap(20, 10))
            bitmap.Save(image);
        Slide slide = App.Open(folder, 1).Slides[1];
        // Both pictures use the same 20 by 10 bitmap with auto update on. Only their DATETIME tags
        // differ, one before and one after the file was written.
        Shape stale = EventClassModule.AddTlmChartImage(slide, image, file, 7, true);
        stale.Tags.Add("DATETIME", "2000-01-01 00:00:00Z");
        stale.Left = 30;
        Shape current = EventClassModule.AddTlmChartImage(slide, image, file, 7, true);
        current.Tags.Add("DATETIME", "2100-01-01 00:00:00Z");
        App.Open(folder, 1);

        Shape[] shapes = slide.Shapes.Cast<Shape>().ToArray();
        Assert.Equal(2, shapes.Length);
        // The stale picture is replaced by a new shape in the same position in the list; the
        // current one is left as it was.
        Assert.NotSame(stale, shapes[0]);
        Assert.Same(current, shapes[1]);
        // The replacement keeps the old left of 30 and the bitmap's 20 by 10 size.
        Assert.Equal(new float[] { 30, 20, 10 }, new[] { shapes[0].Left, shapes[0].Width, shapes[0].Height });
        Assert.NotEqual("2000-01-01 00:00:00Z", shapes[0].Tags["DATETIME"]);
        Assert.Equal("1", shapes[0].Tags["AUTOUPDATE"]);
    }

    [Fact]
    public void OpenAndSave_KeepAControlsHeight()
    {
        string folder = Folder("height");
        Shape shape = AddControl(App.Open(folder, 1).Slides[1], Sample, 101);
        // Three open and save rounds in a row must leave the height at 100, not grow or shrink it.
        for (int i = 0; i < 3; i++)
        {
            App.Open(folder, 1);
            App.Save();
        }
        Assert.Equal(100, shape.Height);
    }

    [Fact]
    public void PresentationSave_StoresEachControlsSettingsAndShowsIt()
    {
        Shape shape = AddControl(App.Open(Folder("save"), 1).Slides[1], Sample, 101);
        Control(shape).SetFocusEffect("Zoom");
        Control(shape).SetStepMode("Left Page Step");
        shape.Visible = MsoTriState.msoFalse;
        App.Save();

        // Saving copies the control's current focus effect and step mode into the shape's tags.
        Assert.Equal(new[] { "Zoom", "Left Page Step" }, new[] { shape.Tags["FOCUSEFFECT"], shape.Tags["STEPMODE"] });
        // Saving also makes the hidden control visible again.
        Assert.Equal(MsoTriState.msoTrue, shape.Visible);
    }

    [Fact]
    public void SlideShow_OpensWorkingControlsLiveAndHidesTheOthersUntilTheEnd()
    {
        string folder = Folder("show");
        Slide slide = App.Open(folder, 1).Slides[1];
        Shape good = AddControl(slide, Sample, 101);
        Shape gone = AddControl(slide, Path.Combine(folder, "gone.tlm"), 101);
        App.Open(folder, 1);
        var seen = new List<string>();
        Action<SlideShowWindow> atBegin = w => seen.Add(Control(good).ToString());
        Action<SlideShowWindow> atSlide = w => seen.AddRange(new[] { good, gone }.Select(s => Control(s) + " visible=" + s.Visible));
        // The handlers are removed after the show because App is shared and later tests must not
        // write into this list.
        App.SlideShowBegin += atBegin;
        App.SlideShowNextSlide += atSlide;
        App.RunShow();
        App.SlideShowBegin -= atBegin;
        App.SlideShowNextSlide -= atSlide;

        Assert.Contains("static=0", seen[0]);
        // The first slide event adds two entries, good then gone: the working control opens its
        // document and stays visible, while the missing-file control stays static and hidden.
        Assert.Matches("document=open .*visible=msoTrue", seen[1]);
        Assert.Matches("static=1 document=closed .*visible=msoFalse", seen[2]);
        foreach (Shape s in new[] { good, gone })
        {
            // After the show, both controls are static with their documents closed, and the hidden
            // one is visible again.
            Assert.Matches("static=1 document=closed", Control(s).ToString());
            Assert.Equal(MsoTriState.msoTrue, s.Visible);
        }
        // Drawing the static images on the slide switches the missing-file control back to
        // static=0.
        new EventClassModule().DrawStaticImagesOnSlide(slide);
        Assert.Contains("static=0", Control(gone).ToString());
    }
}
