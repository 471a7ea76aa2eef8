/*
 * Edits the options of a PMI table widget. It extends the shared table-option base with PMI column
 * view models from VMPool, a filter wrapping the option's PMI filter, and static maps between PMI
 * property keys and the labels shown to the user. The filter reports its selected keys as labels.
 * These are turned back into keys through the reverse map and pushed into each column, so the
 * columns follow the filter. The filter's error state is merged into the base error state, so the
 * options count as invalid while either side has errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AtFormula;
using AtFormula.Metadata;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using static AtFormula.AtWidget;
namespace AtUI.Pages.ViewModels
{
    public class PMITableOptionViewModel : TableWidgetOptionViewModel<PMITableOption, PMITableColumn, PMITableFilterVM>
    {
        /// <summary>
        /// Assigned once, in the constructor. The column subscription is bound to this instance, so
        /// replacing it later would leave the columns following the old filter.
        /// </summary>
        public PMITableFilter Filter { get; private set; }
        /// <summary>
        /// Forwards AtEnumViewModel&lt;PMIType&gt;.Values on each read; nothing is cached here.
        /// </summary>
        public static IEnumerable<AtEnumViewModel<PMIType>> PmiTypes => AtEnumViewModel<PMIType>.Values;
        /// <summary>
        /// Maps each supported PMI property key to its display label. The filter works in labels,
        /// so every label must be unique. The reverse map below is built from this one with
        /// ToDictionary, which throws on a duplicate value and would fail the type's static
        /// initialization. A key missing here cannot be reached through the reverse lookup.
        /// </summary>
        public static readonly IReadOnlyDictionary<PMIPropertyKey, string> PropertyKeyToDispNameMap = new Dictionary<PMIPropertyKey, string>
        {
            {PMIPropertyKey.PMIAroundFlag, "All Around"},
            {PMIPropertyKey.PMIDatumLabelValue, "Datum Label"},
            {PMIPropertyKey.PMIGeomTolCharacteristicValue1, "Geom. Tol. Characteristic (1st)"},
            {PMIPropertyKey.PMIGeomTolCharacteristicValue2, "Geom. Tol. Characteristic (2nd)"},
            {PMIPropertyKey.PMIGeomTolCharacteristicValue3, "Geom. Tol. Characteristic (3rd)"},
            {PMIPropertyKey.PMIModifierType1, "Modifier"},
            {PMIPropertyKey.PMIModifierType2, "Modifier (2nd)"},
            {PMIPropertyKey.PMIPrimaryCompoundModifierType1, "Primary Compound Modifier" },
            {PMIPropertyKey.PMIPrimaryCompoundModifierType2, "Primary Compound Modifier (2nd)" },
            {PMIPropertyKey.PMIPrimaryDatumLetterValue1, "Datum (1st, Cell 1)" },
            {PMIPropertyKey.PMIPrimaryDatumLetterValue2, "Datum (1st, Cell 2)" },
            {PMIPropertyKey.PMIPrimaryDatumLetterValue3, "Datum (1st, Cell 3)" },
            {PMIPropertyKey.PMIPrimaryModifierType1, "Primary Modifier" },
            {PMIPropertyKey.PMIPrimaryModifierType2, "Primary Modifier (2nd)" },
            {PMIPropertyKey.PMIProjectedValue1, "Projected Value (1st)" },
            {PMIPropertyKey.PMIProjectedValue2, "Projected Value (2nd)" },
            {PMIPropertyKey.PMIProjectedValue3, "Projected Value (3rd)" },
            {PMIPropertyKey.PMISecondaryCompoundModifierType1, "Secondary Compound Modifier"},
            {PMIPropertyKey.PMISecondaryCompoundModifierType2, "Secondary Compound Modifier (2nd)" },
            {PMIPropertyKey.PMISecondaryDatumLetterValue1, "Datum (2nd, Cell 1)"},
            {PMIPropertyKey.PMISecondaryDatumLetterValue2, "Datum (2nd, Cell 2)"},
            {PMIPropertyKey.PMISecondaryDatumLetterValue3, "Datum (2nd, Cell 3)"},
            {PMIPropertyKey.PMISecondaryModifierType1, "Secondary Modifier" },
            {PMIPropertyKey.PMISecondaryModifierType2, "Secondary Modifier (2nd)" },
            {PMIPropertyKey.PMITertiaryCompoundModifierType1, "Tertiary Compound Modifier"},
            {PMIPropertyKey.PMITertiaryCompoundModifierType2, "Tertiary Compound Modifier (2nd)" },
            {PMIPropertyKey.PMITertiaryDatumLetterValue1, "Datum (3rd, Cell 1)"},
            {PMIPropertyKey.PMITertiaryDatumLetterValue2, "Datum (3rd, Cell 2)"},
            {PMIPropertyKey.PMITertiaryDatumLetterValue3, "Datum (3rd, Cell 3)"},
            {PMIPropertyKey.PMITertiaryModifierType1, "Tertiary Modifier"},
            {PMIPropertyKey.PMITertiaryModifierType2, "Tertiary Modifier (2nd)"},
            {PMIPropertyKey.PMIViewName, "Name"},
            {PMIPropertyKey.PMIVisualName, "Ref. PMI Type"},
            {PMIPropertyKey.PMIVisualValue, "Ref. PMI Text Rep."},
            {PMIPropertyKey.PMIText, "Text Rep."},
            {PMIPropertyKey.PMIToleranceValue1, "Tolerance (1st)"},
            {PMIPropertyKey.PMIToleranceValue2, "Tolerance (2nd)"},
            {PMIPropertyKey.PMIToleranceValue3, "Tolerance (3rd)"},
            {PMIPropertyKey.PMIToleranceClassValue1, "Tolerance Class (1st)"},
            {PMIPropertyKey.PMIToleranceClassValue2, "Tolerance Class (2nd)"},
            {PMIPropertyKey.PMIType, "Type"},
            {PMIPropertyKey.PMIUnitSystemValue1, "Unit System (1st)"},
            {PMIPropertyKey.PMIUnitSystemValue2, "Unit System (2nd)"},
            {PMIPropertyKey.PMIValue1, "Value (1st)"},
            {PMIPropertyKey.PMIValue2, "Value (2nd)"},
            {PMIPropertyKey.PMIWITryIt, "Subtype"},
            {PMIPropertyKey.PMIWeldAnnotationLowerString, "Lower String"},
            {PMIPropertyKey.PMIWeldAnnotationUpperString, "Upper String"},
            {PMIPropertyKey.PMIWeldAnnotationWopPrefixValue1, "Prefix (1st)"},
            {PMIPropertyKey.PMIWeldAnnotationWopPrefixValue2, "Prefix (2nd)"},
            {PMIPropertyKey.PMIWeldAnnotationWopPrefixValue3, "Prefix (3rd)"},
            {PMIPropertyKey.PMIWeldAnnotationWopSuffixValue1, "Suffix (1st)"},
            {PMIPropertyKey.PMIWeldAnnotationWopSuffixValue2, "Suffix (2nd)"},
            {PMIPropertyKey.PMIWeldAnnotationWopSuffixValue3, "Suffix (3rd)"},
            {PMIPropertyKey.WpoFieldSymbol, "Field Symbol"},
            {PMIPropertyKey.WpoFlag, "Reference Flag"},
            {PMIPropertyKey.WpoSpecialDirective, "Special Directive"},
            {PMIPropertyKey.WpoStaggeredFlag, "Staggered Flag"},
            {PMIPropertyKey.WpoTestMethodAttribute, "Test Method"},
            {PMIPropertyKey.WpoWLGAngle, "Groove Angle (Lower)"},
            {PMIPropertyKey.WpoWLGLongitudinalSize, "Longitudinal Size (Lower)"},
            {PMIPropertyKey.WpoWLGRootRadius, "Root Radius (Lower)"},
            {PMIPropertyKey.WpoWLGRootSpacing, "Root Spacing (Lower)"},
            {PMIPropertyKey.WpoWLGStaggeredSize, "Staggered Size (Lower)"},
            {PMIPropertyKey.WpoWLGSurfaceCondition, "Surface Condition (Lower)"},
            {PMIPropertyKey.WpoWLGSurfaceFinishValues, "Surface Finish (Lower)"},
            {PMIPropertyKey.WpoWLGTotalSize, "Total Size (Lower)"},
            {PMIPropertyKey.WpoWLGWeldSize, "Weld Size (Lower)"},
            {PMIPropertyKey.WpoWLGWeldType, "Weld Type (Lower)"},
            {PMIPropertyKey.WpoWUPAngle, "Groove Angle (Upper)"},
            {PMIPropertyKey.WpoWUPLongitudinalSize, "Longitudinal Size (Upper)"},
            {PMIPropertyKey.WpoWUPRootRadius, "Root Radius (Upper)"},
            {PMIPropertyKey.WpoWUPRootSpacing, "Root Spacing (Upper)"},
            {PMIPropertyKey.WpoWUPStaggeredSize, "Staggered Size (Upper)"},
            {PMIPropertyKey.WpoWUPSurfaceCondition, "Surface Condition (Upper)"},
            {PMIPropertyKey.WpoWUPSurfaceFinishValues, "Surface Finish (Upper)"},
            {PMIPropertyKey.WpoWUPTotalSize, "Total Size (Upper)"},
            {PMIPropertyKey.WpoWUPWeldSize, "Weld Size (Upper)"},
            {PMIPropertyKey.WpoWUPWeldType, "Weld Type (Upper)"},
            {PMIPropertyKey.WriCoordinatedEntity, "Coordinated Entity"},
            {PMIPropertyKey.WriLocatorNote, "Locator Note"},
            {PMIPropertyKey.WriLocatorPartNumber, "Locator Part Number"},
            {PMIPropertyKey.WriLocatorRefFlag, "Locator Reference Flag"},
            {PMIPropertyKey.WriLocatorSymbolType, "Locator Symbol Type"},
            {PMIPropertyKey.WriLocatorType, "Locator Type"},
            {PMIPropertyKey.WroCriticalAttribute, "Critical"},
            {PMIPropertyKey.WroDiameter, "Diameter"},
            {PMIPropertyKey.WroGeometryFlag, "Geometry Flag"},
            {PMIPropertyKey.WroGroupID, "Group ID"},
            {PMIPropertyKey.WroInspectionFlagAttribute, "Inspection Flag"},
            {PMIPropertyKey.WroJointID, "Joint ID"},
            {PMIPropertyKey.WroLifeCycleStandardAttribute, "Life-Cycle Standard"},
            {PMIPropertyKey.WroManufacturingCode, "Manufacturing Code"},
            {PMIPropertyKey.WroProcess, "Process"},
            {PMIPropertyKey.WroShapeType, "Shape Type"},
            {PMIPropertyKey.WroType, "Weld Type"},
            {PMIPropertyKey.WroUserField5, "Field5"},
            {PMIPropertyKey.WroUserField6, "Field6"},
            {PMIPropertyKey.WroUserField7, "Field7"},
            {PMIPropertyKey.WroUserField8, "Field8"},
            {PMIPropertyKey.WroUserField9, "Field9"},
            {PMIPropertyKey.WroUserField10, "Field10"},
        };
        /// <summary>
        /// Reverse lookup from label to key; for example, "Weld Type (Upper)" maps to
        /// WpoWUPWeldType. Static initializers run in textual order, so this must stay below
        /// PropertyKeyToDispNameMap. If it were moved above, the source map would still be null and
        /// initialization would throw.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, PMIPropertyKey> DispNameToPropertyKeyMap = PropertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);
        /// <summary>
        /// Builds a new list on each read and sorts it with the default string comparer, so the
        /// labels "Name", "Text Rep." and "Type" come out in exactly that order. The indexer
        /// lookups throw if any of these three keys is removed from the forward map.
        /// </summary>
        public static IEnumerable<string> FilterTablePropertyKeys => new List<string> {PropertyKeyToDispNameMap[PMIPropertyKey.PMIViewName], PropertyKeyToDispNameMap[PMIPropertyKey.PMIText], PropertyKeyToDispNameMap[PMIPropertyKey.PMIType]}
            .OrderBy(x => x);

        /// <summary>
        /// Each model column is turned into its PMITableColumn view model through VMPool.Get.
        /// </summary>
        public PMITableOptionViewModel(PMITableOption option) : base(option, c => VMPool.Get<Column, PMITableColumn>(c))
        {
            // Wraps the option's own PmiFilter, which belongs to the same option object passed to
            // the base, so filter edits land in that option.
            Filter = new PMITableFilter(option.PmiFilter);
            // Passing true makes ObserveProperty emit the current PropertyKeys at once, so the
            // columns match the filter during construction and again after each later change. Each
            // label is mapped back to its key. The Select is lazy, so a label missing from the
            // reverse map throws KeyNotFoundException only when a column enumerates the sequence,
            // and each column enumerates it again on its own. ColumnSettings is copied with ToList
            // to get List.ForEach, and Cast throws if an entry is not a PMITableColumn.
            Filter.ObserveProperty(x => x.PropertyKeys, true)
                .Select(x => x.Select(y => DispNameToPropertyKeyMap[y]))
                .Subscribe(x => ColumnSettings.Cast<PMITableColumn>().ToList().ForEach(c => c.ReflectPropertyKey(x)))
                .AddTo(CompositeDisposable);
            // CombineLatest emits nothing until both the base HasErrors and Filter.HasErrors have
            // produced a value. After that it emits their OR on every change: for example, false
            // and true give true, and only false and false give false. The single | works like ||
            // here because both operands are plain bools.
            AddToHasErrors(HasErrors.CombineLatest(Filter.HasErrors, (x, y) => x | y));
        }
    }
}
