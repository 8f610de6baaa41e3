using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// An embedded resource (video; audio and animation are kinds of it) shown by its title; its
    /// content is the resource (CoursewareAnnotContentModel as JSON), its mark the kind's name.
    /// In the player a click opens it in the reader's resource player.
    /// </summary>
    public class MediaDragItem : CanvasDragItem
    {
        private readonly TextBlock _title = new TextBlock { Foreground = Brushes.White, FontSize = 18, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };

        public MediaDragItem()
            : this("视频", "\u25B6")
        {
        }

        protected MediaDragItem(string kindName, string glyph)
            : base(ElementType.Video)
        {
            Mark = kindName;
            var panel = new DockPanel { Background = new SolidColorBrush(Color.FromRgb(0x33, 0x3B, 0x4A)) };
            var icon = new TextBlock { Text = glyph, FontSize = 36, Foreground = Brushes.White, Margin = new Thickness(8), VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(icon, Dock.Left);
            panel.Children.Add(icon);
            panel.Children.Add(_title);
            Element = panel;
            Width = 260;
            Height = 90;
        }

        public CoursewareAnnotContentModel Data { get; private set; }

        public void Insert(CoursewareAnnotContentModel content)
        {
            Data = content;
            _title.Text = content?.Title;
        }

        protected override string SaveContent()
        {
            return JsonConvert.SerializeObject(Data);
        }

        protected override void LoadContent(string content)
        {
            Insert(string.IsNullOrEmpty(content) ? null : JsonConvert.DeserializeObject<CoursewareAnnotContentModel>(content));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A resource that has not entered yet is not there to click; the click is the
            // resource's, not a step of the player.
            if (!IsPlayer || Data == null || Opacity == 0)
            {
                base.OnMouseLeftButtonDown(e);
                return;
            }
            e.Handled = true;
            BaseBookReader.Instance.OpenNQRes(Data, true, Data.TextBookId);
        }
    }
}
