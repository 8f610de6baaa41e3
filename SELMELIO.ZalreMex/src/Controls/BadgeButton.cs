using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.Controls
{
    /// <summary>
    /// A button with a count badge (the sync button shows the resources still to transfer);
    /// 0 hides the badge. The style draws the badge from BadgeValue and HasBadge.
    /// </summary>
    public class BadgeButton : Button
    {
        public static readonly DependencyProperty BadgeValueProperty =
            DependencyProperty.Register("BadgeValue", typeof(int), typeof(BadgeButton),
                new PropertyMetadata(0, (d, e) => d.SetValue(HasBadgePropertyKey, (int)e.NewValue > 0)));

        private static readonly DependencyPropertyKey HasBadgePropertyKey =
            DependencyProperty.RegisterReadOnly("HasBadge", typeof(bool), typeof(BadgeButton), new PropertyMetadata(false));

        public static readonly DependencyProperty HasBadgeProperty = HasBadgePropertyKey.DependencyProperty;

        public int BadgeValue
        {
            get { return (int)GetValue(BadgeValueProperty); }
            set { SetValue(BadgeValueProperty, value); }
        }

        public bool HasBadge
        {
            get { return (bool)GetValue(HasBadgeProperty); }
        }
    }
}
