/*
 * Text widget option that makes sure the widget has text contents. It reuses the existing contents
 * or creates non-editable ones, and clears the widget's reference when disposed.
 */
namespace AtFormula
{
    /// <summary>
    /// テキスト・ウィジェットのためのクラスです
    /// </summary>
    public class TextWidgetOption<T> : WidgetOption<T>, ITextWidgetOption where T : Metadata.WidgetInfo, new()
    {
        private AtWidget.TextContents_ TextContents { get; }

        public TextWidgetOption(AtWidget widget) : base(widget)
        {
            TextContents = widget.TextContents;
            if (TextContents == null)
            {
                TextContents = new AtWidget.TextContents_() { Editable = false };
            }
            // Assigned even when the contents were reused, so the widget and this option always
            // share one object.
            widget.TextContents = TextContents;
        }

        protected override void OnDispose()
        {
            Widget.TextContents = null;
            base.OnDispose();
        }
    }
}
