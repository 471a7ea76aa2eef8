/*
 * Edits one layer or layer group and keeps its fields two-way synchronized with the AtLayer model.
 * It also maintains a sorted list of layer groups that a plain layer can be assigned to. The
 * constructor wires everything to the shared layout's layer collection, so other layers can affect
 * this one. Renames anywhere re-run the name check, because the name must differ from every layer
 * and group name. Added or removed groups update the group list. Widget or child changes rebuild
 * the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using AtFormula;
using FirstFloor.ModernUI.Presentation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    public class AtLayerViewModel : AtUIViewModel
    {
        /// <summary>
        /// A combo box entry for one layer group. The NoLayerGroup sentinel represents "no group"
        /// and is always the first entry in Groups.
        /// </summary>
        public class LayerGroupComboBoxItem
        {
            /// <summary>
            /// Compared by reference everywhere. Its Id is never set, so it stays null, matching a
            /// model whose GroupId is null.
            /// </summary>
            public readonly static LayerGroupComboBoxItem NoLayerGroup =
                new LayerGroupComboBoxItem("No Layer Group");
            public string                                 Id          { get; protected set; }

            public ReactiveProperty<string>               DisplayName { get; }
            public ReactiveProperty<string>               Tooltip     { get; protected set; }


            /// <summary>
            /// The item's Tooltip is the group view model's own Tooltip property, so it changes
            /// live with it. If VMPool returns no view model, the object initializer leaves Tooltip
            /// null.
            /// </summary>
            public static LayerGroupComboBoxItem CreateLayerGroupItem(AtLayer group)
            {
                AtLayerViewModel atLayerVM = VMPool.Get<AtLayer, AtLayerViewModel>(group);
                return new LayerGroupComboBoxItem(group.Name) { Id = group.Id, Tooltip = atLayerVM?.Tooltip };
            }

            private LayerGroupComboBoxItem(string displayName)
            {
                DisplayName = new ReactiveProperty<string>(displayName);
                Tooltip     = new ReactiveProperty<string>();
            }
        }


        public                               AtLayer Model      { get; }

        public ReactiveCollection<LayerGroupComboBoxItem> Groups { get; private set; }
        public ReactiveProperty<LayerGroupComboBoxItem>   SelectedLayerGroup { get; }
        [Required] private ReactiveProperty<string>              Id                { get; }
        [Required][CustomValidation(typeof(AtLayerViewModel), "IsLayerNameValid")]
        public ReactiveProperty<string>                          Name              { get; }

        [Required] public   ReactiveProperty<LayerType>        Type           { get; }
        [Required] private  ReactiveProperty<string>           GroupId        { get; }
        [Required] public   ReadOnlyReactiveProperty<bool>     IsLayer        { get; }
        [Required] public   ReadOnlyReactiveProperty<bool>     IsGroup        { get; }

        [Required] public   ReactiveProperty<bool>   IsShowAtStartup     { get; }
        [Required] public   ReactiveProperty<bool>   IsLockShowHide      { get; }
        [Required] public   ReactiveProperty<string> Tooltip            { get; }
        [Required] public   ReactiveProperty<bool> IsGroupable           { get; }

        private bool                                                _isGroupable;

        /// <summary>
        /// "ELY_DPS" is tested before "ELY" because any name starting with the longer prefix also
        /// starts with the shorter one. For example, "ELY_DPS_1" is rejected as "ELY_DPS is a
        /// reserved prefix", while "ELYX" is rejected as "ELY is a reserved prefix".
        /// </summary>
        public static ValidationResult IsLayerNameValid(string value, ValidationContext context)
        {
            const  string  elyBaseName     = @"ELY";
            const  string  elyName         = @"ELY_DPS";
            string foundPrefix = null;
            if (value.StartsWith(elyName))
            {
                foundPrefix = elyName;
            }
            else if (value.StartsWith(elyBaseName))
            {
                foundPrefix = elyBaseName;
            }

            // A valid name must pass both checks, so a layer cannot share a name with another
            // layer or with a layer group.
            var predicates = new Func<string, bool>[] {AtFormula.AtFormula.Instance.Layout.IsLayerNameUnique,AtFormula.AtFormula.Instance.Layout.IsLayerGroupNameUnique };
            if (foundPrefix == null)
            {
                return IsUnique(value, predicates, "This field must be unique");
            }
            else
            {
                return new ValidationResult(foundPrefix + " is a reserved prefix");
            }
        }

        /// <summary>
        /// Layers list their widgets and groups list their child layers. For example, widgets A and
        /// B give "Widgets on the Layer:\n  A\n  B", and no widgets gives only "No Widgets on the
        /// Layer.".
        /// </summary>
        public static string GetTooltip(AtLayer layer)
        {
            if (AtLayer.IsLayer(layer))
            {
                var     widgets = layer.Widgets.ToArray();
                return GetTooltip(widgets, "Widgets on the Layer:", "No Widgets on the Layer.");
            }
            else
            {
                var     layers = layer.Children.ToArray();
                return GetTooltip(layers, "Layers in the Layer Group:", "No Layers in the Layer Group.");
            }
        }

        /// <summary>
        /// The header line is used only when there are items, and each item adds a newline and a
        /// two-space indent before its DisplayName.
        /// </summary>
        private static string GetTooltip(IDisplayNamed[] items, string header, string noItemsMsg)
        {
            string      tooltip = items.Length > 0 ? header : noItemsMsg;
            for (var i = 0; i < items.Length; i++)
            {
                var item = items[i];
                tooltip += '\n' + "  " + item.DisplayName;
            }

            return tooltip;
        }

        public AtLayerViewModel(AtLayer model) : base()
        {
            Model = model;
            Id = Model.ToReactivePropertyAsSynchronized(x => x.Id).SetValidateAttribute(() => Id).AddTo(CompositeDisposable);


            Name = Model.ToReactivePropertyAsSynchronized(x => x.Name).SetValidateAttribute(() => Name)
                .AddTo(CompositeDisposable);
            // The name's uniqueness depends on the other layers, so any layer rename and any add
            // or remove in the layout forces Name to revalidate.
            var layers = AtFormula.AtFormula.Instance.Layout.Layers;
            layers
                .ObserveElementPropertyChanged()
                .Where(x => x.EventArgs.PropertyName == nameof(AtLayer.Name))
                .Select(_ => Unit.Default)
                .Merge(layers.CollectionChangedAsObservable().Select(_ => Unit.Default))
                .Subscribe(_ => { Name.ForceValidate(); })
                .AddTo(CompositeDisposable);

            Type = Model.ToReactivePropertyAsSynchronized(x => x.Type).AddTo(CompositeDisposable);
            // IsLayer and IsGroup are fixed at construction, because their sources are never
            // written again.
            IsLayer = new ReactiveProperty<bool>(AtLayer.IsLayer(Model)).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(CompositeDisposable);
            IsGroup = new ReactiveProperty<bool>(!AtLayer.IsLayer(Model)).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(CompositeDisposable);
            _isGroupable = AtLayer.IsLayer(Model);
            IsGroupable = new ReactiveProperty<bool>(_isGroupable).AddTo(CompositeDisposable);
            IsShowAtStartup = Model.ToReactivePropertyAsSynchronized(x => x.ShowAtStartup).AddTo(CompositeDisposable);
            IsLockShowHide = Model.ToReactivePropertyAsSynchronized(x => x.Locked).AddTo(CompositeDisposable);
            // Fires immediately with the current Locked value, so IsGroupable starts as "is a
            // layer and not locked". Locking then disables grouping, and unlocking re-enables it
            // only for layers.
            IsLockShowHide.Subscribe(x =>
            {
                IsGroupable.Value = _isGroupable && !x;
            }).AddTo(CompositeDisposable);
            Tooltip = new ReactiveProperty<string>(GetTooltip(Model));
            // Children only matter for groups, so for a layer this change is ignored and its
            // tooltip is driven by Widgets instead.
            Model.Children.ToCollectionChanged().Subscribe(_ => 
            {
                if (!AtLayer.IsLayerGroup(Model)) return;
                Tooltip.Value = GetTooltip(Model);
            }).AddTo(CompositeDisposable);
            // Groups must exist before SelectedLayerGroup is created below, because its converter
            // looks items up in Groups.
            InitializeLayerGroups(layers);
            // Moves change neither membership nor names, and the list keeps its own name order, so
            // moves are skipped. A Replace removes the old item and then adds the new one.
            layers.CollectionChangedAsObservable().Where(x => x.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move).Subscribe(x =>
            {
                foreach (AtLayer group in x.OldItems ?? new AtLayer[0]) UpdateLayerGroups(group, false);
                foreach (AtLayer group in x.NewItems ?? new AtLayer[0]) UpdateLayerGroups(group, true);
            }).AddTo(CompositeDisposable);
            layers
                .ObserveElementPropertyChanged()
                .Where(x => AtLayer.IsLayerGroup(x.Sender) && x.EventArgs.PropertyName == nameof(AtLayer.Name))
                .Select(x => x.Sender)
                .Subscribe(x => UpdateLayerGroupsNames(x))
                .AddTo(CompositeDisposable);
            // Converts model to combo box: a group model always shows NoLayerGroup, and so does a
            // null GroupId. Otherwise it shows the item with that Id, or null if none matches.
            // Converts combo box to model: NoLayerGroup writes a null GroupId.
            SelectedLayerGroup = Model.ToReactivePropertyAsSynchronized(x => x.GroupId, x =>
            {
                if (AtLayer.IsLayerGroup(Model) || x == null)
                {
                    return LayerGroupComboBoxItem.NoLayerGroup;
                }
                else
                {
                    return Groups.FirstOrDefault(y => y != LayerGroupComboBoxItem.NoLayerGroup && y.Id == x);
                }
            }, x =>
            {
                if (x == LayerGroupComboBoxItem.NoLayerGroup)
                {
                    return null;
                }
                else
                {
                    return x.Id;
                }
            }).AddTo(CompositeDisposable);
            Model.Widgets.ToCollectionChanged().Subscribe(_ =>
            {
                if (!AtLayer.IsLayer(Model)) return;
                Tooltip.Value = GetTooltip(Model);
            }).AddTo(CompositeDisposable);
            // Name is the only property whose validation errors feed AddToHasErrors here.
            AddToHasErrors(Name.ObserveHasErrors);
        }

        /// <summary>
        /// For a group model, the list holds only NoLayerGroup, because a group cannot be placed in
        /// another group.
        /// </summary>
        private void InitializeLayerGroups(ObservableCollection<AtLayer> layers)
        {
            var groups = new ReactiveCollection<LayerGroupComboBoxItem>();
            groups.Add(LayerGroupComboBoxItem.NoLayerGroup);
            Groups = groups;
            if (IsGroup.Value)
            {
                return;
            }

            foreach (var group in layers)
            {
                UpdateLayerGroups(group, true);
            }
        }

        /// <summary>
        /// Only layer groups become entries, and only when this model is a layer.
        /// </summary>
        private void UpdateLayerGroups(AtLayer group, bool add)
        {
            if (IsGroup.Value || AtLayer.IsLayer(group))
            {
                return;
            }

            if (add)
            {
                var itemToAdd = LayerGroupComboBoxItem.CreateLayerGroupItem(group);
                // Inserts the item before the first entry whose name sorts after it, keeping the
                // entries after NoLayerGroup in name order. For example, adding "Beta" to [No
                // Layer Group, Alpha, Gamma] finds Gamma at index 2 and inserts there. If no entry
                // sorts after it, the item is appended.
                var itemAfter = Groups.FirstOrDefault(x => x != LayerGroupComboBoxItem.NoLayerGroup && x.DisplayName.Value.CompareTo(itemToAdd.DisplayName.Value) > 0);
                int index = itemAfter != null ? Groups.IndexOf(itemAfter) : Groups.Count;
                Groups.Insert(index, itemToAdd);
            }
            else
            {
                var itemToRemove = Groups.FirstOrDefault(x => x.Id == group.Id);
                if (itemToRemove == null)
                {
                    return;
                }
                // Resets the selection first so the combo box never holds an entry that is gone.
                // Through the two-way sync, this also writes a null GroupId to the model.
                if (SelectedLayerGroup.Value == itemToRemove)
                {
                    SelectedLayerGroup.Value = LayerGroupComboBoxItem.NoLayerGroup;
                }
                Groups.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Only the display text changes, and the entry keeps its current position in the list.
        /// </summary>
        private void UpdateLayerGroupsNames(AtLayer group)
        {
            var itemToUpdate = Groups.FirstOrDefault(x => x.Id == group.Id);
            if (itemToUpdate == null || itemToUpdate.DisplayName.Value == group.Name)
            {
                return;
            }
            itemToUpdate.DisplayName.Value = group.Name;
        }
    }
}
