/*
 * Ensures a notes list widget has list contents and clears them on dispose. It also edits the
 * filters of the data model that the widget refers to, so these filters live on the data model
 * rather than on this option.
 */
using System.Collections.ObjectModel;

namespace AtFormula
{
    /// <summary>
    /// 注記一覧ウィジェットのオプション
    /// </summary>
    public class NotesListOption : WidgetOption<Metadata.NotesListInfo>
    {
        public NotesListOption(AtWidget widget) : base(widget)
        {
            widget.ListContents = widget.ListContents ?? new AtWidget.ListContents_();
        }

        public AtWidget.ListContents_ ListContents => Widget.ListContents;

        protected override void OnDispose()
        {
            Widget.ListContents = null;
            base.OnDispose();
        }

        public ObservableCollection<AtDataModel.Filter> Filters
        {
            get { return _widget.ReferDataModel().Filters; }
        }
        public void AddFilter()
        {
            // Each new filter starts with an empty object key.
            _widget.ReferDataModel().Filters.Add(new AtDataModel.Filter(""));
        }
        public void DeleteFilter(AtDataModel.Filter filter)
        {
            if (filter == null) return;
            _widget.ReferDataModel().Filters.Remove(filter);
            // The filter is removed from the collection before it is disposed. A null argument is
            // ignored.
            filter.Dispose();
        }
    }
}
