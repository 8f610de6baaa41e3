using System;
using System.Collections.Generic;
using IxlaNia;
using SELMELIO.Logs;
using SELMELIO.Models;
using PdfReader = SELMELIO.Reader.View.UserControls.Reader;
using SELMELIO.Utilities;

namespace SELMELIO.ZalreMex.Extensions
{
    /// <summary>
    /// The reader calls of the main window that the PDF reader (SELMELIO.Reader) names differently: page
    /// moves, zoom and refresh map onto its ActiveX API; the reader has no script engine, so
    /// scripts are only logged.
    /// </summary>
    public static class ReaderExtensions
    {
        /// <summary>Scrolls to the top-left corner of the page.</summary>
        public static void SetPdfPagePoint(this PdfReader reader, int pageIndex)
        {
            reader.GoToPagePos(pageIndex, 0, 0);
        }


        public static void ScrollToPageByPageIndex(this PdfReader reader, int pageIndex)
        {
            reader.GoToPage(pageIndex);
        }

        public static void ShowPageView(this PdfReader reader, int pageIndex)
        {
            reader.GoToPage(pageIndex);
        }

        public static void RefreshPage(this PdfReader reader, int pageIndex)
        {
            reader.Refresh();
        }

        /// <summary>The 1-based number of the page under a point of the viewer, 0 when there is none.</summary>
        public static int GetPageNumberByPoint(this PdfReader reader, System.Drawing.Point point)
        {
            int pageIndex = -1;
            float x = 0, y = 0;
            try
            {
                if (reader.ConvertClientCoordToPageCoord(point, ref pageIndex, ref x, ref y) && pageIndex >= 0)
                {
                    return pageIndex + 1;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("GetPageNumberByPoint:" + ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Removes from a page the annotations of a user resource (contents are an
        /// AnnotContentModel with an Id) whose ResType is not in keepResTypes, and every
        /// annotation whose subtype or Yhlx is in types.
        /// </summary>
        public static int DelAllAnnotsByPage(this PdfReader reader, int pageIndex, List<string> types, List<int> keepResTypes)
        {
            PDFPageAnnots annots = reader.GetPageAnnots(pageIndex);
            if (annots == null)
            {
                return 0;
            }
            var json = new JsonHelper();
            var found = new List<PDFAnnot>();
            for (int i = 0; i < annots.GetAnnotsCount(); i++)
            {
                PDFAnnot annot = annots.GetAnnot(i);
                if (annot == null)
                {
                    continue;
                }
                if (types != null && types.Contains(annot.GetSubType()))
                {
                    found.Add(annot);
                    continue;
                }
                AnnotContentModel content = null;
                try
                {
                    content = json.JsonsDeserialize<AnnotContentModel>(annot.GetContents());
                }
                catch
                {
                }
                if (content == null || string.IsNullOrEmpty(content.Id))
                {
                    continue;
                }
                if ((types != null && content.Yhlx != null && types.Contains(content.Yhlx))
                    || keepResTypes == null || !keepResTypes.Contains(content.ResType))
                {
                    found.Add(annot);
                }
            }
            found.ForEach(annots.RemoveAnnot);
            return found.Count;
        }

        /// <summary>The PDF reader runs no scripts; the call is logged and dropped.</summary>
        public static void ExecuteJsAsync(this PdfReader reader, string script)
        {
            LogHelper.Instance.Info("reader script not run: " + script);
        }
    }
}
