/*
 * A PMI table filter view model that gives the switching base PMIPropertyKey conversions. Like the
 * PMI column, it hides a system property whose key is not applicable and restores it once the key
 * becomes applicable.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;

namespace AtUI.Pages.ViewModels
{
    public class PMITableFilterVM : SwitchTableFilterViewModel
    {

        public PMITableFilterVM(Filter filter) : base(filter) { }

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
            // Case-insensitive parse of the enum name. Null or unknown input returns null.
            if (!Enum.TryParse(enumKey ?? "", true, out PMIPropertyKey propertyKey))
            {
                return null;
            }
            return PMITableOptionViewModel.PropertyKeyToDispNameMap[propertyKey];
        }

        protected override bool IsValidPropertyKey(string? propertyKey)
        {
            return propertyKey != null && PMITableOptionViewModel.DispNameToPropertyKeyMap.ContainsKey(propertyKey);
        }

        /// <summary>
        /// 適用できる属性が設定状態であるかを変更する。
        /// 設定状態：application属性（適用見出し）が含まれている状態
        /// 未設定状態：application属性（適用見出し）が含まれていない状態
        /// </summary>
        /// <param name="applicablePropertyKeys"></param>
        public void ReflectPropertyKey(IEnumerable<PMIPropertyKey> applicablePropertyKeys)
        {
            // User properties are kept as they are, because only system properties depend on the
            // applicable key set.
            if (IsUserProperty.Value)
            {
                // 適用見出し条件によらない
                return;
            }

            // Example: label Y maps to key K. Applicable {J} clears Y and stores it in
            // _systemPropertyBackup; a later call with {K, J} puts Y back. With a blank selection
            // and no backup, nothing changes.
            if (!string.IsNullOrWhiteSpace(PropertyKey.Value))
            {
                if (!applicablePropertyKeys.Contains(PMITableOptionViewModel.DispNameToPropertyKeyMap[PropertyKey.Value]))
                {
                    ClearAndBackUpDisplayProperty();
                }
            }
            else
            {
                if (_systemPropertyBackup is not null && applicablePropertyKeys.Contains(PMITableOptionViewModel.DispNameToPropertyKeyMap[_systemPropertyBackup]))
                {
                    RestoreDisplayProperty();
                }
            }
        }
        /// <summary>
        /// If PropertyKey is already null, the earlier backup is kept. The same backup field is
        /// also written when the base switches to user mode.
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
