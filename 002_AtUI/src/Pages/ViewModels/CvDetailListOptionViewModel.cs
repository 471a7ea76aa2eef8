namespace AtUI.Pages.ViewModels
{
	using System.Windows.Forms;


	using AtFormula;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the Change Viewer Options
	/// </summary>
	public class CvDetailListOptionViewModel : GeneralWidgetOptionViewModel<CvDetailListOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CvDetailListOptionViewModel"/> class.
		/// </summary>
		/// <param name="option">Detail List Option instance.</param>
		public CvDetailListOptionViewModel(CvDetailListOption option) : base(option)
		{
			// Each flag is a two-way binding to the same-named property of option.CvStubContents,
			// which is read once at construction. Every binding is added to CompositeDisposable,
			// so it ends when the view model is disposed.
			this.IsPrevButtonShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsPrevButtonShown).AddTo(this.CompositeDisposable);
			this.IsNextButtonShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsNextButtonShown).AddTo(this.CompositeDisposable);
			this.IsShowDiffOnlyCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsShowDiffOnlyCheckBoxShown).AddTo(this.CompositeDisposable);
			this.IsFilterGeometryCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFilterGeometryCheckBoxShown).AddTo(this.CompositeDisposable);
			this.IsFilterPMICheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFilterPMICheckBoxShown).AddTo(this.CompositeDisposable);
			this.IsFilterAttributesCheckBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsFilterAttributesCheckBoxShown).AddTo(this.CompositeDisposable);
			// The previous and next buttons, the diff-only check box, the three filter check boxes
			// and this combo box take part in no parent-child link.
			this.IsModelViewComboBoxShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsModelViewComboBoxShown).AddTo(this.CompositeDisposable);
			// The group list, its pop-up menu and the three menu items form a two-level tree. The
			// AddChildren calls below wire up that tree after all assignments; if they ran first,
			// they would be handed null properties.
			this.IsGroupListShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsGroupListShown).AddTo(this.CompositeDisposable);
			this.IsGroupListPopUpMenuShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsGroupListPopUpMenuShown).AddTo(this.CompositeDisposable);
            this.IsGroupListPopUpMenuAddShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
                x => x.IsGroupListPopUpMenuAddShown).AddTo(this.CompositeDisposable);
			this.IsGroupListPopUpMenuEditShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsGroupListPopUpMenuEditShown).AddTo(this.CompositeDisposable);
			this.IsGroupListPopUpMenuRemoveShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsGroupListPopUpMenuRemoveShown).AddTo(this.CompositeDisposable);
			// This is the same two-level tree as the group list: the element list, then its pop-up
			// menu, then the Move, Copy and Remove items.
			this.IsElementListShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsElementListShown).AddTo(this.CompositeDisposable);
			this.IsElementListPopUpMenuShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsElementListPopUpMenuShown).AddTo(this.CompositeDisposable);
			this.IsElementListPopUpMenuMoveToGroupShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsElementListPopUpMenuMoveToGroupShown).AddTo(this.CompositeDisposable);
			this.IsElementListPopUpMenuCopyToGroupShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsElementListPopUpMenuCopyToGroupShown).AddTo(this.CompositeDisposable);
			this.IsElementListPopUpMenuRemoveFromGroupShown = option.CvStubContents.ToReactivePropertyAsSynchronized(
				x => x.IsElementListPopUpMenuRemoveFromGroupShown).AddTo(this.CompositeDisposable);

			/* adding Parent - Children dependencies of widget components */
			this.IsGroupListShown.AddChildren(
				ReactivePropertyAtExtensions.Behavior.ParentRemainCheckedIfAllChildrenAreUnchecked,
				this.IsGroupListPopUpMenuShown).AddTo(this.CompositeDisposable);
			// The menu-to-item links use Behavior.Default, while the list-to-menu links use
			// ParentRemainCheckedIfAllChildrenAreUnchecked. Each level keeps its own behavior, so
			// changing one does not change the other.
			this.IsGroupListPopUpMenuShown.AddChildren(
				ReactivePropertyAtExtensions.Behavior.Default,
				this.IsGroupListPopUpMenuAddShown, this.IsGroupListPopUpMenuEditShown, this.IsGroupListPopUpMenuRemoveShown).AddTo(this.CompositeDisposable);
			// This mirrors the group list link: the element list is the parent of its pop-up menu
			// with ParentRemainCheckedIfAllChildrenAreUnchecked. The returned link is disposed
			// with the view model.
			this.IsElementListShown.AddChildren(
				ReactivePropertyAtExtensions.Behavior.ParentRemainCheckedIfAllChildrenAreUnchecked,
				this.IsElementListPopUpMenuShown).AddTo(this.CompositeDisposable);
			// These three items are children of the element list pop-up menu, which is itself a
			// child of IsElementListShown. The items therefore sit two levels below the element
			// list flag.
			this.IsElementListPopUpMenuShown.AddChildren(
				ReactivePropertyAtExtensions.Behavior.Default,
				this.IsElementListPopUpMenuMoveToGroupShown, this.IsElementListPopUpMenuCopyToGroupShown, this.IsElementListPopUpMenuRemoveFromGroupShown).AddTo(this.CompositeDisposable);
		}

		/// <summary>
		/// Gets prev button is shown
		/// </summary>
		public ReactiveProperty<bool> IsPrevButtonShown { get; }

		/// <summary>
		/// Gets next button is shown
		/// </summary>
		public ReactiveProperty<bool> IsNextButtonShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsShowDiffOnlyCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsShowDiffOnlyCheckBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsFilterGeometryCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFilterGeometryCheckBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsFilterPMICheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFilterPMICheckBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsFilterAttributesCheckBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsFilterAttributesCheckBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsModelViewComboBox" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsModelViewComboBoxShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsGroupList" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsGroupListShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsGroupListPopUpMenu" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsGroupListPopUpMenuShown { get; }

        /// <summary>
        /// Gets or sets a value indicating whether "IsGroupListPopUpMenuAdd" widget is shown or not.
        /// </summary>
        public ReactiveProperty<bool> IsGroupListPopUpMenuAddShown { get; }

        /// <summary>
        /// Gets or sets a value indicating whether "IsGroupListPopUpMenuEdit" widget is shown or not.
        /// </summary>
        public ReactiveProperty<bool> IsGroupListPopUpMenuEditShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsGroupListPopUpMenuRemove" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsGroupListPopUpMenuRemoveShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsElementList" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsElementListShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsElementListPopUpMenu" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsElementListPopUpMenuShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsElementListPopUpMenuMoveToGroup" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsElementListPopUpMenuMoveToGroupShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsElementListPopUpMenuCopyToGroup" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsElementListPopUpMenuCopyToGroupShown { get; }

		/// <summary>
		/// Gets or sets a value indicating whether "IsElementListPopUpMenuRemoveFromGroup" widget is shown or not.
		/// </summary>
		public ReactiveProperty<bool> IsElementListPopUpMenuRemoveFromGroupShown { get; }
	}
}
