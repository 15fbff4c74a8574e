using EvbeDex;
using System.Collections;

namespace narrative.engine {
    /// <summary>
    /// Plays a choice node in the encounter dialog: the node's title and text and one button per
    /// choice, in ButtonLocation order (Bottom, Left, Right), then waits for a click. The player
    /// finds a handler by its object's name, so the scene names that object after the handler
    /// string of its choice nodes.
    /// </summary>
    public sealed class NarrativeEngineChoiceHandler : NarrativeEngineNodeHandler {
        public override IEnumerator PlayNode (NarrativeEngineData narrative, NarrativeEngineNodeChoice node, OnNarrativeEngineNodeChoiceSelected callback) {
            NarrativeEngineChoice selected = null;
            var locale = Singleton<Locale>.Instance;

            var gui = SingleInstanceBehavior<EncounterGUI>.Instance
                .ResetLayout ()
                .SetTitle (locale.GetString (node.title))
                .SetText (locale.GetString (node.text));

            for (int i = 0, n = node.choices.Count; i < n; ++i) {
                var choice = node.choices [i];
                gui.SetButtonData ((EncounterGUI.ButtonLocation)i, EncounterGUI.ButtonIcon.Talk, locale.GetString (choice.text), true, () => selected = choice);
            }

            gui.Show ();

            while (selected == null) {
                yield return null;
            }

            gui.Hide ();
            callback (selected);
        }
    }
}
