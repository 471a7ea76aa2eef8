/*
 * Describes an event a widget raises and the value it carries. SetTrigger and SetInput each build
 * a handler entry bound to the widget's id: one names the event, the other names the property and
 * object key the value is read from.
 */
using System;

namespace AtFormula.Metadata
{
    public class WidgetEvent
    {
        public string Name { get; set; }
        public WidgetEventArg EventArg { get; set; }

        public void SetTrigger(AtHandler handler, AtWidget widget)
        {
            _ = new AtHandler.Trigger(handler)
            {
                WidgetId = widget?.Id,
                Event = this.Name,
            };
        }

        /// <summary>
        /// Reads EventArg's Property and ObjectKey, so a null EventArg throws here.
        /// </summary>
        public void SetInput(AtHandler handler, AtWidget widget)
        {
            _ = new AtHandler.Input(handler)
            {
                WidgetId = widget?.Id,
                Property = this.EventArg.Property,
                ObjectKey = this.EventArg.ObjectKey,
            };
        }
    }

    public class WidgetEventArg
    {
        public DataType Type { get; set; }
        public string Property { get; set; }
        public string ObjectKey { get; set; }
    }
}
