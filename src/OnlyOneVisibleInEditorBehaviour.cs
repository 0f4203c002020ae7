/*
 * Empty component that also runs in edit mode and defines no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OnlyOneVisibleInEditorBehaviour : MonoBehaviour {
}
