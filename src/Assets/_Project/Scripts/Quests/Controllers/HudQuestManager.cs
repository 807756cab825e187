// The HUD quest buttons (UIHudQuestPanel) kept in step with QuestManager: a click starts a quest or collects a finished one.
using System.Collections.Generic;
using System.Linq;
using Quests.Enums;
using Quests.Signals;
using Survival;
using Survival.Views;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Mirrors QuestManager.Started as buttons on the HUD panel, adding and removing buttons on
    /// each Refresh so the panel matches the started quests.
    /// </summary>
    public class HudQuestManager : IHud
    {
        private readonly UIHudQuestPanel _view;
        private readonly QuestManager _quests;
        private readonly QuestsDatabase _db;
        private readonly QuestSignals _signals;
        /// <summary>
        /// Uids that currently have a button, compared against the started quests to decide which
        /// buttons to add and remove.
        /// </summary>
        private readonly List<string> _shown = new List<string>();

        public HudQuestManager(UIHudQuestPanel view, QuestManager quests, QuestsDatabase db, QuestSignals signals)
        {
            _view = view;
            _quests = quests;
            _db = db;
            _signals = signals;
        }

        public string Uid => "Quests";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The view gets the click handler and Refresh, so the view can request a refresh too;
            // the call that follows fills the panel right away.
            _view.Listen(OnClick, Refresh);
            _signals.Change.Listen(OnChange);
            Refresh();
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _signals.Change.Unlisten(OnChange);
        }

        private void OnChange(string uid)
        {
            Refresh();
        }

        private void OnClick(string uid)
        {
            // Clicks on a uid that is not among the started quests are ignored.
            var entry = _quests.Started.FirstOrDefault(q => q.Uid == uid);
            if (entry == null)
            {
                return;
            }

            // A Finished quest fires Done and an Awake quest fires Start; a click in any other
            // state does nothing.
            if (entry.State == QuestState.Finished)
            {
                _signals.Done.Fire(uid);
            }
            else if (entry.State == QuestState.Awake)
            {
                _signals.Start.Fire(uid);
            }
        }

        private void Refresh()
        {
            // While the panel is inactive nothing changes and _shown keeps its old state; the next
            // Refresh while it is active catches up.
            if (!_view.gameObject.activeInHierarchy)
            {
                return;
            }

            // ToList takes a copy because _shown is changed inside the loop.
            foreach (var uid in _shown.Where(u => _quests.Started.All(q => q.Uid != u)).ToList())
            {
                _view.Remove(uid);
                _shown.Remove(uid);
            }

            foreach (var entry in _quests.Started)
            {
                if (!_shown.Contains(entry.Uid))
                {
                    var quest = _db.Get(entry.Uid);
                    // A quest missing from the database still gets a button, with a null icon.
                    _view.Add(entry.Uid, quest != null ? quest.Icon : null);
                    _shown.Add(entry.Uid);
                }

                // Quests in the Start state are shaded, and every other state is highlighted.
                if (entry.State == QuestState.Start)
                {
                    _view.Shade(entry.Uid);
                }
                else
                {
                    _view.Highlight(entry.Uid);
                }
            }
        }
    }
}
