/*
 * A BoM table filter view model that gives the switching base class BoMPropertyKey conversions
 * based on BoMTableOptionViewModel's display-name maps.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using System;
using System.ComponentModel.DataAnnotations;
using static AtFormula.AtWidget;

namespace AtUI.Pages.ViewModels
{
    public class BoMTableFilterVM : SwitchTableFilterViewModel
    {
        public BoMTableFilterVM(Filter filter) : base(filter) { }


        /// <summary>
        /// A label missing from the map yields null rather than an exception; a valid label yields
        /// the enum member name.
        /// </summary>
        protected override string Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return BoMTableOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        protected override string EnumKey2Label(string enumKey)
        {
            // A null key is parsed as an empty string, which fails and returns null. Matching
            // ignores case.
            if (!Enum.TryParse(enumKey ?? "", true, out BoMPropertyKey propertyKey))
            {
                return null;
            }
            return BoMTableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && BoMTableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }

    }
}
