/*
 * Holds every handler in Handlers and also keeps the TriggerAction subset in TriggerActions.
 * AddTriggerAction names a new item and adds it to both lists. IsUniqueHandlerId returns true for
 * an Id held by at most one handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// ウィジェット間の関係（ハンドラーとトリガー/アクション）です。
    /// </summary>
    public class AtRelation
    {
        public ObservableCollection<AtHandler> Handlers { get; } = new ObservableCollection<AtHandler>();

        public ObservableCollection<TriggerAction> TriggerActions { get; } = new ObservableCollection<TriggerAction>();

        public TriggerAction AddTriggerAction()
        {
            var triggerAction = new TriggerAction();
            // The loop runs while Id is null, starting one past the handler count. For example,
            // with three handlers it tries TriggerAction4, then TriggerAction5, until no handler
            // uses the name.
            for (var i = Handlers.Count + 1; triggerAction.Id == null; i++)
            {
                if (Handlers.All(x => x.Id != "TriggerAction" + i))
                {
                    triggerAction.Id = "TriggerAction" + i;
                }
            }
            Handlers.Add(triggerAction);
            TriggerActions.Add(triggerAction);
            return triggerAction;
        }

        public bool IsUniqueHandlerId(string id)
        {
            // Allows one match, so an Id already held by the handler being checked still counts as
            // unique.
            return Handlers.Count(x => x.Id == id) <= 1;
        }
    }
}
