/*
 * Makes sure a button widget has button contents, exposes them through this option, and clears
 * them from the widget when the option is disposed.
 */
namespace AtFormula
{
    /// <summary>
    /// ボタン・ウィジェットのオプション
    /// </summary>
    public class ButtonOption : WidgetOption<Metadata.ButtonInfo>
    {
        public ButtonOption(AtWidget widget) : base(widget)
        {
            widget.ButtonContents = widget.ButtonContents ?? new AtWidget.ButtonContents_();
        }

        public AtWidget.ButtonContents_ ButtonContents => Widget.ButtonContents;

        protected override void OnDispose()
        {
            Widget.ButtonContents = null;
            base.OnDispose();
        }
    }
}
