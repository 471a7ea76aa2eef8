/*
 * Binds a 3D model widget's option settings to reactive properties for an editing view. Most flags
 * are two-way synced with Model3dContents. The default view name is only read from the model, and
 * a subscription writes it back. The view type and the view name are coupled: switching away from
 * Named stashes the name in _selectedDefaultViewNameBackup and clears it in the model, and
 * switching back restores it.
 */
using AtFormula;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.ComponentModel.DataAnnotations;

namespace AtUI.Pages.ViewModels {
	public class Model3dOptionViewModel : GeneralWidgetOptionViewModel<Model3dOption> {
		public Model3dOptionViewModel(Model3dOption option) : base(option) {
			// Seeds the backup from a saved name so that leaving and re-entering Named keeps it; a
			// null name leaves the empty-string default.
			if (option.Model3dContents.DefaultViewName != null) {
				_selectedDefaultViewNameBackup = option.Model3dContents.DefaultViewName;
			}

			ShowPmi = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.ShowPmi)
				.AddTo(CompositeDisposable);

			DefaultViewType = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.DefaultViewType)
				.AddTo(CompositeDisposable);
			// Unlike the flags around it, this is one-way from the model, so the write-back in the
			// subscription below is what updates Model3dContents.
			DefaultViewName = option.Model3dContents.ObserveProperty(x => x.DefaultViewName)
				.ToReactiveProperty((string)null)
				.SetValidateAttributeEx(() => DefaultViewName, this)
				.AddTo(CompositeDisposable);
			DefaultViewName.Subscribe(x => {
					// Only a name set while the model type is Named becomes the backup.
					if (option.Model3dContents.DefaultViewType == DefaultViewTypeOption.Named) {
						_selectedDefaultViewNameBackup = x;
					}

					_model.Model3dContents.DefaultViewName = x;
				})
				.AddTo(CompositeDisposable);
			// The name rule depends on the type, so a type change reruns validation and re-sends
			// the name; e.g. switching to Named with an empty name raises the missing-input error
			// at once.
			DefaultViewType.Subscribe(x => {
					SelectedDefaultViewType = x;

					DefaultViewName.ForceValidate();
					DefaultViewName.ForceNotify();
				})
				.AddTo(CompositeDisposable);
			ChangeView = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.ChangeView)
				.AddTo(CompositeDisposable);
			OpenURL = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.OpenURL)
				.AddTo(CompositeDisposable);
			OpenFile = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.OpenFile)
				.AddTo(CompositeDisposable);
			OpenOriginalLocation = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.OpenOriginalLocation)
				.AddTo(CompositeDisposable);
			AttachPmiLinkedFiles = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.AttachPmiLinkedFiles)
				.AddTo(CompositeDisposable);
			FitSelectedComponent = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.FitSelectedComponent)
				.AddTo(CompositeDisposable);
			FitSelectedPmi = option.Model3dContents.ToReactivePropertyAsSynchronized(x => x.FitSelectedPmi)
				.AddTo(CompositeDisposable);

			AddToHasErrors(new List<IObservable<bool>> {
				SelectedDataSource.ObserveHasErrors, DefaultViewName.ObserveHasErrors,
				ChangeView.ObserveHasErrors, OpenURL.ObserveHasErrors, OpenFile.ObserveHasErrors,
				AttachPmiLinkedFiles.ObserveHasErrors, FitSelectedComponent.ObserveHasErrors, FitSelectedPmi.ObserveHasErrors,
				OpenOriginalLocation.ObserveHasErrors
			});
		}


		private string _selectedDefaultViewNameBackup = "";
		private DefaultViewTypeOption _selectedDefaultViewType = DefaultViewTypeOption.Default;

		public ReactiveProperty<bool> ShowPmi { get; }
		
		public ReactiveProperty<DefaultViewTypeOption> DefaultViewType { get; }
		[CustomValidation(typeof(Model3dOptionViewModel), nameof(ValidateDefaultViewName))]
		public ReactiveProperty<string> DefaultViewName { get; }
		/// <summary>
		/// Fails only when a null or empty name is paired with the Named type: "" with Named fails,
		/// "" with Default passes, and "Front" with Named passes.
		/// </summary>
		public static ValidationResult ValidateDefaultViewName(string value, ValidationContext context) {
			var instance = context.ObjectInstance as Model3dOptionViewModel;

			if (string.IsNullOrEmpty(value) && instance.DefaultViewType.Value == DefaultViewTypeOption.Named) {
				return new ValidationResult("This field is missing an input value");
			}

			return ValidationResult.Success;
		}
		public DefaultViewTypeOption SelectedDefaultViewType {
			get => _selectedDefaultViewType;
			set {
				if (value == _selectedDefaultViewType) {
					return;
				}

				// Entering Named puts the stashed name back into the model; the model type is
				// still the old one here, so the DefaultViewName subscription does not overwrite
				// the backup.
				if (value == DefaultViewTypeOption.Named && _model.Model3dContents.DefaultViewName != _selectedDefaultViewNameBackup) {
					_model.Model3dContents.DefaultViewName = _selectedDefaultViewNameBackup; // Nameを元に戻す
				}
				else if (_selectedDefaultViewType == DefaultViewTypeOption.Named && _model.Model3dContents.DefaultViewName != null) {
					var viewName = _model.Model3dContents.DefaultViewName;
					_model.Model3dContents.DefaultViewName = null; // Nameを消去し他のオプションに切り替え
					// Written after the clear because the null above reaches the DefaultViewName
					// subscription while the model type is still Named, which would otherwise
					// leave the backup null.
					_selectedDefaultViewNameBackup = viewName;
				}

				// The model type changes only after the name handling above, so those name writes
				// are seen with the previous type still in place.
				_model.Model3dContents.DefaultViewType = value;
				
				Set(ref _selectedDefaultViewType, value);
			}
		}
		public ReactiveProperty<bool> ChangeView { get; }
		public ReactiveProperty<bool> OpenURL { get; }
		public ReactiveProperty<bool> OpenFile { get; }
		public ReactiveProperty<bool> AttachPmiLinkedFiles { get; }
		public ReactiveProperty<bool> OpenOriginalLocation { get; }
		public ReactiveProperty<bool> FitSelectedComponent { get; }
		public ReactiveProperty<bool> FitSelectedPmi { get; }
	}
}
