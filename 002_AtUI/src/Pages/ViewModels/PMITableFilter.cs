/*
 * Exposes one validated on/off toggle per PMI category for a filter, each two-way synced with a
 * PMIFilterOption, plus a sorted list of display names for the property keys that apply. Every
 * toggle shares the ContainsAny rule, which rejects an off value whenever the option reports no
 * PMI types. When the filter's string collection changes, all twelve toggles are revalidated and
 * PropertyKeys is re-announced, because both read state held by the option rather than by a single
 * toggle.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;

namespace AtUI.Pages.ViewModels {
	public class PMITableFilter : FilterViewModel {
		public PMITableFilter(PMIFilterOption filterOption) : base(filterOption.Filter) {
			_filterOption = filterOption;
			// Revalidates every toggle rather than only one, since each toggle's rule reads the
			// whole option; _properties builds a fresh array of all twelve on each access.
			filterOption.Filter.FilterStrings.CollectionChangedAsObservable()
				.Subscribe(_ => {
					_properties.ToList().ForEach(x => x.ForceValidate());

					OnPropertyChanged(nameof(PropertyKeys));
				})
				.AddTo(CompositeDisposable);

			ContainNote = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainNote)
				.SetValidateAttributeEx(() => ContainNote, this)
				.AddTo(CompositeDisposable);
			ContainDimension = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainDimension)
				.SetValidateAttributeEx(() => ContainDimension, this)
				.AddTo(CompositeDisposable);
			ContainDatum = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainDatum)
				.SetValidateAttributeEx(() => ContainDatum, this)
				.AddTo(CompositeDisposable);
			ContainDatumTarget = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainDatumTarget)
				.SetValidateAttributeEx(() => ContainDatumTarget, this)
				.AddTo(CompositeDisposable);
			ContainGDT = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainGDT)
				.SetValidateAttributeEx(() => ContainGDT, this)
				.AddTo(CompositeDisposable);
			ContainRoughness = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainRoughness)
				.SetValidateAttributeEx(() => ContainRoughness, this)
				.AddTo(CompositeDisposable);
			ContainBoC = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainBoC)
				.SetValidateAttributeEx(() => ContainBoC, this)
				.AddTo(CompositeDisposable);
			ContainLineWeld = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainLineWeld)
				.SetValidateAttributeEx(() => ContainLineWeld, this)
				.AddTo(CompositeDisposable);
			ContainSpotWeld = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainSpotWeld)
				.SetValidateAttributeEx(() => ContainSpotWeld, this)
				.AddTo(CompositeDisposable);
			ContainLocator = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainLocator)
				.SetValidateAttributeEx(() => ContainLocator, this)
				.AddTo(CompositeDisposable);
			ContainOther = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainOther)
				.SetValidateAttributeEx(() => ContainOther, this)
				.AddTo(CompositeDisposable);
			ContainTable = filterOption.ToReactivePropertyAsSynchronized(x => x.ContainTable)
				.SetValidateAttributeEx(() => ContainTable, this)
				.AddTo(CompositeDisposable);

			AddToHasErrors(ContainNote.ObserveHasErrors);
		}


		/// <summary>
		/// Kept so that the static ContainsAny rule and PropertyKeys can reach the option through
		/// the instance.
		/// </summary>
		private PMIFilterOption _filterOption;


		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainNote { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainDimension { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainDatum { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainDatumTarget { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainGDT { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainRoughness { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainLineWeld { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainSpotWeld { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainLocator { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainOther { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainBoC { get; }
		[CustomValidation(typeof(PMITableFilter), nameof(ContainsAny))]
		public ReactiveProperty<bool> ContainTable { get; }


		/// <summary>
		/// Invoked through CustomValidation with the toggle's value and this filter as
		/// ObjectInstance. A true value always passes. A false value fails only when GetPMITypes()
		/// yields nothing, for example when every category is off. The failure carries a null
		/// message, so it has no text.
		/// </summary>
		public static ValidationResult ContainsAny(bool value, ValidationContext context) {
			if (!value && !(context.ObjectInstance as PMITableFilter)._filterOption.GetPMITypes().Any()) {
				return new ValidationResult(null);
			}

			return ValidationResult.Success;
		}


		/// <summary>
		/// The order differs from the property declarations, but the revalidation loop only needs
		/// all twelve toggles to be present.
		/// </summary>
		private ReactiveProperty<bool>[] _properties => new ReactiveProperty<bool>[] {
			ContainNote, ContainDimension, ContainDatum, ContainDatumTarget, ContainGDT,
			ContainRoughness, ContainBoC, ContainLineWeld, ContainSpotWeld, ContainLocator, ContainOther,	ContainTable
		};

		/// <summary>
		/// Maps each applicable key to its display name through PMITableOptionViewModel's map and
		/// sorts the names alphabetically. The list is recomputed on every read, so the change
		/// notification raised by the collection handler is enough to refresh it.
		/// </summary>
		public IEnumerable<string> PropertyKeys => _filterOption.ApplicablePropertyKeys
			.Select(x => PMITableOptionViewModel.PropertyKeyToDispNameMap[x])
			.OrderBy(x => x);
	}
}
