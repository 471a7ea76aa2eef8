/*
 * A user attribute table filter view model with a single property choice and no system/user
 * switching. PropertyKey shows the display label of the UserAttributeHeaderKey named in
 * ObjectKey's property part. A chosen label is written back to ObjectKey as the enum name from
 * UserAttributeTableOptionViewModel's map.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// Widget.Filterに対応するコントロールVM
    /// </summary>
    public class UserAttributeTableFilterVM : TableFilterViewModel
    {

        public UserAttributeTableFilterVM(Filter filter) : base(filter)
        {
            PropertyKey = ObjectKey.Select(x => EnumKey2Label(AtWidget.PropertyFromObjectKey(x)))
                .ToReactiveProperty()
                .SetValidateAttributeEx(() => PropertyKey, this)
                .AddTo(CompositeDisposable);

            // Blank labels set ObjectKey to null. A label missing from the map also ends as null,
            // because Label2EnumKey returns null for it.
            PropertyKey.Subscribe(x => {
                if (!string.IsNullOrWhiteSpace(x))
                {
                    ObjectKey.Value = Label2EnumKey(x);
                }
                else
                {
                    ObjectKey.Value = null;
                }
            }).AddTo(CompositeDisposable);

            AddToHasErrors(PropertyKey.ObserveHasErrors);
        }

        protected string? Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return UserAttributeTableOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        protected bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && UserAttributeTableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }

        /// <summary>
        /// Parsing ignores case. A null or unparseable key yields null, which leaves PropertyKey
        /// empty and fails its Required check.
        /// </summary>
        protected string? EnumKey2Label(string enumKey)
        {
            if (!Enum.TryParse(enumKey ?? "", true, out UserAttributeHeaderKey propertyKey))
            {
                return null;
            }
            return UserAttributeTableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        /// <summary>
        /// コントロールが保持する項目名のプロパティキー
        /// </summary>
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> PropertyKey { get; }
    }
}
