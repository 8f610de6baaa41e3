using System.Collections.Generic;
using System.Linq;
using IxlaNia;
using SELMELIO.Reader.Utils;
using Xunit;

namespace SELMELIO.Reader.Tests
{
    public class AnnotHelperTests
    {
        /// <summary>
        /// A page's annotations as the control keeps them: drawn in list order.
        /// </summary>
        private class Page : PDFPageAnnots
        {
            public readonly List<PDFAnnot> Annots = new List<PDFAnnot>();

            public Page Add(string name, string subType, float left, float top, float right, float bottom)
            {
                Annots.Add(new Annot { Name = name, SubType = subType, L = left, T = top, R = right, B = bottom });
                return this;
            }

            public string[] Names => Annots.Select(a => a.Name).ToArray();
            public int GetAnnotsCount() => Annots.Count;
            public PDFAnnot GetAnnot(int index) => Annots[index];
            public PDFAnnot GetAnnotsAt(int index) => Annots[index];
            public PDFAnnot GetLTAnnot(int index) => Annots[index];
            public void ReleaseLTAnnot(PDFAnnot annot) { }
            public PDFAnnot GetAnnotByName(string name) => Annots.FirstOrDefault(a => a.Name == name);
            public int GetAnnotIndex(PDFAnnot annot) => Annots.IndexOf(annot);
            public PDFAnnot AddAnnot(object refAnnot, string subType, float left, float top, float right, float bottom) => null;
            public void RemoveAnnot(PDFAnnot annot) => Annots.Remove(annot);
        }

        private class Annot : PDFAnnot
        {
            public string SubType;
            public float L, T, R, B;
            public bool Hidden { get; set; }
            public bool Locked { get; set; }
            public string Name { get; set; }
            public string Author { get; set; }
            public string Subject { get; set; }
            public string Description { get; set; }
            public short Thickness { get; set; }
            public int BorderStyle { get; set; }
            public int Opacity { get; set; }
            public uint Color { get; set; }
            public uint FillColor { get; set; }
            public new int GetType() => 0;
            public string GetSubType() => SubType;
            public string GetContents() => null;
            public void SetContents(string contents) { }
            public string GetPrivateFlag() => null;
            public void SetPrivateFlag(string flag) { }
            public int GetRect(ref float left, ref float top, ref float right, ref float bottom) => 0;
            public void SetRect(float left, float top, float right, float bottom) { }
            public float GetRectLeft() => L;
            public float GetRectTop() => T;
            public float GetRectRight() => R;
            public float GetRectBottom() => B;
            public void SetImage(string imagePath) { }
            public void SetVertices(float[] points) { }
            public void SetLinkFile(string filePath, int linkType) { }
            public void SetMediaPoster(string posterPath) { }
            public void SetStartingPoint(float x, float y) { }
            public void SetEndingPoint(float x, float y) { }
            public void ResetAppearanceStream() { }
        }

        [Fact]
        public void ThePointRemovesOnlyTheTopmostAnnotationUnderIt()
        {
            Page page = new Page().Add("below", "Ink", 0, 100, 100, 0).Add("above", "Ink", 50, 100, 150, 0).Add("beside", "Ink", 200, 100, 300, 0);

            Assert.True(AnnotHelper.RemoveAt(page, 60, 50));
            Assert.Equal(new[] { "below", "beside" }, page.Names);
            Assert.False(AnnotHelper.RemoveAt(page, 160, 50));
            Assert.False(AnnotHelper.RemoveAt(page, 60, 120));
        }

        [Fact]
        public void TheEraserOnAnImageRemovesTheListedTypesHoldingThePoint()
        {
            Page page = new Page().Add("image", "Image", 0, 100, 100, 0).Add("ink", "Pencil", 10, 90, 90, 10)
                .Add("line", "Line", 10, 90, 90, 10).Add("far", "Pencil", 200, 300, 300, 200);

            Assert.True(AnnotHelper.RemoveContaining(page, new List<string> { "Pencil", "Line" }, 50, 50));
            Assert.Equal(new[] { "image", "far" }, page.Names);
            Assert.False(AnnotHelper.RemoveContaining(page, new List<string> { "Pencil" }, 50, 50));
        }

        [Fact]
        public void AUserResourceIsRemovedByItsImageName()
        {
            Page page = new Page().Add("res1", "Image", 0, 10, 10, 0).Add("res2", "Ink", 0, 10, 10, 0);

            Assert.False(AnnotHelper.RemoveImageByName(page, "res2"));
            Assert.False(AnnotHelper.RemoveImageByName(page, "missing"));
            Assert.True(AnnotHelper.RemoveImageByName(page, "res1"));
            Assert.Equal(new[] { "res2" }, page.Names);
        }
    }
}
