using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    /// <summary>Shows the "no record" label: true once a list has loaded empty; false while it is null (loading) or has items.</summary>
    public class ValueConverterListViewDataSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable list && !list.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
