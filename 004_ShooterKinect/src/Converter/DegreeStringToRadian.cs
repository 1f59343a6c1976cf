/*
 * Binding converter that turns a degree string into a radian value through
 * Extensions.ToRadianFromDegreeString, and a float back into a degree string.
 */
using System;
using System.Windows.Data;

namespace ShooterKinect.Converter
{
    public class DegreeStringToRadian : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                return Extensions.ToRadianFromDegreeString(value as string);
            }
            // Any non-string input, null included, yields a boxed int 0 rather than a float.
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is float)
            {
                return Extensions.ToDegreeString((float)value);
            }
            // Only a boxed float converts back; a double or any other type gives an empty string.
            return "";
        }

        #endregion
    }
}
