/*
 * Empty component: SetActive, Start and Update do nothing.
 */
using UnityEngine;

public class OutroMenuManager : MonoBehaviour
{
    public void SetActive(bool value)
    {
        
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
