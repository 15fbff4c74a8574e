/*
 * Empty marker; its SelectionBase attribute makes scene-view clicks on children select this
 * object.
 */
using UnityEngine;

[SelectionBase]
public class SelectionBase: MonoBehaviour {
}
