namespace AtUI.Pages.ViewModels
{

	using AtFormula;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the Change Viewer Options
	/// </summary>
	public class Cv3DViewOptionViewModel : GeneralWidgetOptionViewModel<Cv3DViewOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Cv3DViewOptionViewModel"/> class.
		/// </summary>
		/// <param name="option">3D View Option instance.</param>
		public Cv3DViewOptionViewModel(Cv3DViewOption option)
			: base(option)
		{
			// Each flag is bound two-way to the same-named property of option.CvStubContents, so a
			// change made here is written back to the option and a change on the option shows up
			// here. AddTo ties each binding to CompositeDisposable, so disposing the view model
			// stops the syncing.
			this.IsClearSelectionButtonShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsClearSelectionButtonShown).AddTo(this.CompositeDisposable);
			// CvStubContents is read once, at construction. If the option later gets a new
			// CvStubContents instance, these properties stay bound to the old one.
			this.IsFitModeSelectorShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFitModeSelectorShown).AddTo(this.CompositeDisposable);
			this.IsRenderingModeComboBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsRenderingModeComboBoxShown).AddTo(this.CompositeDisposable);
			this.IsAssemblyColorMapComboBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsAssemblyColorMapComboBoxShown).AddTo(this.CompositeDisposable);
			this.IsPopUpMenuButtonShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsPopUpMenuButtonShown).AddTo(this.CompositeDisposable);
			// This flag and the next one become children of IsPopUpMenuButtonShown in the
			// AddChildren call at the end. That call has to stay after all the assignments,
			// because get-only properties are null until they are set.
			this.IsPopUpMenuShowPMIShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsPopUpMenuShowPMIShown).AddTo(this.CompositeDisposable);
			this.IsPopUpMenuShowUnselectedPartsShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsPopUpMenuShowUnselectedPartsShown).AddTo(this.CompositeDisposable);
			this.IsPopUpMenuHighlightWithTransparentFacesShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsPopUpMenuHighlightWithTransparentFacesShown).AddTo(this.CompositeDisposable);
			this.IsReloadButtonShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsReloadButtonShown).AddTo(this.CompositeDisposable);
			// This flag is not passed to AddChildren, so the pop-up menu link never touches it.
			this.IsShowPmiAtStartUpShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsShowPmiAtStartUpShown).AddTo(this.CompositeDisposable);

			/* adding Parent - Children dependencies of widget components */
			this.IsPopUpMenuButtonShown.AddChildren(
				ReactivePropertyAtExtensions.Behavior.Default,
				this.IsPopUpMenuShowPMIShown, this.IsPopUpMenuShowUnselectedPartsShown, this.IsPopUpMenuHighlightWithTransparentFacesShown).AddTo(this.CompositeDisposable);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the clear selection button should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsClearSelectionButtonShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the fit mode selector should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFitModeSelectorShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the rendering mode comboBox should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsRenderingModeComboBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the assembly color map comboBox should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsAssemblyColorMapComboBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the pop up menu should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsPopUpMenuButtonShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the "Show PMI" sub menu item should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsPopUpMenuShowPMIShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the "Show Unselected Parts" sub menu item should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsPopUpMenuShowUnselectedPartsShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the "Highlight with Transparent Faces" sub menu item should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsPopUpMenuHighlightWithTransparentFacesShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the reload button should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsReloadButtonShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "Show PMI at startup" sub menu item should be shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsShowPmiAtStartUpShown { get; }
	}
}
