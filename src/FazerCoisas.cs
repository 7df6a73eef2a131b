/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FazerCoisas : MonoBehaviour {
}
