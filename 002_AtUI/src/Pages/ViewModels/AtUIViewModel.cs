/*
 * Base class for view models. It gives access to the shared AtFormula instance, a
 * CompositeDisposable, property-change helpers, and a HasErrors flag combined from error streams
 * that subclasses register. AtEnumViewModel caches one choice object per distinct enum value, so
 * alias names collapse into a single entry. Two empty marker interfaces are also declared.
 */
global using AtDataModel = AtFormula.AtDataModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// ビューモデルの基底クラス
    /// </summary>
    public abstract class AtUIViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Holds every stream registered so far. Each registration rebuilds one CombineLatest over
        /// all of them, and the SerialDisposable disposes the previous subscription.
        /// </summary>
        private readonly List<IObservable<bool>> _errorSources = new List<IObservable<bool>>();
        private readonly SerialDisposable _errorSubscription = new SerialDisposable();

        public event PropertyChangedEventHandler PropertyChanged;

        public AtFormula.AtFormula Formula => AtFormula.AtFormula.Instance;

        public CompositeDisposable CompositeDisposable { get; } = new CompositeDisposable();

        /// <summary>
        /// AddToHasErrorsで加えたいずれかがエラーを持つ間true
        /// </summary>
        public ReactiveProperty<bool> HasErrors { get; } = new ReactiveProperty<bool>(false);

        protected void AddToHasErrors(IObservable<bool> hasErrors)
        {
            // StartWith(false) is needed because CombineLatest emits nothing until every source
            // has produced a value; without it HasErrors would stay false until all sources
            // reported.
            _errorSources.Add(hasErrors.StartWith(false));
            _errorSubscription.Disposable = _errorSources.CombineLatest(x => x.Any(y => y)).Subscribe(x => HasErrors.Value = x);
        }

        protected void AddToHasErrors(IEnumerable<IObservable<bool>> hasErrors)
        {
            // The group is combined into one stream first, so it takes a single slot in
            // _errorSources.
            AddToHasErrors(hasErrors.Select(x => x.StartWith(false)).CombineLatest(x => x.Any(y => y)));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses the default equality comparer. Equal values leave the field as it is, raise nothing
        /// and return false.
        /// </summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// いずれの一意判定も満たす場合に成功
        /// </summary>
        protected static ValidationResult IsUnique(string value, IEnumerable<Func<string, bool>> predicates, string message)
        {
            // All is true for an empty sequence, so passing no predicates yields success.
            return predicates.All(x => x(value)) ? ValidationResult.Success : new ValidationResult(message);
        }

        public void Dispose()
        {
            // OnDispose runs first, while subscriptions are still live; the error subscription and
            // then the composite are disposed after it.
            OnDispose();
            _errorSubscription.Dispose();
            CompositeDisposable.Dispose();
        }

        protected virtual void OnDispose()
        {
        }
    }

    /// <summary>
    /// 列挙値の選択肢。値毎に1つのインスタンスです。
    /// </summary>
    public class AtEnumViewModel<T> where T : struct, Enum
    {
        /// <summary>
        /// Grouping by parsed value merges alias names, so DataSourceType's CvResult and DQM share
        /// one instance. DisplayName is the first name that Enum.GetNames yields for that value.
        /// </summary>
        private static readonly Dictionary<T, AtEnumViewModel<T>> _instances =
            Enum.GetNames(typeof(T)).GroupBy(x => (T)Enum.Parse(typeof(T), x)).ToDictionary(x => x.Key, x => new AtEnumViewModel<T>(x.Key, x.First()));

        private AtEnumViewModel(T value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        /// <summary>
        /// Static initialisers run in textual order, so this must stay after _instances. It is
        /// sorted by enum value and computed once.
        /// </summary>
        public static IEnumerable<AtEnumViewModel<T>> Values { get; } = _instances.Values.OrderBy(x => x.Value).ToList();

        /// <summary>
        /// A value not defined in the enum, such as a cast integer, is not in the dictionary and
        /// throws KeyNotFoundException.
        /// </summary>
        public static AtEnumViewModel<T> Get(T value) => _instances[value];

        public T Value { get; }

        public string DisplayName { get; }

        public override string ToString() => DisplayName;
    }

    /// <summary>
    /// モデルからビューモデルへの変換のプール
    /// </summary>
    public interface IViewModelPool
    {
    }

    /// <summary>
    /// データソースを選ばないオプションのビューモデル
    /// </summary>
    public interface IDisabledDataSourceWidgetOptionViewModel
    {
    }
}
