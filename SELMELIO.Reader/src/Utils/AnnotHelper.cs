using System.Collections.Generic;
using IxlaNia;

namespace SELMELIO.Reader.Utils
{
    /// <summary>
    /// Finds and removes the annotations of one page by point, type and name. Page space has its
    /// origin at the bottom left, so an annotation's top lies above its bottom.
    /// </summary>
    public static class AnnotHelper
    {
        public static bool Contains(PDFAnnot annot, float x, float y)
        {
            return x >= annot.GetRectLeft() && x <= annot.GetRectRight() && y >= annot.GetRectBottom() && y <= annot.GetRectTop();
        }

        /// <summary>
        /// Removes the topmost annotation (the last drawn) under the point.
        /// </summary>
        public static bool RemoveAt(PDFPageAnnots annots, float x, float y)
        {
            for (int i = annots.GetAnnotsCount() - 1; i >= 0; i--)
            {
                PDFAnnot annot = annots.GetAnnot(i);
                if (annot != null && Contains(annot, x, y))
                {
                    annots.RemoveAnnot(annot);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every annotation of the given subtypes whose rectangle holds the point.
        /// </summary>
        public static bool RemoveContaining(PDFPageAnnots annots, List<string> subTypes, float x, float y)
        {
            List<PDFAnnot> found = new List<PDFAnnot>();
            for (int i = 0; i < annots.GetAnnotsCount(); i++)
            {
                PDFAnnot annot = annots.GetAnnot(i);
                if (annot != null && subTypes.Contains(annot.GetSubType()) && Contains(annot, x, y))
                {
                    found.Add(annot);
                }
            }
            found.ForEach(annots.RemoveAnnot);
            return found.Count > 0;
        }

        /// <summary>
        /// Removes the image annotation named with the resource id.
        /// </summary>
        public static bool RemoveImageByName(PDFPageAnnots annots, string name)
        {
            PDFAnnot annot = annots.GetAnnotByName(name);
            if (annot == null || annot.GetSubType() != "Image")
            {
                return false;
            }
            annots.RemoveAnnot(annot);
            return true;
        }
    }
}
