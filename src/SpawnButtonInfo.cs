/*
 * One selectable spawn marker on the airport map. Click makes it the only selected marker: it
 * unselects the previous one through ClickSpawn.Lastbuttom, swaps in the selected material and
 * shows the label. It then places the plane pin, or the helicopter pin, above it using the
 * rotation from airportInfo, and saves its sibling index to FREEFLIGHT_SPAWN. Unclick reverses the
 * visual part. SetupAlt, a context-menu action, fills the references from the scene hierarchy.
 */
using UnityEngine;

public class SpawnButtonInfo : MonoBehaviour
{
	private bool clicado;

	public MeshRenderer meshrend;
	/// <summary>
	/// Localização do Spawn.
	/// </summary>
	public string spawnNameStr;

	public float rotationPin;
	public float rotationPinHeli;

	public Transform MyTransform;
	public int IndexAtAirportInfo;
	public AirportInfo airportInfo;


	private MenuFreeFlightLocation freeFlightLocation;
	private ClickSpawn clickSpawn;
	private bool initialized;

	private void Initialize()
	{
		freeFlightLocation = FindObjectOfType<MenuFreeFlightLocation>();
		clickSpawn = freeFlightLocation.clickSpawn;
		// Runs ClickSpawn's Awake if it has not run yet, so spawnInfo and uiAirports are ready
		// before Click uses them.
		if (!clickSpawn.initialized)
		{
			clickSpawn.Awake();
		}
		initialized = true;
	}

    /// <summary>
    /// Looks in nameSpawn first, then matches "Runway " plus either threshold of each runway. It
    /// returns the index in whichever array matched, or -1 if none did.
    /// </summary>
    private int GetIndex(AirportInfo airportInfo, string spawnName)
    {
        for (int i = 0; i < airportInfo.nameSpawn.Length; i++)
        {
            if (airportInfo.nameSpawn[i] == spawnName)
                return i;
        }

        for (int i = 0; i < airportInfo.runways.Length; i++)
        {
            if (("Runway " + airportInfo.runways[i].threshold1) == spawnName || ("Runway " + airportInfo.runways[i].threshold2) == spawnName)
                return i;
        }

        return -1;
    }

	public void ArrumaASMErdaDoLeo()
	{
		// Copies the object name into spawnNameStr only for runway markers.
		if (gameObject.name.Contains("Runway"))
			spawnNameStr = gameObject.name;
	}

	[ContextMenu("SetupVars")]
	public void SetupAlt()
	{
		// The grandparent's name up to the first "_" gives the city prefix, e.g. "nepal_spawns" →
		// "nepal". IndexOf returns -1 without an "_", which makes Substring throw.
		var airport = transform.parent.parent.name;
        airport = airport.Substring(0, airport.IndexOf("_"));

        airportInfo = transform.parent.parent.parent.parent.Find("Airports").Find(airport + "_airports").Find(transform.parent.name).GetComponent<AirportInfo>();
        // The sibling index is the lookup into airportInfo.spawnRotation, so marker order must
        // match that array.
        IndexAtAirportInfo = transform.GetSiblingIndex();
        meshrend = GetComponent<MeshRenderer>();
		MyTransform = GetComponent<Transform>();
	}

	public void Click()
	{
		if (!initialized)
		{
			Initialize();
		}

		// Clicking the marker that is already selected does nothing, including no save.
		if (clicado)
			return;

		if (clickSpawn.Lastbuttom != null)
		{
			clickSpawn.Lastbuttom.Unclick();
		}
		clickSpawn.Lastbuttom = this;

		clicado = true;
		meshrend.material = clickSpawn.spawnMaterials[1];
		clickSpawn.spawnInfo.SetActive(true);
		clickSpawn.spawnLabel.text = spawnNameStr;


		clickSpawn.uiAirports.pinAviao.transform.position = new
							Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
		clickSpawn.uiAirports.pinAviao.transform.eulerAngles = new Vector3(90, airportInfo.spawnRotation[IndexAtAirportInfo], 0);
		clickSpawn.uiAirports.pinAviao.SetActive(true);

		// heli comes from ClickSpawn; it is reset here so the next click shows the plane pin
		// again.
		if (clickSpawn.heli)
		{
			print("Entrou Helipad");
			clickSpawn.uiAirports.pinHeli.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
			clickSpawn.uiAirports.pinHeli.transform.eulerAngles = new Vector3(90, airportInfo.spawnRotation[IndexAtAirportInfo], 0);


			clickSpawn.uiAirports.pinAviao.SetActive(false);
			clickSpawn.uiAirports.pinHeli.SetActive(true);
			clickSpawn.heli = false;
		}


		// Saves the marker's position among its siblings as the chosen spawn.
		PlayerPrefs.SetInt("FREEFLIGHT_SPAWN", transform.GetSiblingIndex());
	}

	public void Unclick()
	{
		clicado = false;
		// spawnMaterials[0] is the unselected look and [1] the selected one.
		meshrend.material = clickSpawn.spawnMaterials[0];
		clickSpawn.spawnInfo.SetActive(false);
		clickSpawn.uiAirports.pinAviao.SetActive(false);
		clickSpawn.uiAirports.pinHeli.SetActive(false);
	}
}
