/*
 * Runs the mission map. OnEnable sets up every node's values, then every node's visuals, then
 * replays the toggle that is already on so the info card and fly button match it. CreateLines
 * turns each parent-child link into a line segment for the UI line renderer. It runs once in Start
 * at runtime and every gizmo pass in the editor. Buying the mission unlock re-runs OnEnable so the
 * map refreshes at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Line
{
    public Vector2 start;
    public Vector2 end;

    public Line(Vector2 start, Vector2 end)
    {
        this.start = start;
        this.end = end;
    }
}

public class MenuMissionPanel : MonoBehaviour
{
    #region ATTRIBUTES
    // Buttons
    private const float circleRadius = 50;
    public GameObject buttonsParent;

    // Lines
    public UILineRenderer lineRenderer;
    private List<Line> lines = new List<Line>();
    #endregion

    #region UNITY
    void OnEnable ()
    {
        Toggle[] buttons = buttonsParent.GetComponentsInChildren<Toggle>();

        MenuMissionButton[] missionButtons = buttonsParent.GetComponentsInChildren<MenuMissionButton>();

        // Values and visuals run in two separate loops because a completed parent can unlock a
        // child that was processed earlier.
        for (int i = 0; i < missionButtons.Length; i++)
        {
            missionButtons[i].SetupValues();
        }

        for (int i = 0; i < missionButtons.Length; i++)
        {
            missionButtons[i].SetupVisuals();
        }
        
        // Only the first toggle found switched on is replayed.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].isOn)
            {
                buttons[i].GetComponent<MenuMissionButton>().OnValueChanged();
                break;
            }
        }
    }

    void CreateLines()
    {
        MenuMissionButton[] missionButtons = buttonsParent.GetComponentsInChildren<MenuMissionButton>();
        // Cleared so that repeated editor rebuilds do not pile up old segments.
        lines.Clear();

        for (int i = 0; i < missionButtons.Length; i++)
        {
            for (int j = 0; j < missionButtons[i].children.Length; j++)
            {
                if (missionButtons[i].children[j] == null)
                    continue;

                Vector2 start = missionButtons[i].GetComponent<RectTransform>().anchoredPosition;
                Vector2 end = missionButtons[i].children[j].GetComponent<RectTransform>().anchoredPosition;

                // For example, start (0,0) and end (200,0) give the segment (50,0) to (150,0).
                Vector2 s = start + (end - start).normalized * circleRadius;
                Vector2 e = end + (start - end).normalized * circleRadius;

                lines.Add(new Line(s, e));
            }
        }
        
        // The renderer takes consecutive point pairs, so segment i fills slots 2i and 2i+1.
        lineRenderer.Points = new Vector2[lines.Count * 2];

        for (int i = 0; i < lines.Count; i++)
        {
            lineRenderer.Points[i * 2] = lines[i].start;
            lineRenderer.Points[i * 2 + 1] = lines[i].end;
        }
    }

    private void OnItemPurchased(string bundle)
    {
        if(bundle == "unlocksmissions"){
            OnEnable();
        }
    }

    void Start ()
    {
        CreateLines();

        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
    }

    void OnDestroy ()
    {
        if(TGTools.Billing != null)
            TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
    }

    void OnDrawGizmos()
    {
        // In the editor this rebuilds the lines every gizmo draw, so the preview follows nodes as
        // they move. At runtime Start has already built them.
        if (Application.isPlaying)
            return;

        CreateLines();
    }
    #endregion
}
