/*
 * Generic base for Cv widget options, which share one stub-contents object with their widget. If
 * the widget has none, the constructor creates it and lets the subclass set its flags. Otherwise
 * the constructor reuses the existing object, and disposing clears it from the widget.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    public class CvWidgetOption<T> : WidgetOption<T>, ICvWidgetOption
        where T : WidgetInfo, new()
    {
        public CvWidgetOption(AtWidget widget)
            : base(widget)
        {
            // The new contents are stored on the option and the widget before the hook runs, so
            // OnInitContents can write to CvStubContents.
            if (widget.CvStubContents is null)
            {
                this.CvStubContents = widget.CvStubContents = new AtWidget.CvStubContents_();
                this.OnInitContents();
            }
            else
            {
                this.CvStubContents = widget.CvStubContents;
            }
        }

        public AtWidget.CvStubContents_ CvStubContents { get; }

        protected virtual void OnInitContents()
        {
        }

        /// <summary>
        /// Nulling the widget's slot means the next option built for this widget creates and
        /// initialises fresh contents.
        /// </summary>
        protected override void OnDispose()
        {
            this.Widget.CvStubContents = null;
            base.OnDispose();
        }
    }
}
