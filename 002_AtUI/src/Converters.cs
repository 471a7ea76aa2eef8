/*
 * Two WPF value converters for bindings. TextCaseConverter maps each TextCaseType member to a
 * display label and turns those labels back into members. For anything it does not recognise, it
 * returns DependencyProperty.UnsetValue so the binding falls back instead of failing.
 * WidgetTypeConverter is one-way: it turns a WidgetType into Visible or Collapsed, depending on
 * whether that type appears in a WidgetType array passed as the converter parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;
using AtFormula;

namespace AtUI
{
    /// <summary>
    /// Declares the source and target types for WPF tooling; the attribute does not restrict what
    /// Convert accepts.
    /// </summary>
    [ValueConversion(typeof(TextCaseType), typeof(string))]

    public class TextCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TextCaseType converted)
            {
                switch (converted)
                {
                    case TextCaseType.AsIs:
                        return "As-is (in input)";
                    case TextCaseType.CapitalizeEachWord:
                        return "Capitalize Each Word";
                    case TextCaseType.Lowercase:
                        return "lowercase";
                    case TextCaseType.Uppercase:
                        return "UPPERCASE";
                    case TextCaseType.Sentence:
                        return "Sentence case";
                    default: break;
                }
            }
            // Non-TextCaseType values and members without a case give UnsetValue, so the binding
            // uses its fallback value.
            return DependencyProperty.UnsetValue;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is exact and case-sensitive, so "Lowercase" or a label with extra spaces
            // returns UnsetValue.
            if (value is string converted)
            {
                switch (converted)
                {
                    // ConvertBack accepts both the input and the DataSource wording for AsIs, but
                    // Convert only produces the input wording, so "As-is (in DataSource)"
                    // round-trips to "As-is (in input)".
                    case "As-is (in input)":
                    case "As-is (in DataSource)":
                        return TextCaseType.AsIs;
                    case "Capitalize Each Word":
                        return TextCaseType.CapitalizeEachWord;
                    case "lowercase":
                        return TextCaseType.Lowercase;
                    case "UPPERCASE":
                        return TextCaseType.Uppercase;
                    case "Sentence case":
                        return TextCaseType.Sentence;
                    default: break;
                }
            }
            return DependencyProperty.UnsetValue;
        }
    }

    public class WidgetTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The allowed widget types come from the binding's ConverterParameter, read as a
            // WidgetType array.
            var widgetTypes = parameter as WidgetType[];
            var current = (WidgetType)value;
            if (value != null)
            {
                // The element is Visible only when the bound type equals one of the array entries;
                // otherwise it is Collapsed, so it takes no layout space rather than merely being
                // hidden.
                return widgetTypes.Any(t => t == current)? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                var visible = false;
                if (value is bool boolValue)
                {
                    visible = boolValue;
                }
                else if (value is bool?)
                {
                    var nullable = (bool?)value;
                    visible = nullable.HasValue ? nullable.Value : false;
                }

                if(parameter as string == "inverse")
                {
                    return visible ? Visibility.Collapsed : Visibility.Visible; 
                }
                return visible? Visibility.Visible : Visibility.Collapsed;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: any attempt to write a value back from the target throws.
            throw new NotSupportedException();
        }
    }
}
