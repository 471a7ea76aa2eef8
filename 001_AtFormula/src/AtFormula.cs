/*
 * Holds the single shared AtFormula instance with its metadata, layout and relation parts. It also
 * holds the static stream through which model objects announce changes; Publish pushes each
 * interaction into a Reactive Extensions subject, and the subject delivers it to subscribers
 * synchronously.
 */
using System;
using System.Reactive.Subjects;

namespace AtFormula
{
    /// <summary>
    /// フォーミュラ（3D-PDFテンプレート）全体です。
    /// </summary>
    public partial class AtFormula
    {
        /// <summary>
        /// Static, so there is exactly one stream for the process. It is exposed only as
        /// IObservable, so outside code can subscribe but cannot publish.
        /// </summary>
        private static readonly Subject<object> _interaction = new Subject<object>();

        /// <summary>
        /// モデルの変更通知（Interactions名前空間のクラス）。
        /// </summary>
        public static IObservable<object> Interaction => _interaction;

        public static AtFormula Instance { get; } = new AtFormula();

        /// <summary>
        /// Called by model classes, for example by AtFormulaBase after every property change and on
        /// disposal.
        /// </summary>
        internal static void Publish(object interaction)
        {
            _interaction.OnNext(interaction);
        }

        public AtMetadata Metadata { get; } = new AtMetadata();

        public AtLayout Layout { get; } = new AtLayout();

        public AtRelation Relation { get; } = new AtRelation();

        /// <summary>
        /// フォーミュラファイルの読込中か否か
        /// </summary>
        public bool LoadingFormula { get; private set; }
    }
}
