/*
 * Makes a sandbank node a teleport target. Hovering shows its NodeHighlighted child and plays the
 * hover sound, and selecting it asks SandbankLogic to fade and move the player to this node.
 */
using UnityEngine;

public class SandbankNode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject highlight = EvbeDex.Find.ChildByName (this, "NodeHighlighted");

		InteractiveObject interactiveObject = this.gameObject.AddComponent<InteractiveObject> ();
		interactiveObject.selectionMode = InteractiveObject.SelectionMode.SelectWhenButtonHeld;
		interactiveObject.setSelectionState = delegate (InteractiveObject.SelectionState state) {
			if (state == InteractiveObject.SelectionState.Idle)
                    highlight.SetActive(false);            
			else if (state == InteractiveObject.SelectionState.Highlighted)
			{
                EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance.OnNodeHover();
                highlight.SetActive(true);                
			}
            else if (state == InteractiveObject.SelectionState.Selected)
            {
                // Selecting leaves the highlight as it is.
                EvbeDex.SingletonBehavior<SandbankLogic>.Instance.MoveToNode(this.gameObject);
            }
		};		
	}
}
