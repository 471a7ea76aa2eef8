/*
 * A BoM table column view model with system/user property switching. It converts between display
 * names and BoMPropertyKey values using BoMTableOptionViewModel's maps. When a column is created
 * without a property, it is given one that the other columns do not already use.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Reactive.Bindings;
using static AtFormula.AtWidget;
using AtFormula.AtDataModel;

using AtFormula;

namespace AtUI.Pages.ViewModels
{
    public class BoMTableColumn : SwitchColumnViewModel
    {
        public BoMTableColumn(Column column) : base(column) {
            // Selects the first name in PropertyKeys whose system object key is not held by
            // another column of the same table. _model is excluded so that this column's own key
            // is ignored. Example: names [A, B, C] with A taken elsewhere gives B. When every name
            // is taken, value is null and the first name is used even though another column
            // already has it. Setting PropertyKey also writes ObjectKey through the base
            // subscription.
            if (PropertyKey.Value == null) {
                string? value = BoMTableOptionViewModel.PropertyKeys.FirstOrDefault(x => 
                       _model.TableContents.Columns
                    .Where(y => y != _model)
                    .Select(z => z.ObjectKey)
                    .Contains(AtFormula.AtWidget.ToSystemObjectKey(Label2EnumKey(x))) is false
                    );
                PropertyKey.Value =  value ?? BoMTableOptionViewModel.PropertyKeys.First();
            }
        }

        /// <summary>
        /// An unknown label returns null; a known label returns the enum member name.
        /// </summary>
        protected override string? Label2EnumKey(string label)
        {
            if(!IsValidPropertyKey(label))
            {
                return null;
            }
            return BoMTableOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }
        protected override string? EnumKey2Label(string enumKey)
        {
            if (!System.Enum.TryParse(enumKey ?? "", true, out BoMPropertyKey propertyKey))
            {
                return null;
            }
            return BoMTableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && BoMTableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }

        protected override ColumnViewModel GetColumnVM(Column column)
        {
            return (VMPool.Get<Column, BoMTableColumn>(column));
        }
    }
}
