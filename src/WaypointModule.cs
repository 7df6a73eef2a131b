using UnityEngine;

/// <summary>
/// Completes when the aircraft comes within radius of this point. The mission marks it as the
/// target while it runs; message, when set, is shown in the chat box from the first frame.
/// </summary>
public class WaypointModule : Module
{
    public float radius = 200;
    public bool hideSquare;
    [TextArea]
    public string message = string.Empty;
    bool messageShown;

    public WaypointModule()
    {
        moduleName = "Waypoint";
    }

    public override void Initialize()
    {
        base.Initialize();
        messageShown = false;
        Mission.Instance.ToggleShowWaypointTarget(true);
    }

    public override void Stop()
    {
        base.Stop();
        Mission.Instance.ToggleShowWaypointTarget(false);
        if (messageShown)
            GameManager.ChatBox.hideBox();
    }

    private void Update()
    {
        if (!initialized)
            return;

        // Shown here rather than in Initialize: the first step runs while the scene is still
        // starting, before the chat box hides itself in its Start.
        if (!messageShown && message != string.Empty)
        {
            GameManager.ChatBox.showBox(message);
            messageShown = true;
        }

        if (Reached())
        {
            Mission.Instance.OnModuleComplete();
        }
    }

    protected virtual bool Reached()
    {
        return Vector3.Distance(GameManager.AircraftTransform.position, transform.position) < radius;
    }
}
