using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    /// <summary>"No record found." once a list has loaded empty; "" while it is null (loading) or has items.</summary>
    public class ValueConverterListViewNoRecordText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable list && !list.GetEnumerator().MoveNext() ? "No record found." : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
