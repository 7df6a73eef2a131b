/*
 * Moves the object along recorded points, spending interval seconds per step; next[i] names the
 * point after i, and -1 ends the chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPositionTo : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();
    public List<int> next = new List<int>();
    private int current = 0;
    public float interval = 1f;
    private float elapsed = 0;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        elapsed += Time.deltaTime;
        // Once current or n is -1 or out of range, the object stops moving and current keeps
        // taking the value n.
        int n = current >= 0 && current < next.Count ? next[current] : -1;
        if (current >= 0 && current < points.Count && n >= 0 && n < points.Count) {
            transform.position = Vector3.Lerp(points[current], points[n], elapsed / interval);
            // Rotation eases from the current rotation rather than from a fixed start.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(points[n] - points[current]), elapsed / interval);
        }
        if(elapsed >= interval) {
            // Subtracting rather than zeroing keeps the overshoot for the next step.
            elapsed -= interval;
            current = n;
        }
    }

    [ContextMenu("Copy Current")]
    public void CopyCurrent() {
        points.Add(transform.position);
        next.Add(-1);

        if(next.Count > 1) {
            // Links the previous point to the new one, so three copies give next = [1, 2, -1].
            next[next.Count - 2] = next.Count - 1;
        }
    }
}
