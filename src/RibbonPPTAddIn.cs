/*
 * Adds ribbon commands that put timeline charts on PowerPoint slides and that open the desktop
 * timeline application. Both insert buttons go through InsertTimeLine, which uses an ActiveX
 * viewer control to pick and check a file and choose a bookmark. It then either renders a bitmap
 * onto the current slide, or embeds a live OLE viewer through HasTimelineCtrl and AddNewTimeline.
 * The viewer control is kept in a static field that every call shares. The launch button finds the
 * install folder through GetTlmPath and GetRegistryString, then restores a running instance or
 * starts a new one.
 */
using System;
using System.Diagnostics;
using Microsoft.Office.Tools.Ribbon;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using System.Runtime.InteropServices;
using TLMPPTAddIn;
using AxTLMVIEWPRESENTATIONLib;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;

namespace TLMPPTAddIn
{
	public partial class RibbonPPTAddIn
	{

        /// <summary>
        /// Win32 ShowWindow commands used by the launch button: the running window is first
        /// minimized and then restored, so it comes back in its restored state.
        /// </summary>
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_RESTORE = 9;

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Static, so one control is shared by every call. After a successful insert it stays alive
        /// until the next insert disposes it.
        /// </summary>
        private static AxTLMViewPresentation tlmCtrl;

		private void RibbonPPTAddIn_Load(object sender, RibbonUIEventArgs e)
		{
            // The tab label is upper-cased only when the host reports exactly this version string;
            // every other version keeps the label as set in the designer.
            if (ThisAddIn.pptApp.Version == "15.0")
            {
                tab_TimelineMaker.Label = tab_TimelineMaker.Label.ToUpper();
            }
		}

