/*
 * Draws editor gizmos for a transform hierarchy, and ExecuteInEditMode lets it run outside play
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugBone : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
    void drawbone(Transform t)
    {
        foreach (Transform child in t)
        {
            float axis = 0.3f;
            Vector3 right = new Vector3(axis, 0, 0);
            Vector3 up = new Vector3(0, axis, 0);
            Vector3 forward = new Vector3(0, 0, axis);

            right = child.rotation * right;
            up = child.rotation * up;
            forward = child.rotation * forward;

            Gizmos.color=Color.white;
            Gizmos.DrawSphere(child.position,axis*0.1f);

            Gizmos.color = Color.blue;
            // The blue line covers the middle 80% of the parent-to-child segment. With the parent
            // at y=0 and the child at y=1, it runs from y=0.9 to y=0.1.
            Gizmos.DrawLine(t.position * 0.1f+child.position*0.9f, t.position * 0.9f + child.position * 0.1f);
            drawbone(child);
        }
    }
	// Update is called once per frame
	void Update () {

	}
    void OnDrawGizmos()
    {
        // Starts at this transform, so every descendant is drawn but the root gets no sphere.
        drawbone(transform);



    }
}
