/*
 * A component that destroys itself on Awake, so it plays no part at runtime.
 */
using UnityEngine;

[AddComponentMenu ("Dorvitia/Editor Note")]
public class EditorNote : MonoBehaviour {
    
    private void Awake () {
        Destroy (this);
    }
}
