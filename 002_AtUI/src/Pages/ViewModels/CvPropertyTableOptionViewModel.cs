namespace AtUI.Pages.ViewModels
{

	using AtFormula;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the Change Viewer Options
	/// </summary>
	public class CvPropertyTableOptionViewModel : GeneralWidgetOptionViewModel<CvPropertyTableOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CvPropertyTableOptionViewModel"/> class.
		/// </summary>
		/// <param name="option">Table Option instance.</param>
		public CvPropertyTableOptionViewModel(CvPropertyTableOption option)
			: base(option)
		{
		}
	}
}
