/*
 * Links a parent checkbox to child checkboxes and returns the subscriptions as one disposable,
 * which the caller must dispose to remove the link.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels;

internal static class ReactivePropertyAtExtensions
{
    public enum Behavior
    {
        Default,
        /// <summary>
        /// Lets a checked parent stay checked when every child becomes unchecked.
        /// </summary>
        ParentRemainCheckedIfAllChildrenAreUnchecked
    }

    public static IDisposable AddChildren(this IReactiveProperty<bool> parent, Behavior behavior,
        params IReactiveProperty<bool>[] children)
    {
        // A null parent or child array links nothing and returns an empty disposable.
        if (parent is null || children is null)
        {
            return Disposable.Empty;
        }

        var composite = new CompositeDisposable();

        // Unchecking the parent unchecks every child.
        parent.Where(x => !x)
            .Subscribe(_ =>
            {
                foreach (var child in children)
                {
                    child.Value = false;
                }

                parent.Value = false;
            })
            .AddTo(composite);

        children.CombineLatestValuesAreAllFalse()
            .Subscribe(x =>
            {
                // Any checked child checks the parent. With all children unchecked, Default clears
                // the parent; the other behavior keeps it only if it is already checked.
                parent.Value = !x || (behavior == Behavior.ParentRemainCheckedIfAllChildrenAreUnchecked && parent.Value);
            })
            .AddTo(composite);

        // Checking the parent while no child is checked checks all children.
        parent.Where(x => x)
            .Where(_ => children.All(x => !x.Value))
            .Subscribe(_ =>
            {
                foreach (var child in children)
                {
                    child.Value = true;
                }

                parent.Value = true;
            })
            .AddTo(composite);

        return composite;
    }
}
