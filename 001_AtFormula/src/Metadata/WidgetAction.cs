/*
 * Describes an action a widget can run and its arguments. The IsConnectable overloads check
 * whether a service's outputs or an event's argument can feed the action's FromEvent arguments.
 * SetListener builds a handler listener that maps each argument to an output slot, a fixed value
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtFormula.Metadata
{
    public class WidgetAction
    {
        public string Name { get; set; }
        public IEnumerable<WidgetActionArg> Args { get; set; }

        /// <summary>
        /// Connects only when the service has exactly as many outputs as the action has FromEvent
        /// args and each output, in order, Is the matching arg's type. For example, outputs [Text]
        /// against one String arg pass, while [String] against one Text arg fails.
        /// </summary>
        public bool IsConnectable(ServiceInfo service)
        {
            if (service is null)
            {
                return false;
            }
            var args = this.Args.Where(x => x.InputType == InputType.FromEvent);
            return args.Count() == service.Output.Count() && Enumerable.Range(0, args.Count()).All(i => service.Output.ElementAt(i).Is(args.ElementAt(i).ValueType));
        }

        /// <summary>
        /// An event carries a single argument. An action needing two or more FromEvent args cannot
        /// connect, one needing none always can, and one needing one must accept the event's type.
        /// </summary>
        public bool IsConnectable(WidgetEvent _event)
        {
            if (_event is null)
            {
                return false;
            }
            var args = this.Args.Where(x => x.InputType == InputType.FromEvent);
            if (args.Count() > 1)
            {
                return false;
            }
            else if (args.Count() == 0)
            {
                return true;
            }
            else
            {
                return _event.EventArg.Type.Is(args.First().ValueType);
            }
        }

        public void SetListener(AtHandler handler, AtWidget widget)
        {
            var arguments = new Dictionary<string, object>();
            var index = 0;
            // FromEvent args get consecutive output references in declaration order, so two such
            // args become $output[0] and $output[1]. Fixed args get FixedValue, and any other
            // input type gets null.
            this.Args.ToList().ForEach(y => arguments[y.Name] = y.InputType == InputType.FromEvent ? $"$output[{index++}]" : (y.InputType == InputType.Fixed ? y.FixedValue : null));
            _ = new AtHandler.Listener(handler)
            {
                WidgetId = widget?.Id,
                Method = this.Name,
                Arguments = arguments,
            };
        }
    }

    public class WidgetActionArg : TAInterface
    {
        public string Name { get; set; }
    }
}
