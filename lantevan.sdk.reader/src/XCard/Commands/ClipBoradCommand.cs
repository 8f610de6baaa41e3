using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lantevan.sdk.models.LessonData.Card;

namespace lantevan.sdk.reader.XCard.Commands
{
    /// <summary>
    /// Reads what the clipboard holds for a card: a copied element, or pictures.
    /// </summary>
    public class ClipBoradCommand
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// A card element copied as JSON text (an object with its Type and Content); null for
        /// other text or none.
        /// </summary>
        public EditorItem GetDragItemJson()
        {
            if (!Clipboard.ContainsText(TextDataFormat.UnicodeText)) return null;
            try
            {
                var json = JObject.Parse(Clipboard.GetText(TextDataFormat.UnicodeText));
                if (json["Type"] == null || json["Content"] == null) return null;
                return json.ToObject<EditorItem>();
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Pictures on the clipboard as files, joined by '*': a copied picture is written to a
        /// temporary PNG; copied picture files are taken as they are. Empty when there is none.
        /// </summary>
        public string GetImage()
        {
            if (Clipboard.ContainsFileDropList())
            {
                var files = Clipboard.GetFileDropList().Cast<string>()
                    .Where(p => ImageExtensions.Contains(Path.GetExtension(p).ToLowerInvariant())).ToList();
                if (files.Any()) return string.Join("*", files);
            }
            if (!Clipboard.ContainsImage()) return string.Empty;
            var image = Clipboard.GetImage();
            if (image == null) return string.Empty;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n") + ".png");
            using (var stream = File.Create(file))
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
            return file;
        }
    }
}
