/*
 * Keeps timeline-chart ActiveX controls and chart pictures in a PowerPoint presentation in step
 * with their source files by handling application events. Assigning PPTEvents subscribes the
 * handlers. On open, the tags of each matching control set its chart, drawing mode and file, along
 * with flags that mark it as broken or missing. Pictures tagged for auto-update whose source file
 * is newer are rebuilt through a temporary control and AddTlmChartImage. SlideShowBegin stores the
 * foreground window in hWnd, and SlideShowNextSlide later uses that handle as the parent window.
 * Save and SlideShowEnd restore visibility and write control state back into the tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Word;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using System.Runtime.InteropServices;
using TLMPPTAddIn.Properties;
using Microsoft.Win32;
using System.IO;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
namespace TLMPPTAddIn
{
    public class EventClassModule
    {
        /// <summary>
        /// Called in SlideShowBegin to record the window handle that SlideShowNextSlide later hands
        /// to the controls.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("User32.dll")]
        public static extern Int32 SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// Window handle captured in PPTEvents_SlideShowBegin and read in
        /// PPTEvents_SlideShowNextSlide, so a show must begin before the next-slide handler uses
        /// it.
        /// </summary>
        IntPtr hWnd;
        /// <summary>
        /// Inserts the image at the top-left corner at its native size (the -1 width and height)
        /// and embeds it rather than linking it. It then removes leftover tagged placeholders,
        /// brings the image to the front and writes the tags that PresentationOpen reads to decide
        /// on auto-update. Callers set the final size and position themselves.
        /// </summary>
        public static PowerPoint.Shape AddTlmChartImage(PowerPoint.Slide slide, string imgPath, string filepath, int chartid, bool autoupdate)
        {
            PowerPoint.Shape shape;
            // When the slide has an empty picture placeholder, PowerPoint can put the image into
            // it, and the returned shape then reports as a placeholder. The loop repeats until a
            // free-standing picture is returned, tagging every attempt so the next step can find
            // it.
            do
            {
                shape = slide.Shapes.AddPicture(imgPath, Microsoft.Office.Core.MsoTriState.msoFalse,
                                        Microsoft.Office.Core.MsoTriState.msoTrue, 0, 0, -1, -1);
                shape.Tags.Add("TLMCHARTIMG", "TLMCHARTIMG");
            }
            while (shape.Type == Microsoft.Office.Core.MsoShapeType.msoPlaceholder);
            var count = slide.Shapes.Count;
            // Walks backwards so that deleting a shape does not shift the indexes still to be
            // visited.
            for (var i = count; i > 0; i--)
            {
                // Real pictures are kept, including the one just inserted; only non-picture shapes
                // that carry the TLMCHARTIMG tag, such as the filled placeholders from the loop,
                // are deleted.
                if (slide.Shapes[i].Type == Microsoft.Office.Core.MsoShapeType.msoPicture) continue;
                var ix = slide.Shapes[i].Tags.Count;
                for (var idx = ix; idx > 0; idx--)
                {
                    var str = slide.Shapes[i].Tags.Name(idx);
                    if (str != "TLMCHARTIMG") continue;
                    // After the delete the shape is gone, so the tag scan stops at once.
                    slide.Shapes[i].Delete();
                 break;
                }
            }
           

            shape.ZOrder(Microsoft.Office.Core.MsoZOrderCmd.msoBringToFront);
            shape.Tags.Add("FILEPATH", filepath);
            string strUTC;
            var myDate = DateTime.Now;
            // The "u" format gives a sortable universal time ending in Z. PresentationOpen parses
            // it back and compares it with the source file's last write time.
            strUTC = myDate.ToUniversalTime().ToString("u");
            shape.Tags.Add("CHARTID", chartid.ToString());
            shape.Tags.Add("DATETIME", strUTC);
            if (autoupdate)
            {
                shape.Tags.Add("AUTOUPDATE", "1");
            }
            else
            {
                shape.Tags.Add("AUTOUPDATE", "0");
            }
            return shape;
        }
        private PowerPoint.Application _PPTEvents;
        /// <summary>
        /// The setter subscribes all six handlers to the assigned application object, so this must
        /// be set before any events are expected.
        /// </summary>
        public PowerPoint.Application PPTEvents
        {
            get { return _PPTEvents; }
            set
            {
                _PPTEvents = value;
                _PPTEvents.SlideSelectionChanged += PPTEvents_SelectedSlideChanged;
                _PPTEvents.PresentationOpen += PPTEvents_PresentationOpen;
                _PPTEvents.PresentationSave += PPTEvents_PresentationSave;
                _PPTEvents.SlideShowBegin += PPTEvents_SlideShowBegin;
                _PPTEvents.SlideShowNextSlide += PPTEvents_SlideShowNextSlide;
                _PPTEvents.SlideShowEnd += PPTEvents_SlideShowEnd;
            }
        }

        /// <summary>
        /// Returns true only when FileInfo.Length can be read. Any exception, for example from a
        /// missing file, a directory path, an invalid path or null, yields false.
        /// </summary>
        bool FileExists(string FileName)
        {
            bool bOk = false;
            try
            {
                long fileLen = new FileInfo(FileName).Length;
                bOk = true;
            }
            catch
            { }

            return bOk;
        }

        /// <summary>
        /// Keeps only the file name, swaps its extension and puts it in the given folder; for
        /// example, "plan.tlm" with folder "Decks" becomes "Decks\plan.tlmz".
        /// </summary>
        private string GetFileNameAsTLMZ(string path, string szOrig)
        {
            return Path.Combine(path, Path.ChangeExtension((Path.GetFileName(szOrig)), "tlmz"));
        }

        /// <summary>
        /// Keeps only the file name and places it in the given folder; callers use this to look for
        /// the source file beside the presentation.
        /// </summary>
        private string GetAltFileName(string path, string szOrig)
        {
            return Path.Combine(path, (Path.GetFileName(szOrig)));
        }


        /// <summary>
        /// The insert buttons are enabled only when exactly one slide is selected; no selection or
        /// a multi-slide selection disables them.
        /// </summary>
        public void PPTEvents_SelectedSlideChanged(PowerPoint.SlideRange SldRange)
        {
            bool bOk = SldRange.Count == 1;
            Globals.Ribbons.Ribbon1.btn_InsertInteractiveTimeline.Enabled = bOk;
            Globals.Ribbons.Ribbon1.btn_InsertTimelineImage.Enabled = bOk;
        }

        /// <summary>
        /// Exceptions outside the per-picture try reach the outer empty catch and stop the scan of
        /// the remaining slides. For example, a non-numeric CHARTID makes Convert.ToInt32 throw.
        /// </summary>
        public void PPTEvents_PresentationOpen(PowerPoint.Presentation Pres)
        {
            try
            {
                TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;
                string szFilename = string.Empty;
                string szError = string.Empty;
                int iChartid = 0;

                foreach (PowerPoint.Slide Sld in Pres.Slides)
                {
                    foreach (PowerPoint.Shape pptShape in Sld.Shapes)
                    {
                        if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                        {
                            // Controls are recognised by this ProgID together with an empty verb
                            // list, the same test used by every handler below.
                            if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1" && 
                                pptShape.OLEFormat.ObjectVerbs.Count == 0)
                            {
                                _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                                iChartid = System.Convert.ToInt32(pptShape.Tags["CHARTID"]);
                                _TLM.SetCurrentChartId(iChartid);

                                // Any value other than "PLAYLIST", including a missing tag,
                                // selects bookmark drawing here, whereas SlideShowNextSlide
                                // changes nothing for values it does not recognise.
                                if (pptShape.Tags["DRAWOBJECT"] == "PLAYLIST")
                                    _TLM.SetDrawPlayList();
                                else
                                    _TLM.SetDrawBookmark();

                                // The lookup order is the stored path, then the same file name in
                                // the presentation's folder, then that name with a .tlmz
                                // extension. If all three fail, the .tlmz candidate is kept.
                                szFilename = pptShape.Tags["FILENAME"];
                                if (!FileExists(szFilename))
                                {
                                    szFilename = GetAltFileName(Pres.Path, szFilename);
                                    if (!FileExists(szFilename))
                                        szFilename = GetFileNameAsTLMZ(Pres.Path, szFilename);
                                }

                                // If the file is found, it is marked broken when the version check
                                // returns text or TestChart fails, and sound otherwise. If it is
                                // not found, it is marked missing and not broken.
                                // SlideShowNextSlide reads these flags.
                                if (FileExists(szFilename))
                                {
                                    szError = _TLM.ValidateTLMVersion(szFilename);
                                    if (szError == "")
                                    {
                                        if (_TLM.TestChart(szFilename, iChartid))
                                        {
                                            _TLM.SetBroken(false);
                                            _TLM.SetFileMissing(false);
                                        }
                                        else
                                        {
                                            _TLM.SetBroken(true);
                                            _TLM.SetFileMissing(false);
                                        }
                                    }
                                    else
                                    {
                                        _TLM.SetBroken(true);
                                        _TLM.SetFileMissing(false);
                                    }
                                }
                                else
                                {
                                    _TLM.SetFileMissing(true);
                                    _TLM.SetBroken(false);
                                }

                                // The path is stored even when no candidate was found, so the
                                // control holds the last one that was tried.
                                _TLM.SetCurrentTLMFile(szFilename);
                                // The (int) cast truncates, so a height of 100.5 becomes 100 here
                                // and a whole 100 stays 100, as in PresentationSave, which also
                                // adds .07 before truncating.
                                pptShape.Height = (int)(pptShape.Height + .07);
                            }
                        }
                        else if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture)
                            {
                                // A failure on one picture, such as a missing or unparsable tag or
                                // file, is swallowed here, and the loop moves on to the next
                                // shape.
                                try
                                {
                                    if (pptShape.Tags["TLMCHARTIMG"] == "TLMCHARTIMG" && pptShape.Tags["AUTOUPDATE"] == "1")
                                    {
                                        string pptpath = string.Empty;
                                        string strOldUTC = string.Empty;

                                        pptpath = pptShape.Tags["FILEPATH"];
                                        strOldUTC = pptShape.Tags["DATETIME"];
                                        // Reads back the "u" stamp written by AddTlmChartImage.
                                        DateTime utcStamp = System.DateTime.Parse(strOldUTC, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                                        // For a missing file this returns a fixed early time
                                        // instead of throwing, so the comparison below fails and
                                        // the picture is left alone.
                                        DateTime utcFileWrite = System.IO.File.GetLastWriteTimeUtc(pptpath);

                                        // The picture is rebuilt only when the source file was
                                        // written after the picture's stamp.
                                        if (utcFileWrite > utcStamp)
                                        {
                                            int chartid = int.Parse(pptShape.Tags["CHARTID"]);

                                            // A temporary ActiveX wrapper is created just to
                                            // render the image. CreateControl makes its window
                                            // exist before any method is called on it.
                                            AxTLMVIEWPRESENTATIONLib.AxTLMViewPresentation tlmps;
                                            tlmps = new AxTLMVIEWPRESENTATIONLib.AxTLMViewPresentation();
                                            tlmps.CreateControl();
                                            tlmps.SetCurrentChartId(chartid);
                                            // If the chart test fails, the old picture stays in
                                            // place and only the temporary control is disposed.
                                            if (tlmps.TestChart(pptpath, chartid))
                                            {
                                                tlmps.SetCurrentTLMFile(pptpath);
                                                tlmps.SetCurrentChartId(chartid);

                                                // Geometry and z-order are read now because the
                                                // original shape is deleted below.
                                                int zorder = pptShape.ZOrderPosition;
                                                float width = pptShape.Width;
                                                float height = pptShape.Height;
                                                float top = pptShape.Top;
                                                float left = pptShape.Left;
                                                string sTempImage;
                                                // GetTempFileName creates an empty file such as
                                                // "tmpA1B2.tmp". Cutting off the last three
                                                // characters and adding "bmp" gives "tmpA1B2.bmp",
                                                // and the .tmp file is removed at the end.
                                                sTempImage = Path.GetTempFileName();
                                                sTempImage = sTempImage.Remove(sTempImage.Length - 3, 3);

                                                sTempImage = sTempImage + "bmp";

                                                // Clears any earlier file with the same name before
                                                // the new image is written.
                                                if (File.Exists(sTempImage)) File.Delete(sTempImage);

                                                // Renders the image at 95% of the slide master's
                                                // height and its full width.
                                                tlmps.PublishImage(sTempImage, Pres.SlideMaster.Height * .95F, Pres.SlideMaster.Width, false);

                                                PowerPoint.Shape shp;
                                                // Passing true keeps auto-update on, and the new
                                                // DATETIME stamp prevents another rebuild until the
                                                // source file changes again. The original is a
                                                // picture, so the cleanup inside AddTlmChartImage
                                                // leaves it in place.
                                                shp = AddTlmChartImage(Sld, sTempImage, pptpath, chartid, true);

                                                // The new picture arrives at the corner at its
                                                // native size, so the original's saved geometry is
                                                // copied onto it.
                                                shp.Width = width;
                                                shp.Height = height;
                                                shp.Top = top;
                                                shp.Left = left;


                                                // The copy was added on top, so it is sent to the
                                                // back and stepped forward zorder times while the
                                                // original is still present. With the original at 3:
                                                // back puts the copy at 1 and the original at 4,
                                                // three steps put the copy at 4 just above the
                                                // original at 3, and deleting the original
                                                // leaves the copy at 3.
                                                shp.ZOrder(Microsoft.Office.Core.MsoZOrderCmd.msoSendToBack);

                                                for (int i = 0; i < zorder; i++)
                                                {
                                                    shp.ZOrder(Microsoft.Office.Core.MsoZOrderCmd.msoBringForward);
                                                }

                                                // The original is deleted only after the replacement
                                                // has taken its size, position and stacking place.
                                                pptShape.Delete();
                                                System.IO.File.Delete(sTempImage);
                                                // Deletes the empty .tmp file that GetTempFileName
                                                // created alongside the renamed bitmap path.
                                                System.IO.File.Delete(Path.ChangeExtension(sTempImage, "tmp"));

                                            }
                                            // The temporary control is disposed whether or not the
                                            // chart test passed.
                                            tlmps.Dispose();
                                            tlmps = null;
                                            
                                        }
                                    }
                                }
                                catch { }
                            }
                    }
                }
            }
            catch 
            {}
        }

        /// <summary>
        /// Before saving, the tags of every matching control are brought up to date, so the file on
        /// disk keeps the control's current settings.
        /// </summary>
        public void PPTEvents_PresentationSave(PowerPoint.Presentation Pres)
        {
            TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;

            foreach (PowerPoint.Slide Sld in Pres.Slides)
            {
                foreach (PowerPoint.Shape pptShape in Sld.Shapes)
                {
                    if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                        {
                            if (pptShape.OLEFormat.ObjectVerbs.Count == 0)
                            {
                                _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                                // Each tag is deleted and then added again, so it holds only the
                                // value read from the control.
                                pptShape.Tags.Delete("FOCUSEFFECT");
                                pptShape.Tags.Add("FOCUSEFFECT", _TLM.GetFocusEffect());
                                pptShape.Tags.Delete("STEPMODE");
                                pptShape.Tags.Add("STEPMODE", _TLM.GetStepMode());
                            }
                            // This also applies to controls with verbs and makes visible again any
                            // control hidden by SlideShowNextSlide.
                            pptShape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                            // Truncates the height after adding .07, just as PresentationOpen
                            // does.
                            pptShape.Height = (int)(pptShape.Height + .07);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every matching control in the active presentation is set to static image mode 0 when the
        /// show starts.
        /// </summary>
        public void PPTEvents_SlideShowBegin(PowerPoint.SlideShowWindow Wn)
        {
            TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;

            // The handle is taken before the slide loop, so the window it records is whichever was
            // in the foreground when the event fired.
            hWnd = GetForegroundWindow();

            foreach (PowerPoint.Slide Sld in Wn.Application.ActivePresentation.Slides)
            {
                foreach (PowerPoint.Shape pptShape in Sld.Shapes)
                {
                    if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                        {
                            if (pptShape.OLEFormat.ObjectVerbs.Count == 0)
                            {
                                _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                                _TLM.DrawStaticImage(0);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes what SlideShowNextSlide did: closes the document opened in each matching control,
        /// switches it to static image mode 1 and shows any control that was hidden.
        /// </summary>
        public void PPTEvents_SlideShowEnd(PowerPoint.Presentation Pres)
        {
            TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;

            foreach (PowerPoint.Slide Sld in Pres.Slides)
            {
                foreach (PowerPoint.Shape pptShape in Sld.Shapes)
                {
                    if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                        {
                            if (pptShape.OLEFormat.ObjectVerbs.Count == 0)
                            {
                                _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                                _TLM.CloseDocument();
                                _TLM.DrawStaticImage(1);
                                pptShape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles only the shapes of the slide now showing and resolves the source file again with
        /// the same three-step fallback as PresentationOpen. The broken and missing flags set at
        /// open then decide whether the live document is opened.
        /// </summary>
        private void PPTEvents_SlideShowNextSlide(PowerPoint.SlideShowWindow Wn)
        {
            try
            {

                PowerPoint.Presentation Pres;
                PowerPoint.Slide Sld;
                Pres = Wn.Application.ActivePresentation;
                Sld = Wn.View.Slide;
                TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;

                string szFilename = string.Empty;


                foreach (PowerPoint.Shape pptShape in Sld.Shapes)
                {
                    if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                        {
                            if (pptShape.OLEFormat.ObjectVerbs.Count == 0)
                            {
                                _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                                szFilename = pptShape.Tags["FILENAME"];
                                if (!FileExists(szFilename))
                                {
                                    szFilename = GetAltFileName(Pres.Path, szFilename);
                                    if (!FileExists(szFilename))
                                        szFilename = GetFileNameAsTLMZ(Pres.Path, szFilename);
                                }

                                _TLM.SetCurrentTLMFile(szFilename);
                                // An unrecognised or missing DRAWOBJECT value leaves the control's
                                // drawing mode unchanged.
                                string drawType = pptShape.Tags["DRAWOBJECT"];
                                if (drawType == "PLAYLIST")
                                    _TLM.SetDrawPlayList();
                                else if (drawType == "BOOKMARK")
                                    _TLM.SetDrawBookmark();
                                int chartid = System.Convert.ToInt32(pptShape.Tags["CHARTID"]);
                                _TLM.SetCurrentChartId(chartid);
                              
                                // A control flagged neither broken nor missing opens its document,
                                // and its window is given the show window captured in
                                // SlideShowBegin as parent.
                                if (!_TLM.IsChartBroken() && !_TLM.IsFileMissing())
                                {
                                    _TLM.OpenDocument();
                                    _TLM.SetParentWnd((int)hWnd);

                                }
                                else
                                {
 
                                    // A broken or missing control falls back to static image mode
                                    // 1 and the shape is hidden. Save and SlideShowEnd make it
                                    // visible again.
                                    _TLM.DrawStaticImage(1);
                                    _TLM.SetFocus((int)hWnd);
                                    _TLM.SetParentWnd((int)hWnd);
                                    pptShape.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends processing of the current slide and its message is shown to
                // the user.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            
        }
        /// <summary>
        /// Sets static image mode 0 on every matching control of one slide, as SlideShowBegin does
        /// for the whole presentation.
        /// </summary>
        public void DrawStaticImagesOnSlide(PowerPoint.Slide Sld)
        {
            TLMVIEWPRESENTATIONLib.TLMViewPresentation _TLM = null;

            foreach (PowerPoint.Shape pptShape in Sld.Shapes)
            {
                if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                {
                    if (pptShape.OLEFormat.ProgID == "TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")
                    {
                        if (pptShape.OLEFormat.ObjectVerbs.Count == 0)
                        {


                            _TLM = (TLMVIEWPRESENTATIONLib.TLMViewPresentation)pptShape.OLEFormat.Object;
                            _TLM.DrawStaticImage(0);
                        }
                    }
                }
            }
        }

    }
}//Namespace
