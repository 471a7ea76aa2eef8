/*
 * View selector option that holds a widget's selector contents and the filters of its referred
 * data model. The constructor reuses the existing contents or creates new ones, and attaches them
 * only to widgets of type ViewSelector. Disposal clears that reference. Filters are added with an
 * empty string, and a removed filter is disposed.
 */
using System.Collections.ObjectModel;

namespace AtFormula
{
    public class ViewSelectorOption : WidgetOption<Metadata.ViewSelectorInfo>, IViewSelectorWidgetOption
    {
        public AtWidget.ViewSelectorContents_ ViewSelectorContents { get; }

        public ViewSelectorOption(AtWidget widget) : base(widget)
        {
            ViewSelectorContents = widget.ViewSelectorContents;
            if (ViewSelectorContents == null)
            {
                ViewSelectorContents = new AtWidget.ViewSelectorContents_();
            }
            if (widget.Type == ActualWidgetType.ViewSelector)
            {
                widget.ViewSelectorContents = ViewSelectorContents;
            }
            // The owner-name flag is forced on only when no formula is loading, so a loaded
            // setting keeps its stored value.
            if (!AtFormula.Instance.LoadingFormula)
            {
                ViewSelectorContents.ShowViewOwnerName = true;
            }
        }

        protected override void OnDispose()
        {
            Widget.ViewSelectorContents = null;
            base.OnDispose();
        }

        public ObservableCollection<AtDataModel.Filter> Filters
        {
            get { return _widget.ReferDataModel().Filters; }
        }
        public void AddFilter()
        {
            _widget.ReferDataModel().Filters.Add(new AtDataModel.Filter(""));
        }
        public void DeleteFilter(AtDataModel.Filter filter)
        {
            // Null is ignored; otherwise the filter is removed from the shared collection before
            // disposal.
            if (filter == null) return;
            _widget.ReferDataModel().Filters.Remove(filter);
            filter.Dispose();
        }
    }
}
