// Stand-in for the ActiveX timeline control (TLMViewPresentation, the object a slide's control holds,
// and AxTLMViewPresentation, its Windows Forms wrapper), which can't be had here. Its file is this
// stand-in's own plain text, .tlm or .tlmz alike: line 1 "TLM <version>", then one line per
// bookmark, "<chart id> <name>". It keeps its state and shows it with ToString().
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TLMVIEWPRESENTATIONLib
{
    [ProgId("TLMVIEWPRESENTATION.TLMViewPresentationCtrl.1")]
    public class TLMViewPresentation : Control
    {
        // The newest file version this control reads.
        public const int Version = 400;

        private string file = "", focusEffect = "", stepMode = "", drawMode = "", document = "closed";
        private int chartId, staticImage = -1, parentWnd = -1, focusWnd = -1;
        private bool broken, missing;

        // The file's lines, or null when it can't be read or is no timeline file.
        private static string[] Read(string fileName)
        {
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                int version;
                string[] first = lines[0].Split(' ');
                return first.Length == 2 && first[0] == "TLM" && int.TryParse(first[1], out version) ? lines : null;
            }
            catch
            {
                return null;
            }
        }

        private static string[] Bookmark(string fileName, int index)
        {
            string[] lines = Read(fileName);
            return lines != null && index >= 0 && index + 1 < lines.Length ? lines[index + 1].Split(new[] { ' ' }, 2) : null;
        }

        // The name of the file's bookmark with that chart id, or null when it has none.
        private static string ChartName(string fileName, int id)
        {
            return (Read(fileName) ?? new string[1]).Skip(1).Select(l => l.Split(new[] { ' ' }, 2)).Where(b => b[0] == id.ToString()).Select(b => b.Length > 1 ? b[1] : "").FirstOrDefault();
        }

        public string SelectFileDlg()
        {
            using (var dlg = new OpenFileDialog { Filter = "Timeline files (*.tlm;*.tlmz)|*.tlm;*.tlmz" })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return "";
                return file = dlg.FileName;
            }
        }

        public bool TestTLMFile(string fileName) { return Read(fileName) != null; }

        public int GetTLMFileVersion(string fileName)
        {
            string[] lines = Read(fileName);
            return lines == null ? 0 : int.Parse(lines[0].Split(' ')[1]);
        }

        public string ValidateTLMVersion(string fileName)
        {
            return GetTLMFileVersion(fileName) <= Version ? "" : "This file was made by a newer version of the timeline application.";
        }

        public int GetNumberBookmarks()
        {
            string[] lines = Read(file);
            return lines == null ? 0 : lines.Length - 1;
        }

        public string GetBookmarkName(int index)
        {
            string[] bookmark = Bookmark(file, index);
            return bookmark == null ? "" : bookmark[1];
        }

        public int GetChartID(int index)
        {
            string[] bookmark = Bookmark(file, index);
            return bookmark == null ? 0 : int.Parse(bookmark[0]);
        }

        public bool TestChart(string fileName, int id)
        {
            return ChartName(fileName, id) != null;
        }

        public void SetCurrentTLMFile(string fileName) { file = fileName; }
        public void SetCurrentChartId(int id) { chartId = id; }

        // Writes a BMP of that size showing the current chart's name and id.
        public void PublishImage(string fileName, float height, float width, bool flag)
        {
            string name = ChartName(file, chartId);
            using (var image = new Bitmap((int)width, (int)height))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.DrawString(name + " (chart " + chartId + ")", SystemFonts.DefaultFont, Brushes.Black, 10, 10);
                image.Save(fileName, ImageFormat.Bmp);
            }
        }

        public void SetFocusEffect(string effect) { focusEffect = effect; }
        public string GetFocusEffect() { return focusEffect; }
        public void SetStepMode(string mode) { stepMode = mode; }
        public string GetStepMode() { return stepMode; }
        public void DrawStaticImage(int mode) { staticImage = mode; }
        public void SetDrawPlayList() { drawMode = "playlist"; }
        public void SetDrawBookmark() { drawMode = "bookmark"; }
        public void SetBroken(bool value) { broken = value; }
        public bool IsChartBroken() { return broken; }
        public void SetFileMissing(bool value) { missing = value; }
        public bool IsFileMissing() { return missing; }
        public void OpenDocument() { document = "open"; }
        public void CloseDocument() { document = "closed"; }
        public void SetParentWnd(int hWnd) { parentWnd = hWnd; }
        public void SetFocus(int hWnd) { focusWnd = hWnd; }

        public override string ToString()
        {
            return string.Format("file={0} chart={1} draw={2} focus={3} step={4} static={5} document={6} broken={7} missing={8} parent={9} focuswnd={10}",
                file, chartId, drawMode, focusEffect, stepMode, staticImage, document, broken, missing, parentWnd, focusWnd);
        }
    }
}

namespace AxTLMVIEWPRESENTATIONLib
{
    // The Windows Forms wrapper of the control: the same members, on a Control.
    public class AxTLMViewPresentation : TLMVIEWPRESENTATIONLib.TLMViewPresentation { }
}
