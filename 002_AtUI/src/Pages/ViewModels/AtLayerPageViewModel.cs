/*
 * Keeps a local copy of the formula's layout layers and shows the non-autogen layers and the layer
 * groups as pooled view models. It also lets the user add or delete entries through small modal
 * dialogs. The local collection is filled once from the formula, then kept current by applying
 * each Add, Remove, Replace and Reset event from the formula's layer collection. Changes to the
 * shown list move the selection to the newest entry. The Delete command is enabled only while
 * something is selected, and the page's error state is the combined error state of the shown view
 * models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Reactive.Bindings;
using Reactive.Bindings.Helpers;
using Reactive.Bindings.Extensions;
using System.Reactive;
using System.Windows.Forms;
using System.Drawing;
using AtFormula;

namespace AtUI.Pages.ViewModels
{
	public class AtLayerPageViewModel : AtUIViewModel
	{
        /// <summary>
        /// Local copy of the formula's layers; it is the source of the filtered Layers view, so
        /// every change reaches the view only through this collection.
        /// </summary>
        private ObservableCollection<AtLayer> _layers;
        private AtLayer _selectedLayer;

        /// <summary>
        /// Filtered, view-model projection of _layers; it drives both the selection logic and the
        /// page's error state.
        /// </summary>
        public ReadOnlyReactiveCollection<AtLayerViewModel> Layers { get; }
        public ReactiveProperty<AtLayerViewModel> SelectedLayer { get; }

        public ReactiveCommand Add { get; }
        public ReactiveCommand Delete { get; }

        public AtLayerPageViewModel()
        {
            // Create a layers collection from the current formula the first time its used
            _layers = new ObservableCollection<AtLayer>();
            // Seeds the local copy with a snapshot of the layers that exist now; later changes
            // arrive through the subscription below.
            AddOrRemoveLayers(Formula.Layout.Layers.ToList(), _layers, true);

            // Create the Layers read-only reactive collection for the view
            Layers = _layers.ToFilteredReadOnlyObservableCollection(IsNonAutogenLayerOrLayerGroup)
                            .ToReadOnlyReactiveCollection(x => VMPool.Get<AtLayer, AtLayerViewModel>(x), disposeElement: false)
                            .AddTo(CompositeDisposable);

            // Set the initial selected layer
            SelectedLayer = new ReactiveProperty<AtLayerViewModel>().AddTo(CompositeDisposable);

            // Update the selected layer each time we add a layer or group
            Layers.CollectionChangedAsObservable()
                .Subscribe(x => {
                    // Only changes that bring items in can move the selection; a pure Remove or
                    // Reset has no NewItems and leaves it alone.
                    if(x.NewItems != null)
                    {
                        // An Add has no OldItems, so the last added item is selected. For example,
                        // adding one group gives NewItems.Count 1, so NewItems[0] is selected.
                        // Because Layers is filtered, adding an autogen layer raises no event here
                        // and the selection stays put.
                        if (x.OldItems == null || x.NewItems.Count > x.OldItems.Count)
                        {
                            SelectedLayer.Value = (AtLayerViewModel)x.NewItems[x.NewItems.Count - 1];
                        }
                        else if (x.NewItems.Count > 0)
                        {
                            // Reached when NewItems is not larger than OldItems, as in a
                            // one-for-one Replace; the first replacement item becomes the
                            // selection.
                            SelectedLayer.Value = (AtLayerViewModel)x.NewItems[0];
                        }
                    }
                })
                .AddTo(CompositeDisposable);
            // Keep the layers collection in step with the formula's layers
            Formula.Layout.Layers.CollectionChangedAsObservable()
                .Subscribe(x => { HandleLayersCollectionChangedEvent(x, _layers); })
                .AddTo(CompositeDisposable);

            // Create the Add command for creating new layers or groups
            Add = new ReactiveCommand().AddTo(CompositeDisposable);
            // Opens the create dialog each time the command runs; the command has no CanExecute
            // condition.
            Add.Subscribe(_ => { CreateLayerOrGroupOrCancelFromUserInput(); });

            // Create the Delete command for deleting the selected layer or group
            Delete = SelectedLayer
                .Select(x => x != null)
                .ToReactiveCommand()
                .AddTo(CompositeDisposable);
            // Runs only while SelectedLayer is non-null, because the command's CanExecute follows
            // that check; DeleteLayerFromUserInput relies on this.
            Delete.Subscribe(_ => { DeleteLayerFromUserInput(); });

            // Determine if the page has errors
            AddToHasErrors(Layers.HasErrors());
        }
        /// <summary>
        /// Casts each entry of the non-generic list to AtLayer. An empty list changes nothing, and
        /// removing a layer that is not in the collection does nothing.
        /// </summary>
        private void AddOrRemoveLayers(IList layersToAddRemove, ObservableCollection<AtLayer> layerCollection, bool add)
        {
            foreach (AtLayer currentLayer in layersToAddRemove)
            {
                if (add)
                    layerCollection.Add(currentLayer);
                else
                    layerCollection.Remove(currentLayer);
            }
        }
        /// <summary>
        /// Applies one change from the formula's layer collection to the local copy by item
        /// identity, not by index.
        /// </summary>
        private void HandleLayersCollectionChangedEvent(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeEventArgs, ObservableCollection<AtLayer> collectionToUpdate)
        {
            switch (changeEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddOrRemoveLayers(changeEventArgs.NewItems, collectionToUpdate, true);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    AddOrRemoveLayers(changeEventArgs.OldItems, collectionToUpdate, false);
                    break;
                // A Replace is applied as removal of the old items followed by addition of the new
                // ones, so new items go to the end.
                case NotifyCollectionChangedAction.Replace:
                    AddOrRemoveLayers(changeEventArgs.OldItems, collectionToUpdate, false);
                    AddOrRemoveLayers(changeEventArgs.NewItems, collectionToUpdate, true);
                    break;
                // A Reset only empties the local copy; nothing is re-added from the formula here.
                case NotifyCollectionChangedAction.Reset:
                    collectionToUpdate.Clear();
                    break;
                // A Move changes nothing in the local copy, so its order stays the order in which
                // layers were added.
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }
        /// <summary>
        /// Filter used by Layers: keeps a layer if it is a non-autogen layer or a layer group.
        /// </summary>
        private bool IsNonAutogenLayerOrLayerGroup(AtLayer layer)
        {
            return AtLayer.IsNonAutogenLayer(layer) || AtLayer.IsLayerGroup(layer);
        }
        /// <summary>
        /// User has to select either a layer or group button, then clicking the create button.
        /// Or clicking the cancel button of the form.
        /// </summary>
        private void CreateLayerOrGroupOrCancelFromUserInput()
        {
            // Any exception while building or showing the dialog, or while creating the layer, is
            // written to the console and swallowed, so the command never throws.
            try
            {
                var formTuple = CreateCreateLayerOrGroupForm();
                // The form is disposed when the method exits, after ShowDialog returns.
                using var form = formTuple.Item1;
                var createLayerRadioButton = formTuple.Item2;
                // A null pair means the form could not be built; the exception has already been
                // logged.
                if (form == null || createLayerRadioButton == null) return;

                // Cancel, Escape (the form's CancelButton) and the close box all return something
                // other than OK and abort.
                if (form.ShowDialog() != DialogResult.OK) return;
                // The two radio buttons share one group box, so they exclude each other. Only the
                // layer button is checked: when it is not set, the group option was chosen. Both
                // names are requested with a null argument.
                _selectedLayer = createLayerRadioButton.Checked ? AtLayer.CreateLayer(AtLayer.GetUniqueLayerName(null), null) : AtLayer.CreateLayerGroup(AtLayer.GetUniqueLayerGroupName(null), null);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Builds the create dialog and returns it with the "Create Layer" radio button, the only
        /// control the caller reads. On failure it returns (null, null).
        /// </summary>
        private (Form, RadioButton) CreateCreateLayerOrGroupForm()
        {
            try
            {
                int formWidth = 250;
                int formHeight = 150;
                var form = new Form
                {
                    Text = "Create Layer or Layer Group",
                    ClientSize = new Size(formWidth, formHeight),
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    StartPosition = FormStartPosition.CenterParent,
                    MinimizeBox = false,
                    MaximizeBox = false
                };

                var groupBox = new GroupBox
                {
                    Name = "LAYER_GB"
                };
                var createLayerRadioButton = new RadioButton
                {
                    Name = "LAYER_RB",
                    Text = "Create Layer",
                    Checked = true,
                };
                var createLayerGroupRadioButton = new RadioButton
                {
                    Name = "GROUP_RB",
                    Text = "Create Layer Group",
                    Checked = false
                };
                groupBox.Controls.Add(createLayerRadioButton);
                groupBox.Controls.Add(createLayerGroupRadioButton);

                var OKButton = new Button
                {
                    Name = "OK_BUTTON",
                    Text = "OK",
                    DialogResult = DialogResult.OK
                };
                var cancelButton = new Button
                {
                    Name = "CANCEL_BUTTON",
                    Text = "Cancel",
                    DialogResult = DialogResult.Cancel
                };

                // Worked layout: the group box is 250 - 30 = 220 wide and 30 + 40 = 70 high at
                // (15, 15); each radio is 220 - 30 = 190 wide and stacked 20 apart.
                int edgePadding = 15;
                int radioHeight = 20;
                int groupBoxWidth = formWidth - 2 * edgePadding;
                int groupBoxHeight = 2 * edgePadding + 2 * radioHeight;
                groupBox.SetBounds(edgePadding, edgePadding, groupBoxWidth, groupBoxHeight);

                var radioWidth = groupBoxWidth - 2 * edgePadding;
                createLayerRadioButton.SetBounds(edgePadding, edgePadding, radioWidth, radioHeight);                
                createLayerGroupRadioButton.SetBounds(edgePadding, edgePadding + radioHeight, radioWidth, radioHeight);

                int buttonWidth = 70;
                int buttonHeight = 20;
                // Buttons sit at y = 150 - 15 - 20 = 115. OK is at x = 250 - 140 - 30 = 80 and
                // Cancel at 80 + 70 + 15 = 165, ending at 235, which leaves a 15-pixel right
                // margin.
                int buttonY = formHeight - edgePadding - buttonHeight;
                int buttonX = formWidth - 2 * buttonWidth - 2 * edgePadding;
                OKButton.SetBounds(buttonX, buttonY, buttonWidth, buttonHeight);
                buttonX = buttonX + buttonWidth + edgePadding;
                cancelButton.SetBounds(buttonX, buttonY, buttonWidth, buttonHeight);

                form.Controls.AddRange(new Control[] { groupBox, OKButton, cancelButton });
                // Enter triggers OK and Escape triggers Cancel.
                form.AcceptButton = OKButton;
                form.CancelButton = cancelButton;

                form.AutoValidate = AutoValidate.EnablePreventFocusChange;

                return (form, createLayerRadioButton);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
            return (null, null);
        }
        private void DeleteLayerFromUserInput()
        {
            // Safe to dereference because the Delete command is disabled while nothing is
            // selected.
            AtLayer layer = SelectedLayer.Value.Model;
            bool forceDelete = ForceLayerDelete(layer);
            layer.Delete(forceDelete);
        }
        /// <summary>
        /// Returns false without asking when the layer can be deleted normally. Otherwise it asks
        /// the user, and only an explicit Yes forces the delete. A failed or unbuilt dialog counts
        /// as No.
        /// </summary>
        private bool ForceLayerDelete(AtLayer layer)
        {
            if (layer.CanDelete()) return false;

            try
            {
                using var form = CreateConfirmForceDeleteLayerForm(layer.Type);
                if (form == null) return false;
                return form.ShowDialog() == DialogResult.Yes;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
            return false;
        }
        /// <summary>
        /// Builds the force-delete confirmation for a layer or group, or returns null on failure.
        /// The title adds " Group" for any type other than LAYER, while the message wording
        /// switches only for GROUP.
        /// </summary>
        private Form CreateConfirmForceDeleteLayerForm(LayerType layerType)
        {
            try
            {
                int formWidth = 280;
                int formHeight = 150;
                var form = new Form
                {
                    Text = "Confirm Force Delete Layer" + (LayerType.LAYER == layerType ? "" : " Group"),
                    ClientSize = new Size(formWidth, formHeight),
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    StartPosition = FormStartPosition.CenterParent,
                    MinimizeBox = false,
                    MaximizeBox = false
                };

                string layerOrGroup = "layer";
                string childType = "widget"; //Only children type are LAYER and WIDGET
                if (LayerType.GROUP == layerType)
                {
                    layerOrGroup = "group";
                    childType = "layer";
                }

                var label = new Label
                {
                    Text = "This " + layerOrGroup + " has at least one " + childType + " assigned to it.\n" +
                           "Do you still want to delete this " + layerOrGroup + "?",
                    AutoSize = true
                };

                var yesButton = new Button
                {
                    Name = "YES_BUTTON",
                    Text = "Yes",
                    DialogResult = DialogResult.Yes
                };
                var noButton = new Button
                {
                    Name = "NO_BUTTON",
                    Text = "No",
                    DialogResult = DialogResult.No
                };

                // Worked layout: the label is 280 - 15 = 265 wide. Buttons are at y = 115, Yes at
                // x = 280 - 140 - 30 = 110 and No at 195, ending at 265.
                int edgePadding = 15;
                int labelWidth = formWidth - edgePadding;
                int labelHeight = 40;
                label.SetBounds(edgePadding, edgePadding, labelWidth, labelHeight);

                int buttonWidth = 70;
                int buttonHeight = 20;
                int buttonY = formHeight - edgePadding - buttonHeight;
                int buttonX = formWidth - 2 * buttonWidth - 2 * edgePadding;
                yesButton.SetBounds(buttonX, buttonY, buttonWidth, buttonHeight);
                buttonX = buttonX + buttonWidth + edgePadding;
                noButton.SetBounds(buttonX, buttonY, buttonWidth, buttonHeight);

                form.Controls.AddRange(new Control[] { label, yesButton, noButton });
                // Enter answers Yes and Escape answers No.
                form.AcceptButton = yesButton;
                form.CancelButton = noButton;
                
                form.AutoValidate = AutoValidate.EnablePreventFocusChange;

                return form;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }
    }
}
