/*
 * Forwards a click to its CountryChooser with the index the chooser assigned in Start.
 */
using UnityEngine;

public class CountryFlagButton : MonoBehaviour
{
    public CountryChooser chooser;
    public int myIndex;

    public void onClick()
    {
        chooser.setFlag(myIndex);
    }
}
