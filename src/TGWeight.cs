/*
 * Holds a maximum and current weight in kilograms, with no behaviour.
 */
using UnityEngine;

public class TGWeight : MonoBehaviour
{
    public float maxWeightInKG;
    public float currentWeightInKG;
}
