/*
 * Builds view models for text widget options on top of the general widget option view model. The
 * generic base adds two fixed entries after the data source choices: a separator and a "by trigger
 * action" item. Choosing that item sets the widget's ByTriggerAction flag, and the base also
 * mirrors the text field's Editable flag. The model-attribute variant lets the user pick either a
 * built-in system property, by display name, or a custom property name typed in by hand. The
 * custom name is required only while the property type is User, and it is revalidated whenever the
 * selection or the type changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Separator = System.Windows.Controls.Separator;

namespace AtUI.Pages.ViewModels
{
    public class TextOptionViewModel<T>
        : GeneralWidgetOptionViewModel<T>
        where T : class, ITextWidgetOption, INotifyPropertyChanged
    {
        /// <summary>
        /// The collection is static, so every instance appends the same two item objects.
        /// </summary>
        private static readonly ObservableCollection<object> _appendItem = new()
        {
            ComboBoxItem.Separator,
            ComboBoxItem.ByTriggerAction,
        };

        public TextOptionViewModel(T option) : base(option)
        {
            // The combined list starts with the base candidates followed by the appended items,
            // and it takes later changes from the base collection's change stream. disposeElement:
            // false keeps the shared static items from being disposed along with one view model.
            DataSourceCandidates = DataSourceCandidates.Concat(_appendItem).ToReadOnlyReactiveCollection(DataSourceCandidates.ToCollectionChanged(), disposeElement: false).AddTo(CompositeDisposable);

            // The flag is true only when the selection is the ByTriggerAction item; any other
            // selection, including null, clears it.
            SelectedDataSource
                .Subscribe(x => option.Widget.ByTriggerAction = (x == ComboBoxItem.ByTriggerAction))
                .AddTo(CompositeDisposable);

            TextFieldEditEnabled = option.Widget.TextContents
                .ToReactivePropertyAsSynchronized(x => x.Editable)
                .AddTo(CompositeDisposable);
        }

        public ReactiveProperty<bool> TextFieldEditEnabled { get; }
    }

    public class InitialTextOptionViewModel
        : TextOptionViewModel<InitialTextOption>
    {
        public InitialTextOptionViewModel(InitialTextOption option) : base(option)
        {
        }
    }

    public class PlainTextOptionViewModel
        : TextOptionViewModel<PlainTextOption>
    {
        public PlainTextOptionViewModel(PlainTextOption option) : base(option)
        {
        }
    }

    public class ModelAttributeTextOptionViewModel : TextOptionViewModel<ModelAttributeTextOption>
    {
        public static readonly string CustomPropertyLabel = "Enter property name...";
        /// <summary>
        /// Keys are stored as the enum member names from ToString, so "PartMass" maps to "Part
        /// Mass"; option values are stored in this name form.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> propertyKeyToDispNameMap = new Dictionary<SystemPropertyKeys, string>()
        {
            { SystemPropertyKeys.PartIdentifier                 , "Part Identifier"                 },
            { SystemPropertyKeys.PartName                       , "Part Name"                       },
            { SystemPropertyKeys.PartNumber                     , "Part Number"                     },
            { SystemPropertyKeys.NativeFileName                 , "Native File Name"                },
            { SystemPropertyKeys.NativeFileBaseName             , "Native File Base Name"           },
            { SystemPropertyKeys.NativeCadVersion               , "Native CAD Version"              },
            { SystemPropertyKeys.ExecutedCadVersion             , "Executed CAD Version"            },
            { SystemPropertyKeys.PartChangeHistory              , "Part Change History"             },
            { SystemPropertyKeys.PartDescription                , "Part Description"                },
            { SystemPropertyKeys.PartComment                    , "Part Comment"                    },
            { SystemPropertyKeys.Definition                     , "Part Definition"                 },
            { SystemPropertyKeys.Version                        , "Part Version"                    },
            { SystemPropertyKeys.Revision                       , "Part Revision"                   },
            { SystemPropertyKeys.Source                         , "Part Source"                     },
            { SystemPropertyKeys.Layer                          , "Part Layer"                      },
            { SystemPropertyKeys.NativeFileModifiedDate         , "Native File Modified Date"       },
            { SystemPropertyKeys.NativeFileSize                 , "Native File Size"                },
            { SystemPropertyKeys.PartMaterial                   , "Part Material"                   },
            { SystemPropertyKeys.PartDensity                    , "Part Density"                    },
            { SystemPropertyKeys.PartVolume                     , "Part Volume"                     },
            { SystemPropertyKeys.PartMass                       , "Part Mass"                       },
            { SystemPropertyKeys.PartSurfaceArea                , "Part Surface Area"               },
        }.ToDictionary(x => x.Key.ToString(), x => x.Value);

        /// <summary>
        /// This reverse map turns a chosen display name back into a key. It relies on the display
        /// names being distinct, because ToDictionary throws on a duplicate key during type
        /// initialization.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> dispNameToPropertyKeyMap = propertyKeyToDispNameMap.ToDictionary(x => x.Value, x => x.Key);

        private static IEnumerable<object>? _propertyKeys;
        public static IEnumerable<object> PropertyKeys
        {
            get
            {
                // The list is built on first access and cached. It holds the display names in
                // ordinal-free default string order, then a separator, then the custom-property
                // label as the last choice.
                if (_propertyKeys == null)
                {
                    _propertyKeys = dispNameToPropertyKeyMap.Keys.OrderBy(x => x).Concat(new object[]
                    {
                        new Separator(),
                        CustomPropertyLabel
                    });
                }

                return _propertyKeys;
            }
        }

        public ReactiveProperty<string> SystemPropertyKey { get; }
        [CustomValidation(typeof(ModelAttributeTextOptionViewModel), nameof(ValidateUserPropertyKey))]
        public ReactiveProperty<string> UserPropertyKey { get; }

        /// <summary>
        /// Called through the CustomValidation attribute. It reports an error only when the value
        /// is null or empty and the view model's type is User; a System type, or a non-view-model
        /// instance, always passes.
        /// </summary>
        public static ValidationResult ValidateUserPropertyKey(string? value, ValidationContext context)
        {
            var vm = context.ObjectInstance as ModelAttributeTextOptionViewModel;

            if (string.IsNullOrEmpty(value))
                if (vm != null)
                    if (vm.SelectedPropertyType?.Value == PropertyType.User)
                        return new ValidationResult("This field is required");

            return ValidationResult.Success!;
        }

        public ReactiveProperty<PropertyType> SelectedPropertyType { get; }

        public ModelAttributeTextOptionViewModel(ModelAttributeTextOption option) : base(option)
        {
            // Converting to the view: a User type shows the custom label, an empty key shows the
            // first display name the map enumerates, and any other key is looked up, which throws
            // if the key is unknown. Converting back: the custom label stores null, and "Part
            // Mass" stores "PartMass".
            SystemPropertyKey = option.ToReactivePropertyAsSynchronized(
                x => x.PropertyKeyAsSystemProperty,
                x => option.PropertyType == PropertyType.User ? CustomPropertyLabel : string.IsNullOrEmpty(x) ? propertyKeyToDispNameMap.Values.First() : propertyKeyToDispNameMap[x],
                x => (x == CustomPropertyLabel) ? null : dispNameToPropertyKeyMap[x])
                .AddTo(CompositeDisposable);

            UserPropertyKey = option.ToReactivePropertyAsSynchronized(x => x.PropertyKeyAsUserProperty)
                .SetValidateAttributeEx(() => UserPropertyKey, this)
                .AddTo(CompositeDisposable);
            // Picking the custom label revalidates the user key and re-raises its value, so an
            // empty name shows "required" at once.
            SystemPropertyKey
                .Where(x => x == CustomPropertyLabel)
                .Subscribe(_ =>
                {
                    UserPropertyKey.ForceValidate();
                    UserPropertyKey.ForceNotify();
                })
                .AddTo(CompositeDisposable);

            // A stored None is presented as System. Converting back passes the value through
            // unchanged, so None stays in the option until the user picks a type.
            SelectedPropertyType = option.ToReactivePropertyAsSynchronized(x => x.PropertyType,
                x => (x == PropertyType.None) ? PropertyType.System : x,
                x => x)
                .AddTo(CompositeDisposable);
            // The user key becomes required or optional as the type changes, so its validation
            // result must be recomputed.
            SelectedPropertyType
                .Subscribe(_ => UserPropertyKey.ForceValidate())
                .AddTo(CompositeDisposable);

            // Registers the data source and user key error streams with the base's combined error
            // state.
            AddToHasErrors(new List<IObservable<bool>>
            {
                SelectedDataSource.ObserveHasErrors,
                UserPropertyKey.ObserveHasErrors
            });
        }
    }

    public class ReactiveTextOptionViewModel : TextOptionViewModel<ReactiveTextOption>
    {
        public ReactiveTextOptionViewModel(ReactiveTextOption option) : base(option)
        {
        }
    }
}
