/*
 * Base for widget display view models. It keeps the widget model for subclasses and offers
 * Interaction<T>, which narrows the shared AtFormula interaction stream to messages of type T.
 */
using AtFormula.Interactions;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using AtFormula;

namespace AtUI.Pages.ViewModels
{
    public class BaseWidgetDisplayViewModel : AtUIViewModel, IWidgetDisplayViewModel
    {
        protected AtWidget _model;


        public BaseWidgetDisplayViewModel(AtWidget model)
        {
            _model = model;
        }

        public static IObservable<T> Interaction<T>()
        {
            return AtFormula.AtFormula.Interaction.OfType<T>();
        }

    }
}
