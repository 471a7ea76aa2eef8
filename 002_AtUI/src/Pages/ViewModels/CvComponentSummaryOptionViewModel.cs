namespace AtUI.Pages.ViewModels
{

	using AtFormula;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the Change Viewer Options
	/// </summary>
	public class CvComponentSummaryOptionViewModel : GeneralWidgetOptionViewModel<CvComponentSummaryOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CvComponentSummaryOptionViewModel" /> class.
		/// </summary>
		/// <param name="option">Component Summary Option instance.</param>
		public CvComponentSummaryOptionViewModel(CvComponentSummaryOption option)
			: base(option)
		{
			// Each flag is a two-way binding to the same-named property of option.CvStubContents,
			// which is read once here. The binding is disposed together with the view model
			// through CompositeDisposable.
			this.IsShowDiffOnlyCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsShowDiffOnlyCheckBoxShown).AddTo(this.CompositeDisposable);
			this.IsFilterAssemblyCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFilterAssemblyCheckBoxShown).AddTo(this.CompositeDisposable);
			this.IsFilterPartCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFilterPartCheckBoxShown).AddTo(this.CompositeDisposable);
			// No parent-child links are set up in this view model, so each of these four flags
			// changes independently of the others.
			this.IsSearchNameTextBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsSearchNameTextBoxShown).AddTo(this.CompositeDisposable);
		}

		/// <summary>
		/// Gets or sets a value indicating whether "IsShowDiffOnlyCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsShowDiffOnlyCheckBoxShown { get; }
		
		/// <summary>
		/// Gets or sets a value indicating whether "IsFilterAssemblyCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFilterAssemblyCheckBoxShown { get; }
		
		/// <summary>
		/// Gets or sets a value indicating whether "IsFilterPartCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFilterPartCheckBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsSearchNameTextBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsSearchNameTextBoxShown { get; }
	}
}
