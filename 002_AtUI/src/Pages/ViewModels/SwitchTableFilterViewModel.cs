/*
 * Base class for table filter view models that hold either a system property, picked by display
 * label, or a user property, entered by name. IsUserProperty and PropertyKey are both derived from
 * ObjectKey. PropertyKey writes back into ObjectKey according to the current mode. Derived classes
 * provide the three conversion methods.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels
{
    public abstract class SwitchTableFilterViewModel : TableFilterViewModel
    {

        // Filterの細部処理等は個別に実装するとして、
        // 共通機能として、システム項目・ユーザー項目の切り替え機能のみ実装。
        // 切替に伴うUI処理を行うコントローラーは個別列VMの格納先であるTableOptionVMに設定する。
        // 切替の契機はControlPanelのCheckBox

        // 以下、個別列VMで定義するもの

        protected string _systemPropertyBackup;
        /// <summary>
        /// Holds the value each mode last showed, so a round trip between modes restores it.
        /// </summary>
        protected string _userPropertyBackup;

        /// <summary>
        /// ラベルから、コントロールが保持するpropertyキーに変換するメソッドを想定
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        protected abstract string Label2EnumKey(string label);

        /// <summary>
        /// コントロールが保持するpropertyキーから、ラベルに変換するメソッドを想定
        /// </summary>
        /// <param name="enumKey"></param>
        /// <returns></returns>
        protected abstract string EnumKey2Label(string enumKey);

        /// <summary>
        /// コントロールが表示可能なエレメントとしてラベルを設定可能か判定するメソッドを想定
        /// </summary>
        /// <param name="propertyKey"></param>
        /// <returns></returns>
        protected abstract bool IsValidPropertyKey(string propertyKey);


        public SwitchTableFilterViewModel(Filter filter) : base (filter)
        {
            // Ignoring null keys means a cleared selection keeps the current mode instead of
            // falling back to system.
            IsUserProperty = ObjectKey.Where(x => x != null).Select(x => AtWidget.IsUserPropertyKey(x)).ToReactiveProperty().AddTo(CompositeDisposable);
            IsUserProperty.Subscribe(SwitchModeSystemOrUser).AddTo(CompositeDisposable);

            // A user key's property part is shown directly. A system key's property part is an
            // enum name and is converted to its label, which is null when EnumKey2Label does not
            // recognise it.
            PropertyKey = ObjectKey.Select(x => { 
                return IsUserProperty.Value ? AtWidget.PropertyFromObjectKey(x) : EnumKey2Label(AtWidget.PropertyFromObjectKey(x)); 
            })
                .ToReactiveProperty()
                .SetValidateAttributeEx(() => PropertyKey, this)
                .AddTo(CompositeDisposable);
            // Blank input clears ObjectKey. Otherwise the label is wrapped as a user object key
            // or, in system mode, converted to its enum name and wrapped as a system object key.
            PropertyKey.Subscribe(x => {
                if (!string.IsNullOrWhiteSpace(x))
                {
                    if (IsUserProperty.Value)
                    {
                        ObjectKey.Value = AtWidget.ToUserObjectKey(x);
                    }
                    else
                    {
                        ObjectKey.Value = AtWidget.ToSystemObjectKey(Label2EnumKey(x));
                    }
                }
                else
                {
                    ObjectKey.Value = null;
                }
            }).AddTo(CompositeDisposable);

            AddToHasErrors(PropertyKey.ObserveHasErrors);

        }

        /// <summary>
        /// システム項目かユーザー項目かの選択を保持。画面の表示切替のために使います。
        /// </summary>
        public ReactiveProperty<bool> IsUserProperty { get; }

        /// <summary>
        /// コントロールが保持する項目名のプロパティキー
        /// </summary>
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> PropertyKey { get; }


        /// <summary>
        /// PropertyKey is still unassigned when the constructor's subscription first delivers
        /// IsUserProperty, so that call does nothing. Later calls store the outgoing value and show
        /// the value last kept for the new mode.
        /// </summary>
        private void SwitchModeSystemOrUser(bool userProperty)
        {
            if (PropertyKey != null)
            {
                if (userProperty)
                {
                    _systemPropertyBackup = PropertyKey.Value;
                    PropertyKey.Value = _userPropertyBackup;
                } else
                {
                    _userPropertyBackup = PropertyKey.Value;
                    PropertyKey.Value = _systemPropertyBackup;
                }
            }
        }
    }
}
