/*
 * Lets a bill-of-materials table widget's options be edited, and translates between BoM property
 * keys and their display names. The base class gets the option model and a column factory, which
 * it uses to turn model columns into pooled column view models. The static maps and the sorted key
 * list let the UI show readable names and turn a chosen name back into a key.
 */
using AtFormula;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtUI.Pages.ViewModels
{
    public class BoMTableOptionViewModel : TableWidgetOptionViewModel<BoMTableOption, BoMTableColumn, BoMTableFilterVM>
    {
        /// <summary>
        /// The lambda wraps each model column in a BoMTableColumn from VMPool.
        /// </summary>
        public BoMTableOptionViewModel(BoMTableOption option) : base(option, c => VMPool.Get<AtWidget.Column, BoMTableColumn>(c))
        {
        }

        public static readonly IReadOnlyDictionary<BoMPropertyKey, string> PropertyKeyToDispNameMap
            = new Dictionary<BoMPropertyKey, string>()
            {
                { BoMPropertyKey.PartName, "Part Name" },
                { BoMPropertyKey.PartNumber, "Part Number" },
                { BoMPropertyKey.PartRevision, "Part Revision" },
                { BoMPropertyKey.PartQuantity, "Part Quantity" },
                { BoMPropertyKey.PartIdentifier, "Part Identifier" },
                { BoMPropertyKey.PartMaterial, "Part Material" },
                { BoMPropertyKey.PartChangeHistory, "Part Change History" },
                { BoMPropertyKey.PartDescription, "Part Description" },
                { BoMPropertyKey.PartComment, "Part Comment" },
                { BoMPropertyKey.PartDefinition, "Part Definition" },
                { BoMPropertyKey.PartVersion, "Part Version" },
                { BoMPropertyKey.PartSource, "Part Source" },
                { BoMPropertyKey.PartLayer, "Part Layer" },
                { BoMPropertyKey.PartDensity, "Part Density" },
                { BoMPropertyKey.PartMass, "Part Mass" },
                { BoMPropertyKey.PartVolume, "Part Volume" },
                { BoMPropertyKey.PartSurfaceArea, "Part Surface Area" },
            };
        /// <summary>
        /// Built by inverting the forward map when the type is initialised. ToDictionary throws if
        /// two keys share a display name, so every name must be unique.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, BoMPropertyKey> DispNameToPropertyKeyMap = PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);
        /// <summary>
        /// Each enum value is looked up in the forward map, so every BoMPropertyKey needs an entry
        /// there or enumeration throws KeyNotFoundException; results come back in alphabetical
        /// order.
        /// </summary>
        public static IEnumerable<string> PropertyKeys => Enum.GetValues(typeof(BoMPropertyKey)).Cast<BoMPropertyKey>().Select(x => PropertyKeyToDispNameMap[x]).OrderBy(x => x);
    }
}