        private void InsertTimeLine(Boolean bIntoCurrentSlide, bool insertAsImage=false)
        {
            // A fresh control is created on every insert and held in a static field, and the one
            // held from the last insert is disposed first; it is disposed and cleared when the user
            // cancels or the file can't be used.
            if (tlmCtrl != null)
            {
                tlmCtrl.Dispose();
            }
            tlmCtrl = new AxTLMViewPresentation();
            tlmCtrl.CreateControl();

            string szFileName, szFileVersionMsg;
            string szStepMode = "Right Page Step";
            string szFocusMode = "Glow";
            string szDrawObject = "BOOKMARK";
            int SelectedBook = 0;

            Int32 SlideIndex;
            Presentation Pres;

            // The control's own file dialog returns an empty string when the user picks no file;
            // that case ends the insert with nothing added.
            szFileName = tlmCtrl.SelectFileDlg();
            if (szFileName == "")
            {
                tlmCtrl.Dispose();
                tlmCtrl = null;
                return;
            }

            // A non-empty message is only displayed. Processing then goes on to the file and
            // version checks below, which decide whether the insert stops.
            szFileVersionMsg = tlmCtrl.ValidateTLMVersion(szFileName);
            if (szFileVersionMsg != "")
            {
                System.Windows.Forms.MessageBox.Show(szFileVersionMsg, "Timeline Maker Pro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (tlmCtrl.TestTLMFile(szFileName) == false)
            {
                System.Windows.Forms.MessageBox.Show("Invalid TLMP file.", "Timeline Maker Pro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                tlmCtrl.Dispose();
                tlmCtrl = null;
                return;
            }

            // Files whose reported version is below 354 are refused, and the control is released
            // the same way as on every other early exit.
            if (tlmCtrl.GetTLMFileVersion(szFileName) < 354)
            {
                System.Windows.Forms.MessageBox.Show("Invalid TLMP file.  Older file version not supported.", "Timeline Maker Pro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tlmCtrl.Dispose();
                tlmCtrl = null;
                return;
            }

            if (tlmCtrl.GetNumberBookmarks() <= 0)
            {
                System.Windows.Forms.MessageBox.Show("The requested file does not contain any timelines.", "Timeline Maker Pro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tlmCtrl.Dispose();
                tlmCtrl = null;
                return;
            }

            // The picker is shown only when there are two or more bookmarks. With exactly one,
            // SelectedBook stays 0 and that bookmark is used without asking.
            if (tlmCtrl.GetNumberBookmarks() > 1)
            {
                SelectBookmarkDlg dlg = new SelectBookmarkDlg();

                dlg.cboBookmarkList.Items.Clear();
                // The bookmark names are inserted in index order, so a combo index equals the
                // bookmark index passed to GetBookmarkName and GetChartID later on.
                for (int BookmarkIndex = 0; BookmarkIndex < tlmCtrl.GetNumberBookmarks(); BookmarkIndex++)
                {
                    dlg.cboBookmarkList.Items.Insert(BookmarkIndex, tlmCtrl.GetBookmarkName(BookmarkIndex));
                }

                dlg.cboBookmarkList.SelectedIndex = 0;

                if (insertAsImage)
                {
                    dlg.Text = "Insert Timeline";
                }

                dlg.ShowDialog();

                // Any result other than OK, such as closing the dialog, counts as cancel.
                if (dlg.m_ReturnVal != DialogResult.OK)
                {
                    tlmCtrl.Dispose();
                    tlmCtrl = null;
                    return;
                }

                SelectedBook = dlg.cboBookmarkList.SelectedIndex;
            }

            // The target slide is the one shown in the active window. The insert therefore needs a
            // slide-based view to be active.
            SlideIndex = ThisAddIn.pptApp.ActiveWindow.View.Slide.SlideIndex;
            Pres = ThisAddIn.pptApp.ActivePresentation;

            String szBookmarkName;
            int nBookmarkChartID;

            szBookmarkName = tlmCtrl.GetBookmarkName(SelectedBook);
            nBookmarkChartID = tlmCtrl.GetChartID(SelectedBook);

            String sTempImage;
            sTempImage = System.IO.Path.GetTempFileName();
            // GetTempFileName creates an empty ".tmp" file; swapping the last three characters for
            // "bmp" gives a sibling name, and the ".tmp" file is deleted when the insert is done.
            sTempImage = sTempImage.Remove(sTempImage.Length - 3, 3) + "bmp";

            // A bitmap left behind under the same name is removed, so PublishImage writes a fresh
            // file.
            if (File.Exists(sTempImage))
            {
                File.Delete(sTempImage);
            }

            // The file and chart must be set on the control before PublishImage renders from them.
            tlmCtrl.SetCurrentTLMFile(szFileName);
            tlmCtrl.SetCurrentChartId(tlmCtrl.GetChartID(SelectedBook));

            if (insertAsImage)
            {
                float imgWidth = Pres.SlideMaster.Width;
                float imgHeight = Pres.SlideMaster.Height;

                // The bitmap is rendered at the slide master's size, so the picture is as large as
                // a slide.
                tlmCtrl.PublishImage(sTempImage, imgHeight, imgWidth, true);
                Slide slide = Pres.Slides[SlideIndex];
                Microsoft.Office.Interop.PowerPoint.Shape ImageCtrl = EventClassModule.AddTlmChartImage(slide, sTempImage, szFileName, nBookmarkChartID, false);

                // The shape is moved by half the difference between slide size and shape size. For
                // example, a 720-point slide and a 600-point image give a 60-point shift to the
                // right.
                ImageCtrl.IncrementLeft((imgWidth - ImageCtrl.Width) / 2);
                ImageCtrl.IncrementTop((imgHeight - ImageCtrl.Height) / 2);

                File.Delete(sTempImage);
            }
            else
            {
                // If the current slide already holds a viewer, a new title-only slide is inserted
                // right after it and used instead. For example, slide 3 leads to a new slide 4.
                if (this.HasTimelineCtrl(Pres, SlideIndex))
                {
                    SlideIndex++;
                    Pres.Slides.Add(SlideIndex, PpSlideLayout.ppLayoutTitleOnly);
                }

                this.AddNewTimeline(Pres, szFileName, szBookmarkName, nBookmarkChartID, szDrawObject, szStepMode, szFocusMode, SlideIndex, sTempImage);
            }

            File.Delete(Path.ChangeExtension(sTempImage, "tmp"));
        }

        // Function to check if an embedded TLM control already exists on the slide
        private Boolean HasTimelineCtrl(Presentation Pres, int SlideIndex)
        {
            // An index past the last slide means the slide does not exist yet, so it cannot hold a
            // viewer.
            if (SlideIndex > Pres.Slides.Count)
            {
                return (false);
            }

            Slide slide = Pres.Slides[SlideIndex];
            foreach (Shape shape in slide.Shapes)
            {
                // Only OLE control shapes are checked, and a match requires this exact ProgID
                // string.
                if ((shape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject))
                {
                    if (shape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                    {
                        return (true);
                    }
                }
            }
            return (false);
        }

        private Slide AddNewTimeline(Presentation pres, string szFilename, string szBookmarkName, int nChartId, string szType, string szStepMode, string szFocusMode, int nSlideIndex, string sImageFile)
        {

            Slide slide;

            // A slide index past the end appends a title-only slide at the end instead of failing
            // on the index.
            if (nSlideIndex > pres.Slides.Count)
            {
                slide = pres.Slides.Add(pres.Slides.Count + 1, PpSlideLayout.ppLayoutTitleOnly);
            }
            else
            {
                slide = pres.Slides[nSlideIndex];
            }

            string szWidth = "";
            Office.MsoTriState bSetFocus = Office.MsoTriState.msoFalse;
            string szObjectType = "TLMVIEWPRESENTATION.TlmviewpresentationCtrl.1";

            Shapes createdShapes = slide.Shapes;
            // The viewer starts at the top-left corner, half the slide width wide and 95% of the
            // slide height tall. Its width is scaled to the full slide width further down.
            var slideShape = createdShapes.AddOLEObject(0.00f, 0.00f, pres.SlideMaster.Width / 2, pres.SlideMaster.Height * .95f, szObjectType, szWidth, bSetFocus);

            // AddOLEObject puts the new shape last in the collection, so Shapes[Count] is the
            // viewer just added. The tags store its file, bookmark, chart id and modes on the
            // shape itself. DRAWOBJECT is always written as "PLAYLIST".
            slide.Shapes[slide.Shapes.Count].Tags.Add("FILENAME", szFilename);

            slide.Shapes[slide.Shapes.Count].Tags.Add("DRAWOBJECT", "PLAYLIST");

            slide.Shapes[slide.Shapes.Count].Tags.Add("BOOKMARKNAME", szBookmarkName);
            slide.Shapes[slide.Shapes.Count].Tags.Add("FOCUSEFFECT", szFocusMode);
            slide.Shapes[slide.Shapes.Count].Tags.Add("STEPMODE", szStepMode);
            slide.Shapes[slide.Shapes.Count].Tags.Add("CHARTID", Convert.ToString(nChartId));

            // The embedded object is configured with the same file, chart, focus effect and step
            // mode as the tags, then draws its static picture.
            var tlmAddonPres = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)slideShape.OLEFormat.Object;
            tlmAddonPres.SetCurrentTLMFile(szFilename);
            tlmAddonPres.SetCurrentChartId(nChartId);
            tlmAddonPres.SetFocusEffect(szFocusMode);
            tlmAddonPres.SetStepMode(szStepMode);
            tlmAddonPres.DrawStaticImage(0);

            slide.Select();
            // The factor is the slide width divided by the current width. For example, 720 / 360 =
            // 2 doubles the width from the top-left corner. msoFalse makes the factor relative to
            // the current size.
            slideShape.ScaleWidth(pres.SlideMaster.Width / slideShape.Width, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);

            EventClassModule events = new EventClassModule();
            // Called on a new instance right after the viewer is set up, with the presentation as
            // its argument.
            events.PPTEvents_SlideShowEnd(pres);

            return slide;
        }

        #region RibbonUIEvents
        private void btn_InsertInteractiveTimeline_Click_1(object sender, RibbonControlEventArgs e)
        {
            // Both buttons pass true as the first argument. Only the second argument chooses
            // between the image and the interactive viewer.
            this.InsertTimeLine(true, false);
        }

        private void btn_InsertTimelineImage_Click_1(object sender, RibbonControlEventArgs e)
        {
            this.InsertTimeLine(true, true);
        }

        private string GetRegistryString(string key, string name, string def_value)
        {
            RegistryKey regKey = null;
            // Only full key paths under these two hives are read. Any other prefix returns
            // def_value.
            if (key.StartsWith("HKEY_LOCAL_MACHINE\\"))
            {
                // The 32-bit registry view is opened, so on 64-bit Windows the values are read
                // from the 32-bit side of the registry.
                regKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32);
                key = key.Substring("HKEY_LOCAL_MACHINE\\".Length);
            }
            else if (key.StartsWith("HKEY_CURRENT_USER\\"))
            {
                regKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, RegistryView.Registry32);
                key = key.Substring("HKEY_CURRENT_USER\\".Length);
            }

            if (regKey == null)
            {
                return def_value;
            }

            RegistryKey regKey2 = regKey.OpenSubKey(key, false);
            // The base key is closed as soon as the subkey has been opened. The subkey is disposed
            // by the using block.
            regKey.Close();
            if (regKey2 == null)
            {
                return def_value;
            }

            using (regKey2)
            {
                // def_value is returned when the value is missing. A value that is not a string
                // makes the cast throw.
                return (string)regKey2.GetValue(name, def_value);
            }
        }
        private string GetTlmPath(string szreg)
        {
            string szTargetDir;

            szTargetDir = GetRegistryString(szreg, "TARGETDIR", "");

            // The folder counts only if TARGETDIR is set and the application's executable is found
            // inside it. Otherwise the empty string means not found.
            if ((szTargetDir != "") && (File.Exists(szTargetDir + "\\tlmpro.exe")))
            {
                return szTargetDir;
            }

            return "";
        }

        private string GetTlmPath()
        {
            string sPath;

            // The lookup order is current user before local machine, first under the current key
            // name and then under the older name. The first folder that passes GetTlmPath(string)
            // wins.
            sPath = GetTlmPath("HKEY_CURRENT_USER\\Software\\Progeny Software Inc.\\Timeline Maker Pro");
            if (sPath != "")
            {
                return sPath;
            }

            sPath = GetTlmPath("HKEY_LOCAL_MACHINE\\Software\\Progeny Software Inc.\\Timeline Maker Pro");
            if (sPath != "")
            {
                return sPath;
            }

            // Try previous name
            sPath = GetTlmPath("HKEY_CURRENT_USER\\Software\\Progeny Software Inc.\\Timeline Maker Professional");
            if (sPath != "")
            {
                return sPath;
            }

            sPath = GetTlmPath("HKEY_LOCAL_MACHINE\\Software\\Progeny Software Inc.\\Timeline Maker Professional");
            if (sPath != "")
            {
                return sPath;
            }

            return "";
        }

        private void btn_LaunchTimelineMaker_Click_1(object sender, RibbonControlEventArgs e)
        {
            try
            {
                string sPath;
                sPath = GetTlmPath();

                // An empty path means none of the four registry locations led to the executable.
                // The user gets the not-found dialog and nothing is started.
                if (sPath == "")
                {
                    TimelineMakerNotFound dlg = new TimelineMakerNotFound();
                    dlg.ShowDialog();
                    return;
                }

                Process process = new Process();
                Process[] pname = Process.GetProcessesByName("tlmpro");
                // If any process with this name is running, the first one found is brought back
                // instead of starting a second copy.
                if ((pname.Length >= 1))
                {
                    ShowWindowAsync(pname[0].MainWindowHandle, SW_SHOWMINIMIZED);
                    ShowWindowAsync(pname[0].MainWindowHandle, SW_RESTORE);
                }
                else
                {
                    // The executable is started from the installed folder found in the registry.
                    process.StartInfo.FileName = sPath + "\\tlmpro.exe";
                    process.Start();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in the lookup or the launch is shown to the user and also written to
                // the console, instead of escaping the click handler.
                MessageBox.Show(ex.Message);
                Console.WriteLine("An error occurred!!!: " + ex.Message);
            }
        }
        #endregion
    }
}
