/*
 * Declares the option contract shared by every widget kind, narrower contracts that add column,
 * filter, option-list or contents members for particular kinds, and a generic base class. Every
 * option exposes its widget, a metadata info object and a data source. In the base class the data
 * source is not stored; it is read from and written to the data model that the widget refers to.
 * The Info object is created fresh for each option instance.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AtFormula
{
    /// <summary>
    /// ウィジェットの種類毎のオプション
    /// </summary>
    public interface IWidgetOption : INotifyPropertyChanged, System.IDisposable
    {
        AtWidget Widget { get; }

        Metadata.WidgetInfo Info { get; }

        /// <summary>
        /// ウィジェットのデータモデルのデータソース
        /// </summary>
        AtDataSource DataSource { get; set; }
    }

    public interface ICvWidgetOption : IWidgetOption
    {
        AtWidget.CvStubContents_ CvStubContents { get; }
    }

    public interface ITableWidgetOption : IWidgetOption
    {
        ObservableCollection<AtWidget.Column> Columns { get; }
        void AddColumn();
        void DeleteColumn(AtWidget.Column column);
        int MoveColumn(AtWidget.Column column, bool up);
        ObservableCollection<AtDataModel.Filter> Filters { get; }
        void AddFilter();
        void DeleteFilter(AtDataModel.Filter filter);
    }

    public interface IImageWidgetOption : IWidgetOption
    {
        AtDataModel.OptionList OptionList { get; }
    }

    public interface ITextFilterWidgetOption : IWidgetOption
    {
    }

    public interface ITextWidgetOption : IWidgetOption
    {
    }

    public interface IViewSelectorWidgetOption : IWidgetOption
    {
        AtWidget.ViewSelectorContents_ ViewSelectorContents { get; }
        ObservableCollection<AtDataModel.Filter> Filters { get; }
        void AddFilter();
        void DeleteFilter(AtDataModel.Filter filter);
    }

    /// <summary>
    /// ウィジェット情報TInfoに対応するオプションの基底クラス
    /// </summary>
    public abstract class WidgetOption<TInfo> : AtFormulaBase, IWidgetOption where TInfo : Metadata.WidgetInfo, new()
    {
        /// <summary>
        /// Protected so subclasses can reach the widget. The constructor stores it without a check,
        /// so a null widget fails on the first DataSource access.
        /// </summary>
        protected AtWidget _widget;

        public WidgetOption(AtWidget widget)
        {
            _widget = widget;
        }

        public AtWidget Widget => _widget;

        /// <summary>
        /// The new() constraint lets each option build its own TInfo, so no two options share an
        /// info object.
        /// </summary>
        public TInfo Info { get; } = new TInfo();

        /// <summary>
        /// The explicit implementation gives interface callers the base info type, while code
        /// holding the class sees TInfo.
        /// </summary>
        Metadata.WidgetInfo IWidgetOption.Info => Info;

        public AtDataSource DataSource
        {
            // ReferDataModel is called on every get and set, so the property follows whichever
            // data model the widget refers to at that moment.
            get => _widget.ReferDataModel().DataSource;
            set
            {
                _widget.ReferDataModel().DataSource = value;
                // Raised on every set, even when the value is unchanged, because there is no
                // equality check.
                OnPropertyChanged(nameof(DataSource));
            }
        }
    }
}
