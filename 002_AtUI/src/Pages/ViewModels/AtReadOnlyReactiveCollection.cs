/*
 * Provides a read-only observable collection whose contents are driven by a stream of index-based
 * change records. Each record is applied on a chosen scheduler to an inner ObservableCollection
 * that the read-only base wraps. Elements can be disposed as they are removed, replaced or
 * cleared. Extension methods build such a collection from a source and its change stream,
 * converting each element, and derive an aggregate HasErrors property from a collection of view
 * models. Another extension method attaches DataAnnotations validation attributes from a declaring
 * property to a ReactiveProperty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Reactive.Bindings;
using Reactive.Bindings.Helpers;
using Reactive.Bindings.Extensions;
using System.Reactive;
using System.Collections.Specialized;
using AtFormula;

namespace AtUI.Pages.ViewModels
{ 
    /// <summary>
    /// An IReadOnlyObservableCollection that propagates changes from a IObservable<CollectionChanged<T>>.
    /// </summary>
    /// <typeparam name="T">Collection item type</typeparam>
    public class AtReadOnlyReactiveCollection<T> : ReadOnlyObservableCollection<T>, IDisposable
    {
        /// <summary>
        /// The same instance passed to the base constructor, so edits made here are what readers
        /// and change listeners of this collection see.
        /// </summary>
        private ObservableCollection<T> Source { get; set; }
        /// <summary>
        /// Holds every subscription, so disposing it stops all further change handling at once.
        /// </summary>
        private CompositeDisposable Token { get; } = new CompositeDisposable();
        /// <summary>
        /// When false, InvokeDispose does nothing, so elements owned elsewhere (for example pooled
        /// view models) survive removal.
        /// </summary>
        private bool DisposeElement { get; }

        public AtReadOnlyReactiveCollection(
            IObservable<CollectionChanged<T>> collectionChanged, ObservableCollection<T> source, 
            IScheduler scheduler = null, bool disposeElement = true)
            : base(source)
        {
            Source = source;
            // Without an explicit scheduler, changes are applied on
            // ReactivePropertyScheduler.Default.
            scheduler = scheduler ?? ReactivePropertyScheduler.Default;
            DisposeElement = disposeElement;

            // mutate the Source otherwise a wrong index occurs when view is sorted.
            var subject = new Subject<CollectionChanged<T>>();
            // Each change action has its own filtered subscription on one subject, and every
            // handler addresses items by position. For example, an Add with Index 2 inserts at
            // position 2.
            subject.Where(v => v.Action == NotifyCollectionChangedAction.Add)
                .Subscribe(v => Source.Insert(v.Index, v.Value))
                .AddTo(Token);
            subject.Where(v => v.Action == NotifyCollectionChangedAction.Remove)
                .Subscribe(v =>
                {
                    // Remove()だけでは破棄できていないようだ。AddTo()を使った場合も破棄できていない。
                    if (Source[v.Index] is IDisposable)
                        InvokeDispose(Source[v.Index]);

                    Source.RemoveAt(v.Index);
                })
                .AddTo(Token);
            // The element being replaced is disposed before the new value is stored at the same
            // index.
            subject.Where(v => v.Action == NotifyCollectionChangedAction.Replace)
                .Subscribe(v =>
                {
                    if (Source[v.Index] is IDisposable)
                        InvokeDispose(Source[v.Index]);

                    Source[v.Index] = v.Value;
                })
                .AddTo(Token);
            subject.Where(v => v.Action == NotifyCollectionChangedAction.Reset)
                .Subscribe(v =>
                {
                    // Clear()はCollectionChanged.Actionがすべて0となり、Valueに何も入っていない
                    // ので、個々に消して回っても仕方が無い。
                    foreach (var x in source)
                    {
                        if (x is IDisposable)
                            InvokeDispose(x);
                    }
                    Source.Clear();
                })
                .AddTo(Token);
            // A Move shifts the item from OldIndex to Index without disposing anything.
            subject.Where(x => x.Action == NotifyCollectionChangedAction.Move)
                .Subscribe(x => Source.Move(x.OldIndex, x.Index))
                .AddTo(Token);
            // Change records are moved to the scheduler before the handlers run; errors and
            // completion of the source stream are passed on to the subject as well.
            collectionChanged.ObserveOn(scheduler).Subscribe(subject.OnNext, subject.OnError, subject.OnCompleted)
                .AddTo(Token);
        }

        public void Dispose()
        {
            // A second call returns at once, so Dispose can be called repeatedly.
            if (Token.IsDisposed)
                return;

            // Subscriptions are stopped before elements are disposed, so no change record can
            // touch the collection during the loop; ToArray takes a fixed snapshot to iterate.
            Token.Dispose();
            foreach (var item in this.OfType<IDisposable>().ToArray())
            {
                InvokeDispose(item);
            }
        }

        private void InvokeDispose(object item)
        {
            if (!DisposeElement)
                return;

            (item as IDisposable)?.Dispose();
        }
    }
    /// <summary>
    /// Extension methods that build AtReadOnlyReactiveCollection instances and attach error and
    /// validation state to reactive collections and properties.
    /// </summary>
    public static class AtReactive
    {
        /// <summary>
        /// Converts a IEnumerable<T> to AtReadOnlyReactiveCollection<T>.
        /// </summary>
        /// <typeparam name="T">Collection item type</typeparam>
        /// <j>IEnummarale<T>を変換するAtReadOnlyReactiveCollection<T></j>
        /// <param name="collectionChanged">Collection change event</param>
        /// <param name="scheduler">Event notification scheduler</param>
        /// <returns>AtReadOnlyReactiveCollection<T></returns>
        public static AtReadOnlyReactiveCollection<U> ToAtReadOnlyReactiveCollection<T,U>(
            this IEnumerable<T> self,
			IObservable<CollectionChanged<T>> collectionChanged,
            Func<T, U> converter,
            IScheduler scheduler = null, bool disposeElement = true)
        {
            // Existing elements are converted once, up front.
            var collection = new ObservableCollection<U>(self.Select(converter));
            return new AtReadOnlyReactiveCollection<U>(
                collectionChanged.Select(x => new CollectionChanged<U>() 
                { Action = x.Action, Index = x.Index, OldIndex = x.OldIndex, 
                    Values = new[] { (x.Value != null) ? ((x.Action == NotifyCollectionChangedAction.Add || x.Action == NotifyCollectionChangedAction.Replace) ? converter.Invoke(x.Value) : default(U)) : default(U) } }),
                collection, scheduler, disposeElement
            );
        }
        /// <summary>
        /// Converts a ObservableCollection<T> to AtReadOnlyReactiveCollection<T>.
        /// </summary>
        /// <typeparam name="T">Collection item type</typeparam>
        /// <j>ObservableCollection<T>を変換するAtReadOnlyReactiveCollection<T></j>
        /// <param name="scheduler">Event notification scheduler</param>
        /// <returns>AtReadOnlyReactiveCollection<T></returns>
        public static AtReadOnlyReactiveCollection<U> ToAtReadOnlyReactiveCollection<T,U>(
            this ObservableCollection<T> self, 
            Func<T, U> converter,
            IScheduler scheduler = null, bool disposeElement = true)
        {
            // Uses the collection's own change stream, so the result follows every later edit of
            // self.
            return self.ToAtReadOnlyReactiveCollection(self.ToCollectionChanged(), converter, scheduler, disposeElement);
        }
        /// <summary>
        /// HasErrors property for ReadOnlyReactiveCollection.
        /// </summary>
        public static ReactiveProperty<bool> HasErrors<T>(this ReadOnlyReactiveCollection<T> self)
            where T : AtUIViewModel
        {
            // Recomputes whenever an element's HasErrors emits or the collection gains or loses
            // items. The value is true when any element currently has errors, and with the default
            // mode equal consecutive values are not raised again.
            return self.ObserveElementObservableProperty(x => x.HasErrors)
                .Select(x => Unit.Default)
                .Merge(
                    self.CollectionChangedAsObservable() //Addあるいはremoveされたときの処理
                    .Select(x => Unit.Default))
                .Select(_ => self.Any(x => x.HasErrors.Value))
                .ToReactiveProperty(mode: ReactivePropertyMode.Default);
        }
        /// <summary>
        /// HasErrors property for AtReadOnlyReactiveCollection.
        /// </summary>
        public static ReactiveProperty<bool> HasErrors<T>(this AtReadOnlyReactiveCollection<T> self)
            where T : AtUIViewModel
        {
            // Wraps the custom collection in a standard ReadOnlyReactiveCollection so the overload
            // above can be reused; disposeElement false keeps the shared view models alive.
            var collection = self.ToReadOnlyReactiveCollection(disposeElement: false);
            var hasErrors = collection.HasErrors();
            // A ReactiveProperty completes its subscribers when it is disposed, and that
            // completion runs the wrapper's Dispose.
            hasErrors.Subscribe(_ => { }, collection.Dispose); // 返したプロパティの破棄で中間のコレクションも破棄する
            return hasErrors;
        }        
        /// <summary>
        /// Validation for ReactiveProperty.
        /// </summary>
        public static ReactiveProperty<T> SetValidateAttributeEx<T, U>(this ReactiveProperty<T> self, 
                                                                       Expression<Func<ReactiveProperty<T>>> selfSelector, 
                                                                       U objectInstance)
        {
            // selfSelector must be a direct property access such as () => SomeProperty; any other
            // expression makes these casts throw.
            var propertyInfo = (PropertyInfo)((MemberExpression)selfSelector.Body).Member;
            // Validation attributes are read from the declaring property, not from the
            // ReactiveProperty's own Value.
            var attrs = propertyInfo.GetCustomAttributes<ValidationAttribute>().ToArray();
            var context = new ValidationContext(objectInstance) { MemberName = "Value" };
            // With no attributes, no validator is attached and the property is returned unchanged.
            if (attrs.Length > 0)
                self.SetValidateNotifyError(x =>
                {
                    try
                    {
                        // Throws on the first attribute that fails; its message becomes the
                        // property's error, and null means the value is valid.
                        Validator.ValidateValue(x, context, attrs);
                        return null;
                    }
                    catch (ValidationException e)
                    {
                        return e.ValidationResult.ErrorMessage;
                    }
                });
            return self;
        }
    }
}
