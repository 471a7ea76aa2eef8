/*
 * Makes sure a 3D model widget has model contents, exposes them through this option, and clears
 * them from the widget when the option is disposed.
 */
namespace AtFormula
{
    /// <summary>
    /// 3Dモデル・ウィジェットのオプション
    /// </summary>
    public class Model3dOption : WidgetOption<Metadata.Model3dInfo>
    {
        public Model3dOption(AtWidget widget) : base(widget)
        {
            widget.Model3dContents = widget.Model3dContents ?? new AtWidget.Model3dContents_();
        }

        public AtWidget.Model3dContents_ Model3dContents => Widget.Model3dContents;

        protected override void OnDispose()
        {
            Widget.Model3dContents = null;
            base.OnDispose();
        }
    }
}
