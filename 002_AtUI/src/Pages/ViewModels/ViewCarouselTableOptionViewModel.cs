/*
 * Sets up a view carousel widget's table options, with a display-name map for its property keys,
 * the reverse map, and a sorted list of names covering every key value.
 */
using AtFormula;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtUI.Pages.ViewModels {
	public class ViewCarouselTableOptionViewModel : TableWidgetOptionViewModel<ViewCarouselOption, ViewCarouselColumn, ViewCarouselFilterVM> {
		public static readonly IReadOnlyDictionary<ViewCarouselPropertyKey, string> PropertyKeyToDispNameMap = new Dictionary<ViewCarouselPropertyKey, string> {
			{ViewCarouselPropertyKey.Name, "Name"}
		};

		public static readonly IReadOnlyDictionary<string, ViewCarouselPropertyKey> DispNameToPropertyKeyMap = PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);

		/// <summary>
		/// Covers every enum value, so a key added to ViewCarouselPropertyKey without a map entry
		/// makes the dictionary indexer throw.
		/// </summary>
		public static IEnumerable<string> PropertyKeys => Enum.GetValues(typeof(ViewCarouselPropertyKey)).Cast<ViewCarouselPropertyKey>()
			.Select(x => PropertyKeyToDispNameMap[x])
			.OrderBy(x => x);

		public ViewCarouselTableOptionViewModel(ViewCarouselOption option) : base(option, c => VMPool.Get<AtFormula.AtWidget.Column, ViewCarouselColumn>(c)) { }
	}
}
