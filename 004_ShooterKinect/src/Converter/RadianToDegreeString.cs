/*
 * Binding converter that shows a float radian value as a degree string and turns an edited string
 * back into radians, both through the shared Extensions helpers.
 */
#region namespaces

using System;
using System.Globalization;
using System.Windows.Data;
using SharedCode;

#endregion

namespace ShooterKinect.Converter
{
    /// <summary>
    /// Converts a radian value to a degree string and back.
    /// </summary>
    public class RadianToDegreeString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is float)
                return Extensions.ToDegreeString((float)value);
            // Input that is not a float, null included, shows as an empty string.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
                return Extensions.ToRadianFromDegreeString(value as string);
            return 0;
        }
    }
}
