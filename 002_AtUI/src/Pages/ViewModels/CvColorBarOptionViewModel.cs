namespace AtUI.Pages.ViewModels
{

	using AtFormula;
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
