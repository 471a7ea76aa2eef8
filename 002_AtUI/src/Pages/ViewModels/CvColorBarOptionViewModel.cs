namespace AtUI.Pages.ViewModels
{
	using AtBase;

	using AtFormula;
	using AtFormula.AtWidget;
	using AtFormula.AtWidget.CvItem;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the Change Viewer Options
	/// </summary>
	public class CvColorBarOptionViewModel : GeneralWidgetOptionViewModel<CvColorBarOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CvColorBarOptionViewModel"/> class.
		/// </summary>
		/// <param name="option">CvColorBar Option instance.</param>
		public CvColorBarOptionViewModel(CvColorBarOption option)
			: base(option)
		{
		}
	}
}
