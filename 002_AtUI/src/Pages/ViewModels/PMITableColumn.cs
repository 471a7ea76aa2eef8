/*
 * A PMI table column view model that adds two behaviours to the system/user switching base. Every
 * PropertyKey change recomputes the model's ShowInfo flag. ReflectPropertyKey hides or restores
 * the chosen system property according to which PMIPropertyKey values are applicable. The hidden
 * label is kept in the _systemPropertyBackup field, which the base class also uses.
 */
using AtFormula;
using AtFormula.AtDataModel;
using static AtFormula.AtWidget;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtUI.Pages.ViewModels
{
    public class PMITableColumn : SwitchColumnViewModel
    {
        public PMITableColumn(Column column) : base (column)
        {
            // ShowInfo プロパティの同期
            PropertyKey.Subscribe(x =>
            {
                // While AtFormula.Instance.LoadingFormula is true, the model's ShowInfo is left
                // unchanged. This includes the call made on subscription with the current value.
                if (!AtFormula.AtFormula.Instance.LoadingFormula)
                {
                    // ShowInfo is true only for a non-blank system-mode label that maps to
                    // PMIPropertyKey.Attributes.
                    _model.ShowInfo = !string.IsNullOrWhiteSpace(x) && !IsUserProperty.Value &&
                        PMITableOptionViewModel.DispNameToPropertyKeyMap[x] == PMIPropertyKey.Attributes;
                }
            }).AddTo(CompositeDisposable);
        }


        protected override string Label2EnumKey(string label)
        {
            if (!IsValidPropertyKey(label))
            {
                return null;
            }
            return PMITableOptionViewModel.DispNameToPropertyKeyMap[label].ToString();
        }

        protected override string EnumKey2Label(string enumKey)
        {
            if (!System.Enum.TryParse(enumKey ?? "", true, out PMIPropertyKey propertyKey))
            {
                return null;
            }
            return PMITableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string propertyKey)
        {
            return propertyKey != null && PMITableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }

        protected override ColumnViewModel GetColumnVM(Column column)
        {
            return (VMPool.Get<Column, PMITableColumn>(column));
        }


        /// <summary>
        /// 適用できる属性が設定状態であるかを変更する。
        /// 設定状態：application属性（適用見出し）が含まれている状態
        /// 未設定状態：application属性（適用見出し）が含まれていない状態
        /// </summary>
        /// <param name="applicablePropertyKeys"></param>
        public void ReflectPropertyKey(IEnumerable<PMIPropertyKey> applicablePropertyKeys)
        {
            if (IsUserProperty.Value)
            {
                // 適用見出し条件によらない
                return;
            }

            // A selected label whose key is not applicable is cleared and backed up. When nothing
            // is selected, the backed-up label returns once its key is applicable again. Example:
            // label X maps to key K. A call with {} clears X and backs it up; a later call with
            // {K} restores X.
            if (!string.IsNullOrWhiteSpace(PropertyKey.Value))
            {
                if (!applicablePropertyKeys.Contains(PMITableOptionViewModel.DispNameToPropertyKeyMap[PropertyKey.Value]))
                {
                    ClearAndBackUpDisplayProperty();
                }
            } else
            {
                if (_systemPropertyBackup is not null && applicablePropertyKeys.Contains(PMITableOptionViewModel.DispNameToPropertyKeyMap[_systemPropertyBackup]))
                {
                    RestoreDisplayProperty();
                }
            }
        }
        /// <summary>
        /// Clearing PropertyKey also sets ObjectKey to null through the base subscription.
        /// IsUserProperty ignores null keys, so the mode stays system.
        /// </summary>
        private void ClearAndBackUpDisplayProperty()
        {
            if (PropertyKey.Value != null)
            {
                _systemPropertyBackup = PropertyKey.Value;
            }
            PropertyKey.Value = null;
        }
        private void RestoreDisplayProperty()
        {
            PropertyKey.Value = _systemPropertyBackup;
        }
    }
}
