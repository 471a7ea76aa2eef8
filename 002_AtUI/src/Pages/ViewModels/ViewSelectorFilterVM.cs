/*
 * A view selector filter view model that gives the switching base class ViewSelectorPropertyKey
 * conversions based on ViewSelectorOptionViewModel's display-name maps.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using System;
using System.ComponentModel.DataAnnotations;


namespace AtUI.Pages.ViewModels
{
    public class ViewSelectorFilterVM : SwitchTableFilterViewModel
    {
        public ViewSelectorFilterVM(Filter filter) : base(filter) { }

        protected override string Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return ViewSelectorOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        protected override string EnumKey2Label(string enumKey)
        {
            if (!Enum.TryParse(enumKey ?? "", true, out ViewSelectorPropertyKey propertyKey))
            {
                return null;
            }
            return ViewSelectorOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        /// <summary>
        /// A label is valid only when it is non-null and a key of the display-name map.
        /// Label2EnumKey relies on this check to return null instead of looking up a missing key.
        /// </summary>
        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && ViewSelectorOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }
    }
}
