/*
 * Drives the screen-space landing marker for the current objective. Each frame it projects the
 * objective onto the screen, clamps the marker inside a border and, when the objective is off
 * screen, rotates the marker toward it and shows the arrow and texts. ETA and distance text
 * refresh once a second. SetTargetPosition stores the objective and moves LandingHelperWorld's
 * square with it, and world-offset events shift both. StartCustom must run before the marker is
 * enabled, because it sets the rect references Update uses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LandingHelper : MonoBehaviour
{
	public static LandingHelper Instance;
	public TextMeshProUGUI textETA;
	public TextMeshProUGUI textDistance;
	public Image spinningArrow;
	public Image objectivePin;
	RectTransform targetRect;
	RectTransform screen;
	bool isEnabled;
	bool objectiveOnScreen;
	float textCounter;
	Vector3 objectivePosition;
	TGAircraft aircraft;
	Transform targetTransform;
	bool isTargetStatic;
	public HUDManager hudManager;
	void Awake()
	{
		Instance = this;
	}

	public void StartCustom(TGAircraft Aircraft)
	{
		targetRect = this.GetComponent<RectTransform>();
		screen = transform.parent.GetComponent<RectTransform>();

		SetTargetActive(false, false);
		objectiveOnScreen = true;

		aircraft = Aircraft;
		GameManager.OnWorldOffsetChanged += OnWorldOffsetChanged;
	}

	public void OnWorldOffsetChanged(Vector3 offset)
	{
		// Moves the objective by the change in world offset. A previous offset of 0 and a new one
		// of (1000,0,0) move it +1000 in x.
		SetTargetPosition(objectivePosition + (offset - GameManager.PrevWorldOffset));
	}

	void OnDestroy()
	{
		// Unsubscribing stops the static event from calling into a destroyed object.
		GameManager.OnWorldOffsetChanged -= OnWorldOffsetChanged;
	}

	void Update()
	{
		if (!isEnabled)
			return;

		// A moving target is followed every frame; a static one keeps its last set position.
		if (!isTargetStatic && targetTransform)
		{
			SetTargetPosition(targetTransform.position);
		}

		textCounter += Time.deltaTime;
		// Text updates once per second; SetTargetActive sets the counter to 5, so the first frame
		// after enabling refreshes at once.
		if (textCounter >= 1f)
		{
			var metric = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;

			float distance = hudManager.landingHelperWorld.GetDistanceToObjective();
			textETA.text = "ETA: " + GetETA(distance);

			// For example, 2500 m shows "2.5 km" in metric and 850 m shows "850 m".
			if (distance >= 1000)
			{
				if (metric)
				{
					textDistance.text = "DISTANCE: " + string.Format("{0:F1}", (distance / 1000.0f)) + " km";
				}
				else
				{
					textDistance.text = "DISTANCE: " + string.Format("{0:F1}", (distance * TGConversions.MetersToMiles)) + " mi";
				}

			}
			else
			{
				if (metric)
				{
					textDistance.text = "DISTANCE: " + (int)distance + " m";
				}
				else
				{
					textDistance.text = "DISTANCE: " + (int)(distance * TGConversions.MetersToFeet) + " ft";
				}
			}

			textCounter = 0;
		}

		var posOnScreen = Camera.main.WorldToScreenPoint(objectivePosition);
		// A point behind the camera gets a negative z; multiplying by its sign mirrors x and y about
		// the screen centre so the marker clamps to the side the objective lies on.
		Vector3 screenCentre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		targetRect.position = screenCentre + (posOnScreen - screenCentre) * Mathf.Sign(posOnScreen.z);

		bool xAxisInvalid = false, yAxisInvalid = false;

		// The marker is kept 20 units inside each half-extent of the parent rect.
		float border = 20f;
		Vector3 newPos = targetRect.localPosition;
		float borderX = screen.rect.width / 2f - border;
		float borderY = screen.rect.height / 2f - border;
		xAxisInvalid = (newPos.x < -borderX) || (newPos.x > borderX);
		yAxisInvalid = (newPos.y < -borderY) || (newPos.y > borderY);
		newPos.x = Mathf.Clamp(newPos.x, -borderX, borderX);
		newPos.y = Mathf.Clamp(newPos.y, -borderY, borderY);
		newPos.z = 0;

		targetRect.localPosition = newPos;
		// The arrow's angle from the clamped position: a marker below the centre gives 0°, one to
		// the right gives 90° and one above gives 180°.
		float rotation = Mathf.Atan2(newPos.x, -newPos.y) * Mathf.Rad2Deg;

		// Fully on screen the marker is upright and the arrow and texts are shown; clamped on
		// either axis it keeps its angle.
		if (!xAxisInvalid && !yAxisInvalid)
		{
			rotation = 0;
			objectiveOnScreen = true;
			SetArrowActive(objectiveOnScreen);
		}
		else if (xAxisInvalid || yAxisInvalid)
		{
			objectiveOnScreen = false;
			SetArrowActive(objectiveOnScreen);
		}

		targetRect.localEulerAngles = new Vector3(0, 0, rotation);
	}

	public void SetTargetPosition(Vector3 position)
	{
		objectivePosition = position;
		hudManager.landingHelperWorld.SetSquarePosition(position);

	}

	public void SetTargetPosition(Transform target)
	{
		targetTransform = target;
	}

	public void SetTargetActive(bool value, bool hideSquare = false, bool isTargetStatic = true)
	{
		isEnabled = value;
		this.isTargetStatic = isTargetStatic;

		hudManager.landingHelperWorld.SetSquareActive(value, hideSquare);

		SetArrowActive(value);
		objectivePin.enabled = value;

		// Forces an immediate text refresh on the next Update.
		textCounter = 5f;
	}

	void SetArrowActive(bool value)
	{
		if (textETA.enabled != value)
			textETA.enabled = value;
		if (textDistance.enabled != value)
			textDistance.enabled = value;
		if (spinningArrow.enabled != value)
			spinningArrow.enabled = value;
	}

	string GetETA(float distance)
	{
		if (aircraft == null)
		{
			aircraft = GameManager.instance.aircraft;
			if (aircraft == null)
				return "---";
		}

		// For example, 3000 m at 50 m/s gives 60 s, shown as "01:00". A zero airspeed with a
		// positive distance gives infinity, which the clamp turns into 99 minutes and then "---".
		var timeSeconds = distance / aircraft.instrumentsManager.GetAirspeedMS();

		timeSeconds = Mathf.Clamp(timeSeconds, 0, 99 * 60);

		int minutes = (int)(timeSeconds / 60);
		timeSeconds -= minutes * 60;

		int seconds = (int)timeSeconds;

		return (minutes >= 99) ? ("---") : ((minutes < 10) ? ("0" + minutes) : (minutes + "")) + ":" + ((seconds < 10) ? ("0" + seconds) : (seconds + ""));
	}
}
