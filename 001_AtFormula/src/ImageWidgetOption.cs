/*
 * Image widget options that expose the option list of the data model a widget refers to, found by
 * matching the widget's DataModelId. The view-image variant gives a ViewImage model an empty
 * option list when it has none, then shares that same list. The static-image variant clears the
 * model's options, so its OptionList is null.
 */
using System.Linq;

namespace AtFormula
{
    public class ImageWidgetOption<T> : WidgetOption<T>, IImageWidgetOption where T : Metadata.WidgetInfo, new()
    {
        public AtDataModel.OptionList OptionList { get; protected set; }
        public ImageWidgetOption(AtWidget widget) : base(widget)
        {
        }
    }

    public class InitialImageOption : ImageWidgetOption<Metadata.InitialImageInfo>
    {
        public InitialImageOption(AtWidget widget) : base(widget) { }
    }

    public class ViewImageOption : ImageWidgetOption<Metadata.ViewImageInfo>
    {
        public ViewImageOption(AtWidget widget) : base(widget)
        {
            var dataModel = AtFormula.Instance.Metadata.DataModels.ToList().Find(d => d.Id == widget.DataModelId);
            // A list is created only for ViewImage models; a model of any other type with no
            // options leaves OptionList null.
            if (dataModel.Options == null && dataModel.Type == Metadata.DataType.ViewImage)
            {
                dataModel.Options = new AtDataModel.OptionList();
            }
            OptionList = dataModel.Options;
        }
    }

    public class StaticImageOption : ImageWidgetOption<Metadata.StaticImageInfo>
    {
        public StaticImageOption(AtWidget widget) : base(widget)
        {
            var dataModel = AtFormula.Instance.Metadata.DataModels.ToList().Find(d => d.Id == widget.DataModelId);
            dataModel.Options = null;
            OptionList = dataModel.Options;
        }
    }
}
