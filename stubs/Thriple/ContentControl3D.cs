// Stand-in for Thriple's ContentControl3D (not served by any registry here): a control with a
// front (Content) and a back (BackContent) that Rotate turns over. The turn is drawn flat, as a
// horizontal squeeze to the edge and open again, not in 3D.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Thriple.Controls
{
    /// <summary>
    /// Shows Content while the front is in view and BackContent after a Rotate.
    /// </summary>
    public class ContentControl3D : ContentControl
    {
        public static readonly DependencyProperty BackContentProperty =
            DependencyProperty.Register("BackContent", typeof(object), typeof(ContentControl3D), new PropertyMetadata(null, OnSideChanged));

        public static readonly DependencyProperty IsFrontInViewProperty =
            DependencyProperty.Register("IsFrontInView", typeof(bool), typeof(ContentControl3D), new PropertyMetadata(true, OnSideChanged));

        /// <summary>
        /// Marks an element as the front (true) or back (false) side of its control.
        /// </summary>
        public static readonly DependencyProperty IsOnFrontSideProperty =
            DependencyProperty.RegisterAttached("IsOnFrontSide", typeof(bool?), typeof(ContentControl3D), new PropertyMetadata(null));

        public static void SetIsOnFrontSide(DependencyObject element, bool? value)
        {
            element.SetValue(IsOnFrontSideProperty, value);
        }

        private ContentPresenter _presenter;
        private readonly ScaleTransform _scale = new ScaleTransform(1, 1);

        public ContentControl3D()
        {
            Template = new ControlTemplate(typeof(ContentControl3D))
            {
                VisualTree = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Side")
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _presenter = GetTemplateChild("PART_Side") as ContentPresenter;
            if (_presenter != null)
            {
                _presenter.RenderTransformOrigin = new Point(0.5, 0.5);
                _presenter.RenderTransform = _scale;
            }
            ShowSide();
        }

        public object BackContent
        {
            get { return GetValue(BackContentProperty); }
            set { SetValue(BackContentProperty, value); }
        }

        public bool IsFrontInView
        {
            get { return (bool)GetValue(IsFrontInViewProperty); }
            set { SetValue(IsFrontInViewProperty, value); }
        }

        /// <summary>
        /// Seconds one turn takes.
        /// </summary>
        public double AnimationLength { get; set; } = 0.5;

        /// <summary>
        /// Turns the control over: the side in view closes to the middle and the other opens.
        /// </summary>
        public void Rotate()
        {
            var half = TimeSpan.FromSeconds(AnimationLength / 2);
            var close = new DoubleAnimation(1, 0, half);
            close.Completed += (s, e) =>
            {
                IsFrontInView = !IsFrontInView;
                _scale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0, 1, half));
            };
            _scale.BeginAnimation(ScaleTransform.ScaleXProperty, close);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            ShowSide();
        }

        private static void OnSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentControl3D)d).ShowSide();
        }

        private void ShowSide()
        {
            var side = IsFrontInView ? Content : BackContent;
            if (side is DependencyObject element)
            {
                SetIsOnFrontSide(element, IsFrontInView);
            }
            if (_presenter != null)
            {
                _presenter.Content = side;
            }
        }
    }
}
