/*
 * Turns a clicked InteractiveObject into a scene change: Awake installs an onSelect handler that
 * loads the scene chosen by goToSceneOnClick and a selection-state handler that shows highlight
 * only while Highlighted. Both handlers check GameData.session, so until the tutorial has been
 * played the management view never loads and the highlight is left untouched.
 */
using UnityEngine;

[RequireComponent(typeof(InteractiveObject))]
public class ClickToNavigateToScene: MonoBehaviour {
    public Scene goToSceneOnClick;
    public GameObject highlight;
    InteractiveObject io;

    public enum Scene {
        ShipViewBattle,
        ShipViewManagement,
        CaptainsCabin,
    }

    void Awake() {
        io = GetComponent<InteractiveObject> ();
        io.onSelect = () => {
            switch (goToSceneOnClick) {
                case Scene.ShipViewBattle: {
                    TetraScenes.LoadShipViewBattleMode ();
                    break;
                }
                case Scene.ShipViewManagement: {
                    if (GameData.session.HasPlayedTutorial ()) {
                        TetraScenes.LoadShipViewManagementMode ();
                    }
                    break;
                }
                case Scene.CaptainsCabin: {
                    TetraScenes.LoadCaptainsCabin ();
                    break;
                }
            }
        };
        io.setSelectionState = s => {
            if (GameData.session.HasPlayedTutorial ()) {
                highlight.SetActive(s == InteractiveObject.SelectionState.Highlighted);
            }
        };
    }
}
