/*
 * Edit-mode tool: ticking executar once walks all child RectTransforms in hierarchy order. It
 * numbers each HUDTracoFade found on an object that has an Image and assigns that Image to it,
 * then clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class RotateAll : MonoBehaviour {


    public bool executar;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (executar)
        {
            executar = false;
            RectTransform[] children = this.GetComponentsInChildren<RectTransform>();
            int k = 0;
            for (int i = 0; i < children.Length; i++)
            {
                Image img = children[i].GetComponent<Image>();
                if (img != null)
                {
                    HUDTracoFade tick = children[i].GetComponent<HUDTracoFade>();
                    if (tick != null)
                    {
                        tick.myImage = tick.GetComponent<Image>();
                        // k counts only the matching ticks, so their indices run consecutively
                        // from 0.
                        tick.myIndex = k;
                        k++;
                    }
                }
            }
        }
	}
}
