/*
 * Two-way WPF converter that gives true when a bound enum value equals the member named by the
 * converter parameter, and turns true back into that member, as for radio buttons sharing one enum
 * property.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AtUI
{
    public class BoolToEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var param = parameter as string;
            if (param == null) return DependencyProperty.UnsetValue;

            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            // Compares as int, e.g. a value of Mode.B (1) with parameter "B" gives true, and with
            // "A" gives false.
            return (int)Enum.Parse(value.GetType(), param) == (int)value;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // Returning UnsetValue for false leaves the source unchanged when a button is
            // unchecked.
            if ((bool)value == false) return DependencyProperty.UnsetValue;

            var param = parameter as string;
            if (param == null) return DependencyProperty.UnsetValue;

            return Enum.Parse(targetType, param);
        }
    }
}
