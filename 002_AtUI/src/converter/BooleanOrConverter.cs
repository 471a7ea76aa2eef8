/*
 * Multi-binding converter that ORs its inputs. It returns true at the first true value and false
 * otherwise, and it does not support converting back.
 */
using System;
using System.Windows.Data;

namespace AtUI.converter
{
    /// <summary>
    ///     複数のbool値を判定し、すべてfalseならfalseを、ひとつでもtrueならtrueを返す。
    /// </summary>
    public class BooleanOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (var item in values)
            {
                // Each value is cast to bool, and an empty array skips the loop and yields false.
                if ((bool)item)
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
