/*
 * A mission module that completes once the aircraft has stayed within radius of this object for
 * successTime seconds, and fails the mission once it has stayed outside for failTime seconds. Each
 * frame one timer grows and the other resets to zero. A chat box shows the running timer and the
 * distance in metres or feet.
 */
using UnityEngine;

public class CheckArea : Module
{
    [TextArea]
    public string progressText = string.Empty;
    public float radius = 100;
    Transform airplaneTransform;
    public float successTime;
    public float failTime;
    float successCount;
    float failCount;
    float distance;
    bool hasValueDisplay;

    public CheckArea()
    {
        moduleName = "Check Area";
    }

    public override void Initialize()
    {
        base.Initialize();
        // The "%v" placeholder only decides whether the inspector text is shown at start, because
        // Update rebuilds progressText every frame.
        hasValueDisplay = progressText.Contains("%v");

        if (!hasValueDisplay)
        {
            GameManager.ChatBox.showBox(progressText);
        }

        airplaneTransform = GameManager.instance.aircraft.aircraftTransform;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, radius);
    }

    private void Update()
    {
        if (!initialized)
            return;

        distance = Vector3.Distance(airplaneTransform.position, transform.position);

        bool metric = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;
        string unit = metric ? "m " : "ft ";

        if (distance < radius)
        {
            // Entering the area resets the fail timer, so even one frame outside restarts the
            // success count from zero.
            failCount = 0;
            successCount += Time.deltaTime;

            float currDistance = metric ? distance : distance * TGConversions.MetersToFeet;
            float limitDistance = metric ? radius : radius * TGConversions.MetersToFeet;
            // With successTime 10 and successCount 3.7, the text reads "3s  / 10s" followed by the
            // current and limit distances.
            progressText = "Success Timer: \n" + "%vs  / " + (int)successTime + "s\n" + currDistance.ToString("F0") + unit + " / " + limitDistance.ToString("F0") + unit;

            progressText = progressText.Replace("%v", ((int)successCount).ToString());
            GameManager.ChatBox.showBox(progressText);

            if (successCount > successTime)
            {
                Mission.Instance.OnModuleComplete();
                initialized = false;
            }
        }
        else
        {
            successCount = 0;

            float currDistance = metric ? distance : distance * TGConversions.MetersToFeet;
            float limitDistance = metric ? radius : radius * TGConversions.MetersToFeet;
            progressText = "Fail Timer: \n" + "%vs  / " + (int)failTime + "s\n" + currDistance.ToString("F0") + unit + " / " + limitDistance.ToString("F0") + unit;

            progressText = progressText.Replace("%v", ((int)failCount).ToString());
            GameManager.ChatBox.showBox(progressText);

            // The fail timer grows after its value is displayed, so the text lags one frame
            // behind.
            failCount += Time.deltaTime;
            if (failCount > failTime)
            {
                print("Falhou");
                Mission.Instance.OnMissionFailed();
                initialized = false;
            }
        }
    }
}
