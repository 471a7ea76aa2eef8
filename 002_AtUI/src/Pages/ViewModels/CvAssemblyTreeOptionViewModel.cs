namespace AtUI.Pages.ViewModels
{
	using System.Windows.Forms;


	using AtFormula;
	using AtFormula.Metadata;

	using Reactive.Bindings;
	using Reactive.Bindings.Extensions;

	/// <summary>
	/// ViewModel for the assembly tree options. It declares no flags of its own and relies entirely
	/// on the base class.
	/// </summary>
	public class CvAssemblyTreeOptionViewModel : GeneralWidgetOptionViewModel<CvAssemblyTreeOption>, IDisabledDataSourceWidgetOptionViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CvAssemblyTreeOptionViewModel"/> class.
		/// </summary>
		/// <param name="option">CvAssemblyTreeOption instance.</param>
		public CvAssemblyTreeOptionViewModel(CvAssemblyTreeOption option)
			: base(option)
		{
		}
	}
}
