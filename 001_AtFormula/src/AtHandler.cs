/*
 * Models an event handler as an AtHandler that owns three lists of parts: triggers, inputs and
 * listeners. Each part adds itself to its handler's list in its constructor and removes itself in
 * OnDispose, so creating or disposing a part is enough to keep the lists current. Disposing the
 * handler disposes every part and then removes the handler from the shared Relation.Handlers list.
 * Renaming the handler publishes IdChanged with the previous Id. ServiceInfo is a plain
 * description of a document service and the value types it outputs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// イベントハンドラー：トリガー（ウィジェットのイベント）と入力を、リスナー（ウィジェットのアクション）に結び付ける。
    /// </summary>
    public class AtHandler : AtFormulaBase
    {
        private string _id;

        public string Id
        {
            get => _id;
            set
            {
                // The previous Id is read before SetProperty overwrites it, so IdChanged can carry
                // the old name. Nothing is published when the value is unchanged.
                var prevId = _id;
                if (SetProperty(ref _id, value))
                {
                    AtFormula.Publish(new Interactions.IdChanged(this, prevId));
                }
            }
        }

        public ObservableCollection<Trigger> Triggers { get; } = new ObservableCollection<Trigger>();

        public ObservableCollection<Input> Inputs { get; } = new ObservableCollection<Input>();

        public ObservableCollection<Listener> Listeners { get; } = new ObservableCollection<Listener>();

        protected override void OnDispose()
        {
            // Walks a snapshot of all three lists joined into one sequence. The snapshot is needed
            // because each part's OnDispose removes it from the list being walked.
            foreach (var item in Triggers.Cast<AtFormulaBase>().Concat(Inputs).Concat(Listeners).ToList())
            {
                item.Dispose();
            }
            AtFormula.Instance.Relation.Handlers.Remove(this);
        }

        /// <summary>
        /// ハンドラーを起動するウィジェットのイベント
        /// </summary>
        public class Trigger : AtFormulaBase
        {
            private readonly AtHandler _handler;

            /// <summary>
            /// Registration happens in the constructor, so every Trigger is in its handler's
            /// Triggers from the moment it exists.
            /// </summary>
            public Trigger(AtHandler handler)
            {
                _handler = handler;
                handler.Triggers.Add(this);
            }

            /// <summary>
            /// These are plain auto-properties: unlike the handler's Id, changing them raises no
            /// PropertyChanged and publishes no interaction.
            /// </summary>
            public string WidgetId { get; set; }
            public string Event { get; set; }

            protected override void OnDispose()
            {
                _handler.Triggers.Remove(this);
            }
        }

        /// <summary>
        /// リスナーに渡す値（$output[i]）の取得元
        /// </summary>
        public class Input : AtFormulaBase
        {
            private readonly AtHandler _handler;

            public Input(AtHandler handler)
            {
                _handler = handler;
                handler.Inputs.Add(this);
            }

            /// <summary>
            /// Like the trigger's fields, these change silently, without any notice.
            /// </summary>
            public string WidgetId { get; set; }
            public string Property { get; set; }
            public string ObjectKey { get; set; }

            protected override void OnDispose()
            {
                _handler.Inputs.Remove(this);
            }
        }

        /// <summary>
        /// ウィジェットのアクションの呼び出し
        /// </summary>
        public class Listener : AtFormulaBase
        {
            private readonly AtHandler _handler;

            public Listener(AtHandler handler)
            {
                _handler = handler;
                handler.Listeners.Add(this);
            }

            public string WidgetId { get; set; }
            public string Method { get; set; }
            /// <summary>
            /// Keyed by argument name. It starts null, because nothing here creates the dictionary.
            /// </summary>
            public Dictionary<string, object> Arguments { get; set; }

            protected override void OnDispose()
            {
                _handler.Listeners.Remove(this);
            }
        }
    }

    /// <summary>
    /// 文書に対するサービス（printViews、openURL）
    /// </summary>
    public class ServiceInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// サービスがアクションに渡す値の型
        /// </summary>
        public IEnumerable<Metadata.DataType> Output { get; set; }
    }
}
