/*
 * Plain data holder that attaches a livery id and name to a button object.
 */
using UnityEngine;

public class ButtonLivery : MonoBehaviour {
    public int Id;
    public string LiveryName;
}
