/*
 * Applies the fill origin chosen in the inspector to this object's Image when it starts,
 * overriding the Image's own setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class CorrectUnityBugImage : MonoBehaviour
{
    private Image img;

    public enum OriginType
    {
        LeftOrBottom,
        RightOrTop
    };

    public OriginType fillOrigin;
    // Use this for initialization
    void Start()
    {
        img = GetComponent<Image>();
        img.fillOrigin = (int)fillOrigin;
    }
}
