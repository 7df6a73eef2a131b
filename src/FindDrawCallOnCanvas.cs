/*
 * Runs a one-shot audit of the UI hierarchy under this object, in edit mode too, each time
 * executar is ticked. For every RectTransform it logs the path of any scale above 1.1 on an axis
 * and forces all other scales to exactly one. For each Image it gives a missing sprite the
 * toReplaceWhenNull sprite with a transparent colour, logs sprites whose names are in a fixed
 * list, and logs those whose packing mode throws. printParents formats the logged root-to-node
 * path, and getAllChildren is a separate recursive collector of leaf children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FindDrawCallOnCanvas : MonoBehaviour {

    public bool executar = false;
    public Sprite toReplaceWhenNull;
    /// <summary>
    /// Both sides are lowercased at comparison, so matching ignores case.
    /// </summary>
    string[] toCompare = new string[]
    {
        "UISprite",
        "InputFieldBackground",
        "UIMask",
        "Knob",
        "DropdownArrow",
        "Checkmark",
        "Background",        
    };

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (executar)
        {
            // The flag is cleared first so the audit runs once per tick, not every frame.
            executar = false;

            // Passing true includes inactive children, and the result also contains this object
            // itself.
            Transform[] allTransforms = GetComponentsInChildren<Transform>(true);

            print(allTransforms.Length);


            for (int i = 0; i < allTransforms.Length; i++)
            {
                Image img = allTransforms[i].GetComponent<Image>();

                RectTransform rs = allTransforms[i].GetComponent<RectTransform>();

                if (rs != null)
                {
                    Vector3 ls = rs.localScale;
                    // Any axis beyond 1.1 in magnitude is reported and left as is; everything
                    // else, including 0.5 or -1, becomes (1,1,1).
                    if (Mathf.Abs(ls.x) > 1.1f || Mathf.Abs(ls.y) > 1.1f || Mathf.Abs(ls.z) > 1.1f)
                    {
                        printParents("Escala errada", allTransforms[i]);
                    }
                    else
                    {
                        rs.localScale = new Vector3(1, 1, 1);
                    }
                }


                if (img != null)
                {
                    Sprite sprite = img.sprite;
                    if (sprite == null)
                    {
                        img.sprite = toReplaceWhenNull;

                        // Transparent black keeps the image invisible even though it now has a
                        // sprite.
                        img.color = new Color(0, 0, 0, 0);
                    }
                    else
                    {
                        string spriteName = sprite.name.ToLower();

                        for (int j = 0; j < toCompare.Length; j++)
                        {
                            if (spriteName == toCompare[j].ToLower())
                            {
                                printParents("Forbiden Name", allTransforms[i]);
                            }
                        }

                        try
                        {
                            // Reading packingMode only probes the sprite; an exception is logged
                            // with this component as context, and the path is reported.
                            SpritePackingMode packeg = sprite.packingMode;
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e, this);

                            printParents("Unpackage ", allTransforms[i]);
                        }
                    }

                }

            }

        }

    }

    public void printParents(string prefix, Transform transform)
    {
        List<string> names = new List<string>();
        // The walk goes up to the scene root, so the names are collected leaf first.
        for (Transform t = transform; t != null; t = t.parent)
        {
            names.Add(t.name);
        }

        string toReturn = string.Empty;

        // The names are reversed into root-first order joined by "->", e.g. "Canvas->Panel->Button
        // " with a trailing space.
        for (int i = names.Count - 1; i >= 0; i--)
        {
            if (i != 0)
                toReturn += names[i] + "->";
            else
                toReturn += names[i] + " ";

        }

        print(prefix + ": " + toReturn);
    }

    /// <summary>
    /// Returns only leaf descendants, depth first; a child that has children is replaced by its
    /// leaves, so intermediate nodes never appear.
    /// </summary>
    public List<Transform> getAllChildren(Transform transform)
    {
        List<Transform> allChildren = new List<Transform>();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);

            if (child.childCount > 0)
            {
                List<Transform> childrenChildren = getAllChildren(child);

                allChildren.AddRange(childrenChildren);
            }
            else
            {
                allChildren.Add(child);
            }
        }

        return allChildren;
    }

}
