/*
 * Declares an empty MonoBehaviour whose ExecuteInEditMode attribute lets it run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TGMirrorWing : MonoBehaviour
{

}
