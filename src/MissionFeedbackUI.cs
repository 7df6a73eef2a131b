/*
 * Shows a stack of feedback lines, at most one per sender. A new message from a sender replaces
 * that sender's older line and goes to the bottom. After each shiftMessageTimer seconds with no
 * new message, the oldest line is dropped. The background and the text are hidden while the list
 * is empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionFeedbackUI : MonoBehaviour
{
    public float shiftMessageTimer;

    List<MissionFeedbackMessage> messages = new List<MissionFeedbackMessage>();
    Image backgroundImage;
    TextMeshProUGUI message;

    float shiftCounter;

    public void AddMessage(MissionFeedbackMessage message)
    {
        for (int i = 0; i < messages.Count; i++)
        {
            // Removing the earlier message before adding the new one keeps at most one entry per
            // senderID, so stopping at the first match is enough.
            if (messages[i].senderID == message.senderID)
            {
                messages.RemoveAt(i);
                break;
            }
        }

        messages.Add(message);
        UpdateUIText();
        ToggleGraphics();
        // Resetting the timer means every new message delays the next removal by a full
        // shiftMessageTimer.
        shiftCounter = 0; //Reseta o timer
    }

    private void UpdateUIText()
    {
        string textMessage = string.Empty;

        // Lines are joined oldest first, separated by newlines.
        for (int i = 0; i < messages.Count; i++)
        {
            if (i == 0)
            {
                textMessage = messages[i].message;
            }
            else
            {
                textMessage += "\n" + messages[i].message;
            }
        }

        message.text = textMessage;
    }

    /// <summary>
    /// Removes the oldest message and rebuilds the shown text.
    /// </summary>
    private void UpdateList()
    {
        if (messages.Count > 0)
            messages.RemoveAt(0);

        UpdateUIText();
        ToggleGraphics();
    }

    private void ToggleGraphics()
    {
        if (messages.Count == 0)
        {
            backgroundImage.enabled = false;
            message.enabled = false;
        }

        if (messages.Count > 0)
        {
            backgroundImage.enabled = true;
            message.enabled = true;
        }
    }

    private void Start()
    {
        shiftCounter = 0;
        message = transform.GetComponentInChildren<TextMeshProUGUI>();
        backgroundImage = GetComponent<Image>();
        ToggleGraphics();
    }


    private void Update()
    {
        // The timer also runs while the list is empty. In that case UpdateList only refreshes the
        // empty text and keeps the graphics hidden.
        shiftCounter += Time.deltaTime;

        if (shiftCounter >= shiftMessageTimer)
        {
            UpdateList();
            shiftCounter = 0;
        }
    }
}

/// <summary>
/// A message paired with the ID of its sender, which MissionFeedbackUI uses as the key for
/// replacement.
/// </summary>
public class MissionFeedbackMessage
{
    public int senderID;
    public string message;

    public MissionFeedbackMessage(int senderID, string message)
    {
        this.senderID = senderID;
        this.message = message;
    }
}
