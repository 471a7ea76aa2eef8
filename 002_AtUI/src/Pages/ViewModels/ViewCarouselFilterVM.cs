/*
 * A carousel filter view model that gives the switching base class ViewCarouselPropertyKey
 * conversions based on ViewCarouselTableOptionViewModel's display-name maps.
 */
using AtFormula.AtDataModel;
using AtFormula;
using AtUI.Pages.ViewModels;
using Reactive.Bindings;
using System;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels
{
    public class ViewCarouselFilterVM : SwitchTableFilterViewModel
    {

        public ViewCarouselFilterVM(Filter filter) : base (filter) { }


        protected override string Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return ViewCarouselTableOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        /// <summary>
        /// Case-insensitive parse of the enum name. Null input becomes an empty string, fails to
        /// parse, and returns null.
        /// </summary>
        protected override string EnumKey2Label(string enumKey)
        {
            if (!System.Enum.TryParse(enumKey ?? "", true, out ViewCarouselPropertyKey propertyKey))
            {
                return null;
            }
            return ViewCarouselTableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && ViewCarouselTableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }
    }
}
