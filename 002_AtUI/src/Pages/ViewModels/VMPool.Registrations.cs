/*
 * The static constructor registers a factory for each pair of model type and view model type,
 * before VMPool is first used. Several models have more than one view model: a widget has a row
 * view model and a display list, an option has option, display and appearance view models, and
 * columns and filters have one view model for each table kind. The caller's view model type
 * argument picks which factory applies. Option and appearance view models are chosen from the
 * option's runtime class, with dummy objects as fallback. The typed Get overloads resolve widgets
 * and trigger/actions.
 */
using System;
using System.Collections.Generic;
using AtFormula;
using AtFormula.AtDataModel;
using AtFormula.FormulaModel.Data;

namespace AtUI.Pages.ViewModels
{
    public static partial class VMPool
    {
        // モデルからビューモデルへの変換の登録
        static VMPool()
        {
            Register<AtDataSource, AtDataSourceViewModel>(x => new AtDataSourceViewModel(x));
            Register<AtLayer, AtLayerViewModel>(x => new AtLayerViewModel(x));
            Register<AtWidget, AtWidgetViewModel>(x => new AtWidgetViewModel(x));
            // The same AtWidget model has a second registration; the view model type requested in
            // Get selects between the two.
            Register<AtWidget, WidgetDisplayList>(x => new WidgetDisplayList(x));
            Register<TriggerAction, AtTriggerActionViewModel>(x => new AtTriggerActionViewModel(x));
            Register<IWidgetOption, IWidgetOptionViewModel>(CreateOptionViewModel);
            // The display view model is built from the option's widget, not from the option
            // itself.
            Register<IWidgetOption, IWidgetDisplayViewModel>(x => new WidgetDisplayViewModel(x.Widget));
            Register<IWidgetOption, IAppearanceViewModel>(CreateAppearanceViewModel);
            // Five column registrations share one model type; the requested view model type
            // decides which column kind is built.
            Register<AtWidget.Column, BoMTableColumn>(x => new BoMTableColumn(x));
            Register<AtWidget.Column, PMITableColumn>(x => new PMITableColumn(x));
            Register<AtWidget.Column, CSVTableColumn>(x => new CSVTableColumn(x));
            Register<AtWidget.Column, UserAttributeTableColumn>(x => new UserAttributeTableColumn(x));
            Register<AtWidget.Column, ViewCarouselColumn>(x => new ViewCarouselColumn(x));
            Register<Filter, BoMTableFilterVM>(x => new BoMTableFilterVM(x));
            Register<Filter, PMITableFilterVM>(x => new PMITableFilterVM(x));
            Register<Filter, CSVTableFilterVM>(x => new CSVTableFilterVM(x));
            Register<Filter, UserAttributeTableFilterVM>(x => new UserAttributeTableFilterVM(x));
            Register<Filter, ViewCarouselFilterVM>(x => new ViewCarouselFilterVM(x));
            Register<Filter, NotesListFilterVM>(x => new NotesListFilterVM(x));
            Register<Filter, ViewSelectorFilterVM>(x => new ViewSelectorFilterVM(x));
        }

        private static IWidgetOptionViewModel CreateOptionViewModel(IWidgetOption option)
        {
            // Cases are tested top to bottom and the first match wins. An option that matches none
            // of them, or a null option, gets DummyWidgetOptionViewModel.
            switch (option)
            {
                case BoMTableOption x: return new BoMTableOptionViewModel(x);
                case PMITableOption x: return new PMITableOptionViewModel(x);
                case CSVTableOption x: return new CSVTableOptionViewModel(x);
                case UserAttributeTableOption x: return new UserAttributeTableOptionViewModel(x);
                case ViewCarouselOption x: return new ViewCarouselTableOptionViewModel(x);
                case NotesListOption x: return new ListOptionViewModel(x);
                case ViewSelectorOption x: return new ViewSelectorOptionViewModel(x);
                case TextFilterOption x: return new TextFilterOptionViewModel(x);
                case ButtonOption x: return new ButtonOptionViewModel(x);
                case Model3dOption x: return new Model3dOptionViewModel(x);
                case InitialTextOption x: return new InitialTextOptionViewModel(x);
                case PlainTextOption x: return new PlainTextOptionViewModel(x);
                case ReactiveTextOption x: return new ReactiveTextOptionViewModel(x);
                case ModelAttributeTextOption x: return new ModelAttributeTextOptionViewModel(x);
                case InitialImageOption x: return new InitialImageOptionViewModel(x);
                case ViewImageOption x: return new ViewImageOptionViewModel(x);
                case StaticImageOption x: return new StaticImageOptionViewModel(x);
                case CvDiffSummariesOption x: return new CvDiffSummariesOptionViewModel(x);
                case CvDetailListOption x: return new CvDetailListOptionViewModel(x);
                case CvAssemblyTreeOption x: return new CvAssemblyTreeOptionViewModel(x);
                case CvPropertyTableOption x: return new CvPropertyTableOptionViewModel(x);
                case Cv3DViewOption x: return new Cv3DViewOptionViewModel(x);
                case CvColorBarOption x: return new CvColorBarOptionViewModel(x);
                case CvComponentSummaryOption x: return new CvComponentSummaryOptionViewModel(x);
                case CvTypeSummaryOption x: return new CvTypeSummaryOptionViewModel(x);
                case CvCadInfoOption x: return new CvCadInfoOptionViewModel(x);
                case CvExecPropertyOption x: return new CvExecPropertyOptionViewModel(x);
                case CvValidationSettingOption x: return new CvValidationSettingOptionViewModel(x);
            }
            return new DummyWidgetOptionViewModel();
        }

        // 外観のビューモデル（WPFの型を使うため、作る時にだけ読み込まれるよう個別のラムダにする）
        private static readonly Dictionary<Type, Func<AtAppearance, IAppearanceViewModel>> _appearanceViewModels = new Dictionary<Type, Func<AtAppearance, IAppearanceViewModel>>
        {
            [typeof(ButtonOption)] = x => new ButtonAppearance(x),
            [typeof(Model3dOption)] = x => new Model3DAppearance(x),
            [typeof(TextFilterOption)] = x => new TextFilterAppearance(x),
            [typeof(ViewCarouselOption)] = x => new ViewCarouselAppearance(x),
            [typeof(ViewSelectorOption)] = x => new ViewSelectorAppearance(x),
        };

        private static IAppearanceViewModel CreateAppearanceViewModel(IWidgetOption option)
        {
            // The lookup uses the exact runtime type, so a subclass of a listed option does not
            // match. A TextFilterOption with an appearance gets TextFilterAppearance; a
            // PlainTextOption, or any option whose widget has no appearance, gets DummyAppearance.
            return option.Widget.Appearance != null && _appearanceViewModels.TryGetValue(option.GetType(), out var create)
                ? create(option.Widget.Appearance)
                : new DummyAppearance();
        }

        /// <summary>
        /// Typed shortcut for the row view model of a widget.
        /// </summary>
        public static AtWidgetViewModel Get(AtWidget model) => Get<AtWidget, AtWidgetViewModel>(model);

        // トリガー/アクションのターゲット（ウィジェットのビューモデル、それ以外はそのまま）
        public static object Get(object model) => model is AtWidget widget ? Get(widget) : model;

        /// <summary>
        /// Typed shortcut for the view model of a trigger/action; the page's Add command uses it to
        /// select the new entry.
        /// </summary>
        public static AtTriggerActionViewModel Get(TriggerAction model) => Get<TriggerAction, AtTriggerActionViewModel>(model);
    }
}
