/*
 * Holds the selection mode and the callback delegates for an object that can be hovered, clicked
 * or selected. Every delegate starts as a no-op, so it can be invoked without a null check.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
	public enum SelectionMode
	{
		SelectWhenClicked ,
		SelectWhenButtonHeld ,
		ActAsButton
	}

	public enum SelectionState
	{
		Unselected , Highlighted , Selected
		// Names some callers use for Unselected.
		, Idle = Unselected , Normal = Unselected , NotSelected = Unselected
	}

	public delegate void SetSelectionState(SelectionState s);
	public delegate void SetHoverState(bool isHovering);

	public SelectionMode selectionMode;

	public SetSelectionState setSelectionState = (SelectionState state) => { };
	public System.Action onSelect = DummyAction;
	public System.Action onDeselect = DummyAction;
	public System.Action onClicked = DummyAction;

	public SetHoverState setHoverState = (bool isHovering) => { };

	static void DummyAction() { }
}
