/*
 * Destroys its GameObject five seconds after the component starts.
 */
using UnityEngine;

public class FSDestroyAfterTime : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 5f);
    }
}
