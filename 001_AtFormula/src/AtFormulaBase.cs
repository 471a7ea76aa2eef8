/*
 * Base class for formula elements that sends every property change and every deletion both to
 * PropertyChanged handlers and to the shared AtFormula.Interaction stream. Subclasses store state
 * through SetProperty and put their cleanup in OnDispose. Dispose runs OnDispose before it
 * announces the Deleted interaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AtFormula
{
    /// <summary>
    /// フォーミュラを構成する要素の基底クラスです。
    /// プロパティの変更と削除をAtFormula.Interactionに通知します。
    /// </summary>
    public abstract class AtFormulaBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns true only when the value differs under the type's default equality comparer.
        /// Callers use the result to decide whether to publish extra interactions such as IdChanged
        /// or DataSourceChanged.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            AtFormula.Publish(new Interactions.PropertyChanged(this, propertyName));
        }

        /// <summary>
        /// 要素を親から取り除き、削除を通知します。
        /// </summary>
        public void Dispose()
        {
            OnDispose();
            // Deleted is published after OnDispose, so subscribers see the element already removed
            // from its owner lists.
            AtFormula.Publish(new Interactions.Deleted(this));
        }

        protected virtual void OnDispose()
        {
        }
    }
}
