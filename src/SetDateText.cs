/*
 * Editor-time tool: ticking execute numbers the child TextMeshProUGUI texts in hierarchy order
 * from startValue (10, 11, 12, …) and then clears the flag.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class SetDateText : MonoBehaviour
{

    public int startValue;

    public bool execute;

    void Update()
    {
        if (execute)
        {
            execute = false;
            TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = (startValue + i) + "";
            }

        }
    }
}
