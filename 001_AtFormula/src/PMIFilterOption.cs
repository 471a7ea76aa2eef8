/*
 * Keeps the PMI table's type selection in the data model's priority filter. The filter's
 * FilterStrings list holds the chosen PMIType names, and FilterString holds the same names joined
 * with commas. The constructor reuses an existing priority filter or creates one with every type
 * selected. The Contain properties toggle single types through Set, which keeps both forms in step
 * and raises change notifications. ApplicablePropertyKeys maps the current selection to the PMI
 * properties that can appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// PMI表のPMIの種類による絞り込み。データモデルの優先フィルタのFilterStringsに、選ばれた種類を保持します。
    /// </summary>
    public class PMIFilterOption : AtFormulaBase
    {
        /// <summary>
        /// This key is derived from the PMIType property key, so the filter matches on each PMI's
        /// type column.
        /// </summary>
        public static readonly string TypeObjectKey = AtWidget.ToSystemObjectKey(nameof(PMIPropertyKey.PMIType));

        public PMIFilterOption(AtDataModel.DataModel dataModel)
        {
            // Only the first priority filter is used; any further priority filters are left
            // untouched.
            Filter = dataModel.Filters.FirstOrDefault(x => x.IsPriorityFilter);
            if (Filter == null)
            {
                Filter = new AtDataModel.Filter(TypeObjectKey) { IsPriorityFilter = true };
                foreach (var type in Enum.GetNames(typeof(PMIType)))
                {
                    Filter.FilterStrings.Add(type);
                }
                // With all twelve types added, the string reads
                // "Note,Dimension,Datum,DatumTarget,GDT,Roughness,BoC,LineWeld,SpotWeld,Locator,Other,Table".
                Filter.FilterString = string.Join(",", Filter.FilterStrings);
                dataModel.Filters.Add(Filter);
            }
        }

        public AtDataModel.Filter Filter { get; }

        public IEnumerable<PMIType> GetPMITypes()
        {
            // Enum.Parse throws if a stored string is not a PMIType name. The result is lazy, so
            // it is parsed again each time it is enumerated.
            return Filter.FilterStrings.Select(x => (PMIType)Enum.Parse(typeof(PMIType), x));
        }

        /// <summary>
        /// 選ばれた種類のPMIが持つ属性
        /// </summary>
        public IEnumerable<PMIPropertyKey> ApplicablePropertyKeys
        {
            get
            {
                // Parsed once into a list so the check for each property key does not parse the
                // filter strings again.
                var types = GetPMITypes().ToList();
                // Attributes（ユーザー属性）は種類によらない
                return Enum.GetValues(typeof(PMIPropertyKey)).Cast<PMIPropertyKey>().Where(x => x != PMIPropertyKey.Attributes && TypesHaving(x).Any(types.Contains));
            }
        }

        /// <summary>
        /// 属性を持つPMIの種類（属性名の接頭辞による）
        /// </summary>
        private static IEnumerable<PMIType> TypesHaving(PMIPropertyKey key)
        {
            // The order of these checks matters. For example, PMIPrimaryDatumLetterValue1 matches
            // PMIPrimary and returns GDT before the PMIDatum test is reached. With only Dimension
            // selected, the result holds PMIValue, PMITolerance and PMIUnit keys plus the keys
            // that match no prefix, such as PMIText and PMIType.
            var name = key.ToString();
            if (name.StartsWith("Wpo") || name.StartsWith("PMIWeldAnnotation")) return new[] { PMIType.LineWeld };
            if (name.StartsWith("Wro")) return new[] { PMIType.SpotWeld };
            if (name.StartsWith("Wri")) return new[] { PMIType.Locator };
            if (name.StartsWith("PMIGeomTol") || name.StartsWith("PMIPrimary") || name.StartsWith("PMISecondary") || name.StartsWith("PMITertiary") || name.StartsWith("PMIModifier") || name.StartsWith("PMIProjected")) return new[] { PMIType.GDT };
            if (name.StartsWith("PMIDatum")) return new[] { PMIType.Datum, PMIType.DatumTarget };
            if (name.StartsWith("PMIValue") || name.StartsWith("PMITolerance") || name.StartsWith("PMIUnit")) return new[] { PMIType.Dimension };
            // A key matching no prefix applies to every type.
            return Enum.GetValues(typeof(PMIType)).Cast<PMIType>();
        }

        private bool Contains(PMIType type) => Filter.FilterStrings.Contains(type.ToString());

        private void Set(PMIType type, bool value, string propertyName)
        {
            // An unchanged value exits early, so no string rewrite and no notification happen.
            if (value == Contains(type))
            {
                return;
            }
            if (value)
            {
                Filter.FilterStrings.Add(type.ToString());
            }
            else
            {
                Filter.FilterStrings.Remove(type.ToString());
            }
            // The joined string follows the list order. Removing Note and adding it back therefore
            // moves it to the end: "Dimension,…,Table,Note".
            Filter.FilterString = string.Join(",", Filter.FilterStrings);
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Each property passes its own name because Set is shared by all twelve properties and
        /// raises the notification on their behalf.
        /// </summary>
        public bool ContainNote { get => Contains(PMIType.Note); set => Set(PMIType.Note, value, nameof(ContainNote)); }
        public bool ContainDimension { get => Contains(PMIType.Dimension); set => Set(PMIType.Dimension, value, nameof(ContainDimension)); }
        public bool ContainDatum { get => Contains(PMIType.Datum); set => Set(PMIType.Datum, value, nameof(ContainDatum)); }
        public bool ContainDatumTarget { get => Contains(PMIType.DatumTarget); set => Set(PMIType.DatumTarget, value, nameof(ContainDatumTarget)); }
        public bool ContainGDT { get => Contains(PMIType.GDT); set => Set(PMIType.GDT, value, nameof(ContainGDT)); }
        public bool ContainRoughness { get => Contains(PMIType.Roughness); set => Set(PMIType.Roughness, value, nameof(ContainRoughness)); }
        public bool ContainBoC { get => Contains(PMIType.BoC); set => Set(PMIType.BoC, value, nameof(ContainBoC)); }
        public bool ContainLineWeld { get => Contains(PMIType.LineWeld); set => Set(PMIType.LineWeld, value, nameof(ContainLineWeld)); }
        public bool ContainSpotWeld { get => Contains(PMIType.SpotWeld); set => Set(PMIType.SpotWeld, value, nameof(ContainSpotWeld)); }
        public bool ContainLocator { get => Contains(PMIType.Locator); set => Set(PMIType.Locator, value, nameof(ContainLocator)); }
        public bool ContainOther { get => Contains(PMIType.Other); set => Set(PMIType.Other, value, nameof(ContainOther)); }
        public bool ContainTable { get => Contains(PMIType.Table); set => Set(PMIType.Table, value, nameof(ContainTable)); }
    }
}
