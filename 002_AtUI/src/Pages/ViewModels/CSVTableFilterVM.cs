/*
 * A CSV output filter view model that chains the header name, property key and object key
 * together. HeaderNameCSV and the base ObjectKey are both bound two-way to the filter's ObjectKey.
 * Edits to HeaderNameCSV are copied into PropertyKey. PropertyKey then writes the property part of
 * its value back to ObjectKey, and its validation errors are merged in along with HeaderNameCSV's.
 */
using AtFormula;
using AtFormula.AtDataModel;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Reactive.Disposables;

namespace AtUI.Pages.ViewModels
{
    public class CSVTableFilterVM : TableFilterViewModel
    {
        public CSVTableFilterVM(Filter filter) : base (filter)
        {
            HeaderNameCSV = filter.ToReactivePropertyAsSynchronized(x => x.ObjectKey)
                .SetValidateAttribute(() => HeaderNameCSV)
                .AddTo(CompositeDisposable);
            PropertyKey = ObjectKey.ToReactiveProperty()
                .SetValidateAttributeEx(() => PropertyKey, this)
                .AddTo(CompositeDisposable);

            // Empty or whitespace input sets ObjectKey to null rather than storing a blank key.
            PropertyKey.Subscribe(x => {
                if (!string.IsNullOrWhiteSpace(x))
                {
                    ObjectKey.Value = AtWidget.PropertyFromObjectKey(x);
                }
                else
                {
                    ObjectKey.Value = null;
                }
            }).AddTo(CompositeDisposable);
            // Only distinct header values are forwarded, so re-emitting the same header does not
            // rewrite PropertyKey.
            HeaderNameCSV.ToReactivePropertyAsSynchronized(x => x.Value, ReactivePropertyMode.DistinctUntilChanged).Subscribe(x => PropertyKey.Value = x).AddTo(CompositeDisposable);

            AddToHasErrors(HeaderNameCSV.ObserveHasErrors);
        }

        /// <summary>
        /// Example: header "A" and ObjectKey "k" give "A (k)". A null header gives " (k)".
        /// </summary>
        public override string DisplayName { get => HeaderNameCSV?.Value + " (" + ObjectKey.Value + ")"; }

        /// <summary>
        /// ヘッダー項目（CSV出力時）
        /// 選択した項目のカラム番号から算出される字母（A, B,...）などが設定される
        /// </summary>
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> HeaderNameCSV { get; }

        /// <summary>
        /// コントロールが保持する項目名のプロパティキー
        /// </summary>
        [Required(ErrorMessage = "This field is required")]
        public ReactiveProperty<string> PropertyKey { get; }
    }
}
