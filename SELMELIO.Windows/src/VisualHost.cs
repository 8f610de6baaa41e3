/*
 * Hosts a single ruler visual as the element's only visual child. The controls set RulerVisual,
 * then call Init to make it the sole child, then call UpDataDrawing to apply Padding as the
 * visual's margin and redraw. A clip matching the element's actual size is rebuilt on each size
 * change.
 */
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    public class VisualHost : FrameworkElement
    {
        public BasicGraduationRulerVisual RulerVisual
        {
            get => (BasicGraduationRulerVisual)GetValue(RulerVisualProperty);
            set => SetValue(RulerVisualProperty, value);
        }

        public static readonly DependencyProperty RulerVisualProperty =
            DependencyProperty.Register(nameof(RulerVisual), typeof(BasicGraduationRulerVisual),
                typeof(VisualHost), new PropertyMetadata(null));

        private readonly VisualCollection _children;

        /// <summary>
        /// WPF enumerates visual children through this count and GetVisualChild, which is how the
        /// hosted visual gets rendered.
        /// </summary>
        protected override int VisualChildrenCount => _children.Count;

        public VisualHost()
        {
            _children = new VisualCollection(this);

            // Rebuilds the clip at each resize so drawing outside the element's bounds is hidden.
            SizeChanged += (s, e) => { ClipToBound() ; };
            UseLayoutRounding = true;
            SnapsToDevicePixels = true;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _children[index];
        }

        public void Init()
        {
            // With no visual set, the existing children are left untouched.
            if (RulerVisual == null)
                return;
            _children.Clear();
            _children.Add(RulerVisual);
        }

        #region Padding 属性

        public static readonly DependencyProperty PaddingProperty =
            DependencyProperty.Register(nameof(Padding), typeof(Thickness),
                typeof(VisualHost), new PropertyMetadata(new Thickness(0d)));

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        #endregion


        public void UpDataDrawing()
        {
            if (RulerVisual == null)
                return;
            // Padding is copied into the visual's Margin before Draw so the redraw uses it.
            RulerVisual.Margin = Padding;
            RulerVisual.Draw();
            
            InvalidateVisual();
        }

        private void ClipToBound()
        {
            Clip = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
        }


    }
}
