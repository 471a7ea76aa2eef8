/*
 * Backs a page that lists the formula's data sources, lets the user add and delete them, and
 * offers a choice of text encodings. DataSources mirrors Formula.Metadata.DataSources, taking each
 * view model from VMPool. Add and Delete only change Formula.Metadata, and the list updates by
 * observing that collection. When a source's type changes to or from CvResult, the matching CV
 * widgets are created in or removed from Formula.Layout.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Reactive.Bindings;

using System;
using System.Windows.Input;
using System.Reactive.Linq;
// ALT+SHIFT+F10 でローカライゼーション
using static System.String;
using AtUI.Pages.ViewModels;
using Reactive.Bindings.Extensions;

using AtFormula;

namespace AtUI.Pages.ViewModels
{
    public class AtDataSourcePageViewModel : AtUIViewModel
    {
        /// <summary>
        /// Pairs each CV actual widget type with the display type given to the widget created for
        /// it. AddCVResultWidget creates one widget for each entry whose key is not yet in the
        /// layout.
        /// </summary>
        static IReadOnlyDictionary<ActualWidgetType, WidgetType> CvWidgetTypesMap { get; } = new Dictionary<ActualWidgetType, WidgetType>() {
            [ActualWidgetType.CvBar] = WidgetType.CvBar,
            [ActualWidgetType.CvGauge] = WidgetType.CvGauge,
            [ActualWidgetType.CvHist] = WidgetType.CvHist,
            [ActualWidgetType.CvImage] = WidgetType.CvImage,
            [ActualWidgetType.CvJungle] = WidgetType.CvJungle,
            [ActualWidgetType.CvLamp] = WidgetType.CvLamp,
            [ActualWidgetType.CvLine] = WidgetType.CvLine,
            [ActualWidgetType.CvPie] = WidgetType.CvPie,
            [ActualWidgetType.CvScatter] = WidgetType.CvScatter,
            [ActualWidgetType.CvSpectrum] = WidgetType.CvSpectrum,
            [ActualWidgetType.CvTable] = WidgetType.CvTable
        };

        public IEnumerable<AtEnumViewModel<DataSourceType>> DataSourceTypes { get; } = AtEnumViewModel<DataSourceType>.Values;

        public ReadOnlyReactiveCollection<AtDataSourceViewModel> DataSources { get; }

        public ReactiveProperty<AtDataSourceViewModel> SelectedDataSource { get; }

        public ReactiveCommand Add { get; }

        public ReactiveCommand Delete { get; }

        static System.Text.Encoding[] encodings = new int[] { 65001, 863, 932, 936, 949, 950, 1250, 1252 }.Select(x => System.Text.Encoding.GetEncoding(x)).ToArray();
        /// <summary>
        /// Keeps the first encoding, code page 65001 shown as "UTF-8", at the top and sorts the
        /// rest by EncodingName. The others are named "CP" plus their code page, so 932 becomes
        /// "CP932".
        /// </summary>
        public static IEnumerable<EncodingItem> EncodingTypes { get; } = encodings.Take(1).Concat(encodings.Skip(1).OrderBy(x => x.EncodingName)).Select(x => new EncodingItem(x.CodePage == 65001 ?"UTF-8" : "CP" + x.CodePage, x.EncodingName)).ToList();

        public class EncodingItem
        {
            public EncodingItem(string name, string displayName)
            {
                Name = name;
                DisplayName = displayName;
            }
            public string Name { get; set; }
            public string DisplayName { get; set; }
            public override string ToString() => DisplayName;
        }
        /// <summary>
        /// Returns null when no item has that name.
        /// </summary>
        public static EncodingItem GetEncodingItem(string name) => new List<EncodingItem>(EncodingTypes).Find(x => x.Name == name);

        public AtDataSourcePageViewModel()
        {
            // With disposeElement false, removing a source from the model does not dispose its
            // pooled view model.
            DataSources = Formula.Metadata.DataSources.ToReadOnlyReactiveCollection(x => VMPool.Get<AtDataSource, AtDataSourceViewModel>(x), disposeElement: false).AddTo(CompositeDisposable);

            DataSources.ObserveElementObservableProperty(x => x.OnChangeTypeToCVResult).Subscribe(x => AddCVResultWidget(x.Instance.Model)).AddTo(CompositeDisposable);
            DataSources.ObserveElementObservableProperty(x => x.OnChangeTypeFromCVResult).Subscribe(_ => RemoveCVResultWidget()).AddTo(CompositeDisposable);
            SelectedDataSource = new ReactiveProperty<AtDataSourceViewModel>().AddTo(CompositeDisposable);

            Add = new ReactiveCommand().AddTo(CompositeDisposable);
            Add.Subscribe(() => Formula.Metadata.AddDataSource());
            // Delete can run only while a data source is selected.
            Delete = SelectedDataSource.Select(x => x != null).ToReactiveCommand().AddTo(CompositeDisposable);
            Delete.Subscribe(_ =>
            {
                // CV widgets are removed before the CvResult source itself is deleted.
                if(SelectedDataSource.Value.DataSourceType.Value.Value == DataSourceType.CvResult) RemoveCVResultWidget();
                Formula.Metadata.DeleteDataSource(SelectedDataSource.Value.Model);
            });

            // Errors in any data source count toward this page's HasErrors.
            AddToHasErrors(DataSources.HasErrors());// DataSourcesにエラーがある場合読込んではいけない
        }

        private void AddCVResultWidget(AtDataSource cvDS)
        {
            // Snapshot of the existing widgets, taken before any are added, so the widgets added
            // below can be told apart from the older ones.
            var registeredWidgets = new HashSet<AtWidget>();
            foreach(var widget in Formula.Layout.Widgets) registeredWidgets.Add(widget);
            var registeredWidgetTypes = registeredWidgets.Select(widget => widget.Type).ToList();
            IEnumerable<KeyValuePair<ActualWidgetType, WidgetType>> unregisteredCVWidgetTypes() => CvWidgetTypesMap.Where(typePair => !registeredWidgetTypes.Contains(typePair.Key));

            // Adds one empty widget per missing CV type. For example, if CvBar and CvPie already
            // exist, nine are added.
            for(int i = 0; i < unregisteredCVWidgetTypes().Count(); i++) Formula.Layout.AddWidget();

            // Zip pairs the new widgets, in layout order, with the missing types, in map order.
            foreach(var (widget, widgetType, cvWidgetType) in Formula.Layout.Widgets.Where(widget => !registeredWidgets.Contains(widget)).Zip(unregisteredCVWidgetTypes(),
                                                                                           (widget, cvWidgetTypePair) => (widget, cvWidgetTypePair.Value, cvWidgetTypePair.Key)))
            {
                widget.DisplayType = widgetType;

                // Widget.OptionのDataSourceはバインディングを防ぐためModelへの参照で記録しておき、UpdateUI時にインスタンスを作る。
                widget.Option.DataSource = cvDS;
            }
        }

        public void RemoveCVResultWidget()
        {
            // ToArray copies the matches before deleting, so Widgets is not enumerated while it is
            // being changed. Every CV-type widget is removed, whichever source it uses.
            foreach(var widget in Formula.Layout.Widgets.Where(widget => AtWidget.CvWidgetTypes.Contains(widget.Type)).ToArray())
                Formula.Layout.DeleteWidget(widget);
        }
    }
}
