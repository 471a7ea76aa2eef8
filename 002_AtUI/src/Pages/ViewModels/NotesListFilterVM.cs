/*
 * A notes list filter view model that gives the switching base class NotesListPropertyKey
 * conversions based on ListOptionViewModel's display-name maps.
 */
using AtFormula.AtDataModel;
using AtFormula;
using AtUI.Pages.ViewModels;
using Reactive.Bindings;
using System;


namespace AtUI.Pages.ViewModels
{
    public class NotesListFilterVM : SwitchTableFilterViewModel
    {

        public NotesListFilterVM(Filter filter) : base (filter) { }


        /// <summary>
        /// Returns the enum member name for a known label and null for any label not in the map.
        /// </summary>
        protected override string Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return ListOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        protected override string EnumKey2Label(string enumKey)
        {
            // Matching ignores case. A null key is treated as an empty string, fails to parse, and
            // returns null.
            if (!System.Enum.TryParse(enumKey ?? "", true, out NotesListPropertyKey propertyKey))
            {
                return null;
            }
            return ListOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && ListOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }
    }
}
