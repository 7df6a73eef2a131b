/*
 * Places the world-space square that marks the landing objective and reports its distance from the
 * aircraft. While enabled, the square turns to face the camera once the aircraft is more than 100
 * units away. initLandingHelper must run before Update or GetDistanceToObjective, since it sets
 * the player transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class LandingHelperWorld : MonoBehaviour
{
    public RectTransform landingSquare;
    public Image landingSquareImage;


    Transform playerTransform;
    Transform cameraTransform;

    bool isEnabled;


    float sqrDistance;
    bool inited;

    void Awake()
    {
        landingSquareImage = landingSquare.GetComponent<Image>();
    }

    public void initLandingHelper(Transform aircraftTransform)
    {
        cameraTransform = Camera.main.transform;
        playerTransform = aircraftTransform;

        SetSquareActive(false);

        inited = true;
    }

    void Update()
    {
        if (!inited)
            return;

        if (!isEnabled)
            return;

        sqrDistance = (landingSquare.transform.position - playerTransform.position).sqrMagnitude;
        // 10000 is 100 squared, so the square turns only beyond 100 units.
        if (sqrDistance > 10000f)
        {
            SetSquareRotation();
        }
    }

    public float GetDistanceToObjective()
    {
        return (landingSquare.transform.position - playerTransform.position).magnitude;
    }

    public void SetSquareActive(bool value, bool hideSquare = false)
    {
        isEnabled = value;

        // With hideSquare the helper stays enabled but the image is not drawn.
        landingSquareImage.enabled = value && !hideSquare;
    }

    public void SetSquarePosition(Vector3 position)
    {
        landingSquare.position = position;
    }

    void SetSquareRotation()
    {
        landingSquare.LookAt(cameraTransform.transform.position);
    }
}
