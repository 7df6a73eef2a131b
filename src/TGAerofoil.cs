/*
 * Holds three animation curves, CL, CD and CM, edited in the inspector.
 */
using UnityEngine;


public class TGAerofoil : MonoBehaviour
{
	public AnimationCurve CL;
	public AnimationCurve CD;
	public AnimationCurve CM;
}
