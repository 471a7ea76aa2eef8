/*
 * Exposes four commands that take a path string. Two load or save the formula through the shared
 * AtFormula instance, and two pass the path to App.PluginFuncs to load or save a PDF. None has a
 * can-execute condition. Exceptions from these calls propagate to whoever calls Execute, because
 * nothing here catches them.
 */
using System;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace AtUI.Pages.ViewModels
{
    /// <summary>
    /// フォーミュラファイルの読込・保存と、PDFの読込・保存（ホストへの依頼）
    /// </summary>
    public class AtFormulaViewModel : AtUIViewModel
    {
        public AtFormulaViewModel()
        {
            Open = new ReactiveCommand<string>().AddTo(CompositeDisposable);
            // Subscriptions are not tracked on their own; they end when the command is disposed
            // through CompositeDisposable.
            Open.Subscribe(path => Formula.Load(path));
            Save = new ReactiveCommand<string>().AddTo(CompositeDisposable);
            Save.Subscribe(path => Formula.Save(path));
            LoadPdf = new ReactiveCommand<string>().AddTo(CompositeDisposable);
            LoadPdf.Subscribe(path => App.PluginFuncs.LoadPdf(path));
            SavePdf = new ReactiveCommand<string>().AddTo(CompositeDisposable);
            SavePdf.Subscribe(path => App.PluginFuncs.SavePdf(path));
        }

        /// <summary>
        /// フォーミュラファイルを開く
        /// </summary>
        public ReactiveCommand<string> Open { get; }

        /// <summary>
        /// フォーミュラファイルに保存する
        /// </summary>
        public ReactiveCommand<string> Save { get; }

        /// <summary>
        /// ホストにPDFの読込を依頼する
        /// </summary>
        public ReactiveCommand<string> LoadPdf { get; }

        /// <summary>
        /// ホストにPDFの保存を依頼する
        /// </summary>
        public ReactiveCommand<string> SavePdf { get; }
    }
}
