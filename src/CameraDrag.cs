/*
 * Pans and zooms the orthographic map camera on the spawn-selection screen over one airport, and
 * resizes spawn markers and pins to match the zoom. SetupBounds reads the saved city and airport
 * and picks a default spawn, or the loaded one on first setup, which it clicks. It hides the other
 * cities' maps and derives the pan limits and largest zoom from the airport's BoxCollider. Update
 * runs mouse-wheel zoom, when the pointer is over ClickSpawn's area, and two-finger pinch zoom,
 * while the pointer handlers pan the camera. The started flag, set by the pointer handlers and by
 * touches, blocks wheel zoom. Zoom and drag depend on SetupBounds having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Controla a camera para mover e dar zoom
/// </summary>
public class CameraDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    //movimento camera
    Vector2 dragOrigin;
    /// <summary>
    /// Scratch position used to clamp the camera after each drag step.
    /// </summary>
    Vector3 newPos;

    //limites da camera (usando box collider do aeroporto)
    Transform airport;
    /// <summary>
    /// Pan limits in world units: the airport collider grown by half its width or depth on every
    /// side.
    /// </summary>
    float boundsMinX;
    float boundsMaxX;
    float boundsMinZ;
    float boundsMaxZ;


    //zooms
    public float perspectiveZoomSpeed = .5f;        // Perspective Camera Zoom.
    public float orthoZoomSpeed = 2.5f;        // Orthographic Camera Zoom.

    /// <summary>
    /// Smallest orthographic size allowed, i.e. the closest zoom; it is set in the inspector.
    /// </summary>
    public float minOrthoSize;                    //zoom min = aeroporto maior
    /// <summary>
    /// Largest orthographic size, taken from the larger side of the airport collider.
    /// </summary>
    private float maxOrthoSize;                                  //zoom max = aeroporto menor

    float minSpeed = .5f;
    float maxSpeed = 3;


    Transform camTransform;
    RectTransform myRect;
    /// <summary>
    /// Set by the first SetupBounds; CameraMove does nothing until then.
    /// </summary>
    bool initialized;
    /// <summary>
    /// Spawn markers of the current airport, filled by SetupBounds.
    /// </summary>
    SpawnButtonInfo[] Spawns;

    /// <summary>
    /// Scales are lerped by orthographicSize / maxOrthoSize, so the Min value applies at size 0 and
    /// the Max value at full zoom-out.
    /// </summary>
    Vector3 MinScaleSpawnPoint = new Vector3(20f, 20f, 20f);     //scala dos markers prontos para selecionar
    Vector3 MaxScaleSpawnPoint = new Vector3(60f, 60f, 60f);

    Vector3 MinScalePins = new Vector3(25f, 25f, 25f);  // scala dos pins de aviao e heli
    Vector3 MaxScalePins = new Vector3(65f, 65f, 65f);

    //referencias
    public UIAirportsManager uiAirports;
    ClickSpawn clickSpawn;

    float delta;

    /// <summary>
    /// Last selection applied; SetupBounds compares against it to skip repeat work.
    /// </summary>
    string lastCity = "nada_selecionado";
    string lastAirport = "nada_selecionado";

    /// <summary>
    /// True while a press or touch is active; it stops wheel zoom in CameraMove.
    /// </summary>
    bool started = false;


    public void SetupBounds(bool firstSetup = false)
    {
        // The first call runs Awake's lookups itself, so the camera, rect and ClickSpawn
        // references exist before they are used below.
        if (!initialized)
        {
            Awake();
            initialized = true;
        }

        string city = PlayerPrefs.GetString("FREEFLIGHT_CITY");
        string airport = PlayerPrefs.GetString("FREEFLIGHT_AIRPORT");

        // Skipping an unchanged selection keeps a spawn the player already picked from being
        // reset; the first setup still runs to restore the saved spawn.
        if (lastCity == city && lastAirport == airport && !firstSetup)
            return;

        // Stored before the lookups below, so a selection that fails to resolve is not tried again
        // unless firstSetup is passed.
        lastCity = city;
        lastAirport = airport;

        if (uiAirports == null)
        {
            Debug.LogError("uiAirports null: ");
            return;
        }

        // Expects a child named city + "_spawns" that holds one child per airport.
        var citySpawn = uiAirports.spawns.Find(city + "_spawns");
        if (citySpawn == null)
        {
            Debug.LogError("citySpawn null: " + city + "_spawns");
            return;
        }

        var airportSpawn = citySpawn.Find(airport);
        if (airportSpawn == null)
        {
            Debug.LogError("airportSpawn null: " + airport);
            return;
        }

        //pega referência  dos spawns dessa cena
        Spawns = airportSpawn.GetComponentsInChildren<SpawnButtonInfo>();
        if (clickSpawn == null)
            clickSpawn = FindObjectOfType<ClickSpawn>();

        //seleciona o spawn
        clickSpawn.selectedButtom = airportSpawn.GetComponentInChildren<SpawnButtonInfo>();
        for (int i = 0; i < Spawns.Length; i++)
        {
            if (Spawns[i].spawnNameStr.Contains("Runway"))
            {
                clickSpawn.selectedButtom = Spawns[i];
                break;
            }
        }
        //forced until reimplement NEPAL runways
        if (city.StartsWith("nepal"))
        {
            for (int i = 0; i < Spawns.Length; i++)
            {
                if (Spawns[i].spawnNameStr == "Runway 24")
                {
                    clickSpawn.selectedButtom = Spawns[i];
                    break;
                }
            }
        }


        //seleciona aeroporto e cidade
        if (firstSetup)
        {
            // -1 means no saved spawn; otherwise the index must be below Spawns.Length. With 4
            // spawns, index 3 is used and index 4 keeps the default.
            var loadedIndex = clickSpawn.loadedSpawnIndex;
            if (loadedIndex != -1 && loadedIndex + 1 <= Spawns.Length)
            {

                if (Spawns[loadedIndex] != null)
                    clickSpawn.selectedButtom = Spawns[loadedIndex];


            }
        }
        // Click unselects the previous marker, moves the pins and saves this marker's sibling
        // index.
        clickSpawn.selectedButtom.Click();


        //desabilita os outros aeroportos e spawns
        GameObject airportGO;
        // Only the children named for the chosen city stay active; all other cities' airports and
        // spawns are hidden.
        for (int i = 0; i < uiAirports.airport.childCount; i++)
        {
            airportGO = uiAirports.airport.GetChild(i).gameObject;
            airportGO.SetActive(airportGO.name == city + "_airports");
        }
        for (int i = 0; i < uiAirports.spawns.childCount; i++)
        {
            airportGO = uiAirports.spawns.GetChild(i).gameObject;
            airportGO.SetActive(airportGO.name == city + "_spawns");
        }


        //seta as configurações de cada spawn
        this.airport = uiAirports.airport.Find(city + "_airports").transform.Find(airport);
        // Puts the camera 100 units above the airport, over the selected spawn and shifted 10
        // units in x.
        camTransform.position = new Vector3(clickSpawn.selectedButtom.transform.position.x - 10, this.airport.transform.position.y + 100, clickSpawn.selectedButtom.transform.position.z);

        BoxCollider boundsBox = this.airport.GetComponent<BoxCollider>();
        // With aspect 1 the orthographic size is half of both the visible width and height, which
        // lets ConvertPosition scale both axes by the same size.
        uiAirports.myCamera.aspect = 1.0f;      //forçar aspect ideal

        float width = boundsBox.bounds.max.x - boundsBox.bounds.min.x;
        float height = boundsBox.bounds.max.z - boundsBox.bounds.min.z;

        // For example, a collider spanning x 0 to 1000 gives width 1000 and x limits of -500 to
        // 1500.
        boundsMinX = boundsBox.bounds.min.x - width / 2;
        boundsMaxX = boundsBox.bounds.max.x + width / 2;
        boundsMinZ = boundsBox.bounds.min.z - height / 2;
        boundsMaxZ = boundsBox.bounds.max.z + height / 2;

        // For a collider 1000 wide and 600 deep, maxOrthoSize is 1000.
        maxOrthoSize = (width > height) ? width : height;


        MaxScaleSpawnPoint = new Vector3(60f, 60f, 60f);   
        // Marker size grows with the airport: at maxOrthoSize 1000 the largest scale stays 60, and
        // at 2000 it becomes 120.
        MaxScaleSpawnPoint *= maxOrthoSize / 1000f;
        
        MaxScalePins = new Vector3(70f, 70f, 70f);
        MaxScalePins *= maxOrthoSize / 1000f;

        // Starts fully zoomed out, so the lerp factor below is 1 and markers get their largest
        // scale.
        uiAirports.myCamera.orthographicSize = maxOrthoSize;



        for (int i = 0; i < Spawns.Length; i++)
        {
            Spawns[i].MyTransform.localScale = Vector3.Lerp(MinScaleSpawnPoint, MaxScaleSpawnPoint, uiAirports.myCamera.orthographicSize / maxOrthoSize);
        }
        uiAirports.pinHeliTransform.localScale = Vector3.Lerp(MinScalePins, MaxScalePins, uiAirports.myCamera.orthographicSize / maxOrthoSize);
        uiAirports.pinAviaoTransform.localScale = Vector3.Lerp(MinScalePins, MaxScalePins, uiAirports.myCamera.orthographicSize / maxOrthoSize);
    }

    /// <summary>
    /// Overwrites any inspector value of uiAirports with the instance found in the scene.
    /// </summary>
    void Awake()
    {
        uiAirports = FindObjectOfType<UIAirportsManager>();
        camTransform = uiAirports.myCamera.transform;
        myRect = this.GetComponent<RectTransform>();
        clickSpawn = FindObjectOfType<ClickSpawn>();
    }

    /// <summary>
    /// Wheel zoom runs only when no touch is present, no press is held over ClickSpawn, and the
    /// pointer is inside its area.
    /// </summary>
    void CameraMove()
    {
        if (!initialized)
            return;

        if (!clickSpawn.clicked)
            started = false;

        if (Input.touchCount > 0)        //detect touch
            started = true;

        if (started)
            return;


        if (clickSpawn.inside)          //zoom dentro do mapa com mouse scroll
        {
            delta = -Input.mouseScrollDelta.y;

            // Scrolling up gives a negative delta and zooms in. One notch changes the size by 50 ×
            // 2.5 = 125 units.
            uiAirports.myCamera.orthographicSize += delta * 50 * orthoZoomSpeed;

            uiAirports.myCamera.orthographicSize = Mathf.Clamp(uiAirports.myCamera.orthographicSize, minOrthoSize, maxOrthoSize);

            // Only the wheel path rescales markers and pins; pinch zoom in Update leaves them as
            // they are.
            for (int i = 0; i < Spawns.Length; i++)
            {
                Spawns[i].MyTransform.localScale = Vector3.Lerp(MinScaleSpawnPoint, MaxScaleSpawnPoint, uiAirports.myCamera.orthographicSize / maxOrthoSize);
            }
            uiAirports.pinHeliTransform.localScale = Vector3.Lerp(MinScalePins, MaxScalePins, uiAirports.myCamera.orthographicSize / maxOrthoSize);
            uiAirports.pinAviaoTransform.localScale = Vector3.Lerp(MinScalePins, MaxScalePins, uiAirports.myCamera.orthographicSize / maxOrthoSize);
        }
    }

    void Update()
    {
        // Pinch distance shrinking gives a positive diff, which raises the orthographic size and
        // zooms out.
        CameraMove();

        //if touch exist, and we have 2 touches (zoom controller)
        if (Input.touchCount == 2)
        {


            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Otherwise change the field of view based on the change in distance between the touches.
            if (uiAirports.myCamera.orthographic)
            {
                uiAirports.myCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                uiAirports.myCamera.orthographicSize = Mathf.Clamp(uiAirports.myCamera.orthographicSize, minOrthoSize, maxOrthoSize);
            }
            else
            {
                uiAirports.myCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
                uiAirports.myCamera.fieldOfView = Mathf.Clamp(uiAirports.myCamera.fieldOfView, 0.1f, 179.9f);
            }
        }
    }

    /// <summary>
    /// Turns a pointer position into world-unit offsets. It takes the rect-local point, divides by
    /// half the rect size, then multiplies by the orthographic size. For example, local x 400 in an
    /// 800-wide rect at size 200 gives 200 units.
    /// </summary>
    Vector2 ConvertPosition(PointerEventData eventData)
    {
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, eventData.position, eventData.pressEventCamera, out localPosition);

        localPosition.x /= (myRect.rect.width / 2);
        localPosition.y /= (myRect.rect.height / 2);

        localPosition *= uiAirports.myCamera.orthographicSize;

        return localPosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragOrigin = ConvertPosition(eventData);
        started = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        started = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!started || Input.touchCount > 1)       //toque precisar começar dentro do rect, e um toque não seja usado para zoom
            return;

        Vector2 currentPos = ConvertPosition(eventData);
        Vector2 diff = currentPos - dragOrigin;
        // Negated so the map follows the pointer: dragging right moves the camera left.
        Vector3 move = new Vector3(-diff.x, -diff.y, 0);

        camTransform.Translate(move);
        newPos = camTransform.localPosition;

        // Resetting the origin each step makes every OnDrag apply only the movement since the last
        // event.
        dragOrigin = ConvertPosition(eventData);

        //keep in bounds
        if (camTransform.localPosition.x < boundsMinX)
            newPos.x = boundsMinX + .1f;

        if (camTransform.localPosition.x > boundsMaxX)
            newPos.x = boundsMaxX - .1f;

        if (camTransform.localPosition.z < boundsMinZ)
            newPos.z = boundsMinZ + .1f;

        if (camTransform.localPosition.z > boundsMaxZ)
            newPos.z = boundsMaxZ - .1f;

        camTransform.localPosition = newPos;
    }
}
