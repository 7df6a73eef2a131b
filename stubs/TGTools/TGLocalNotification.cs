// Stand-in for the studio SDK's local notifications (TGTools.LocalNotification): nothing is delivered here;
// SendNotification records what was scheduled (a notification with the same id replaces the earlier one, as the
// phone's scheduler does).
using System.Collections.Generic;
using UnityEngine;

public class TGLocalNotification : MonoBehaviour
{
    public class Scheduled
    {
        public int id;
        public int delaySeconds;
        public string title;
        public string body;
    }

    public readonly List<Scheduled> scheduled = new List<Scheduled>();

    public void SendNotification(int id, int delaySeconds, string title, string body)
    {
        scheduled.RemoveAll(n => n.id == id);
        scheduled.Add(new Scheduled { id = id, delaySeconds = delaySeconds, title = title, body = body });
    }
}
