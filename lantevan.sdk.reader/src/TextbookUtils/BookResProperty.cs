/*
 * Defines a WPF attached property so that any DependencyObject can carry a BookResAnalyticsData
 * value, read and written through the static GetAnalyticsData and SetAnalyticsData accessors.
 */
using lantevan.sdk.models;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.TextbookUtils
{
	public class BookResProperty
	{
		/// <summary>
		/// Registered with FrameworkElement as owner and empty metadata, so an element never given
		/// a value returns null from the getter.
		/// </summary>
		public static readonly DependencyProperty AnalyticsDataProperty = DependencyProperty.RegisterAttached("AnalyticsData", typeof(BookResAnalyticsData), typeof(FrameworkElement), new PropertyMetadata());
		public static BookResAnalyticsData GetAnalyticsData(DependencyObject obj)
		{
			return (BookResAnalyticsData)obj.GetValue(AnalyticsDataProperty);
		}

		public static void SetAnalyticsData(DependencyObject obj, BookResAnalyticsData value)
		{
			obj.SetValue(AnalyticsDataProperty, value);
		}
	}
}
