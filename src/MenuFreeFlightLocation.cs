/*
 * Keeps the free-flight city and airport carousels in step with each other and with PlayerPrefs.
 * Awake turns the saved city and airport into starting pages and shows only the airport carousel
 * for the starting city. SetCity stores the city, swaps the visible airport carousel and calls
 * SetAirport. SetAirport stores the airport name and resets the camera bounds.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class MenuFreeFlightLocation : MonoBehaviour
{
	[Space(5)]
    public CameraDrag cameraDrag;
    
	[Space(5)]
    public ClickSpawn clickSpawn;
    
    [Space(5)]
    public GameObject City;
    public GameObject Airport;
    
    [Space(5)]
    public HorizontalScrollSnap locationsScrollSnap;
    
    [Space(5)]
	public HorizontalScrollSnap[] airportScrollSnap;
    
    private HorizontalScrollSnap currentScrollSnap;
    
    /// <summary>
    /// Stays true until SetAirport sees the current page toggle on outside a city change. While
    /// true, SetAirport runs even for a repeated airport, and the first qualifying call passes true
    /// to SetupBounds.
    /// </summary>
    private bool firstSetup = true;
    
	/// <summary>
	/// Last names written to PlayerPrefs. Repeated selections are skipped by comparing against
	/// them.
	/// </summary>
	private string lastCity = "nada_selecionado";
	private string lastAirport = "nada_selecionado";

    void Awake()
    {
        SetupStart();
        
        City.SetActive(true);
        Airport.SetActive(true);
		for (int i = 0; i < airportScrollSnap.Length; i++)
		{
			airportScrollSnap[i].transform.parent.gameObject.SetActive(i == locationsScrollSnap.StartingScreen);
		}
    }

    void Start()
    {
        // With restart disabled, re-enabling a carousel keeps its current page instead of
        // resetting it.
        locationsScrollSnap.RestartOnEnable = false;
        for (int i = 0; i < airportScrollSnap.Length; i++)
        {
	        airportScrollSnap[i].RestartOnEnable = false;
        }
    }

    void SetupStart()
    {
	    var cityName = PlayerPrefs.GetString("FREEFLIGHT_CITY", string.Empty);
	    var airportName = PlayerPrefs.GetString("FREEFLIGHT_AIRPORT", string.Empty);
	    var spawnIndex = PlayerPrefs.GetInt("FREEFLIGHT_SPAWN", -1);

	    clickSpawn.loadedSpawnIndex = spawnIndex;
	    
	    // If any saved value is missing, the first airport carousel is used and the starting
	    // screens are left unchanged.
	    if (cityName == string.Empty || airportName == string.Empty || spawnIndex == -1)
	    {
		    SetAirportScrollSnap(airportScrollSnap[0]);
		    return;
	    }

	    var cityScreenIndex = GetScreenIndex(locationsScrollSnap, cityName);
	    var airportScreenIndex = GetScreenIndex(airportScrollSnap[cityScreenIndex], airportName);
	    
	    locationsScrollSnap.StartingScreen = cityScreenIndex;
	    airportScrollSnap[cityScreenIndex].StartingScreen = airportScreenIndex;

	    firstSetup = true;
    }

    /// <summary>
    /// Searches the children of the carousel's first child by name. It returns 0 when nothing
    /// matches, so a missing saved location opens the first page.
    /// </summary>
    int GetScreenIndex(HorizontalScrollSnap scrollSnap, string screenName)
    {
	    var screenHolder = scrollSnap.transform.GetChild(0);

	    for (int i = 0; i < screenHolder.childCount; i++)
	    {
		    if (screenHolder.GetChild(i).name == screenName)
			    return i;
	    }
	    
	    return 0;
    }

    public void SetAirportScrollSnap(HorizontalScrollSnap scrollSnap)
    {
	    // A disabled carousel is ignored, and currentScrollSnap keeps its previous value.
	    if (!scrollSnap.enabled)
	    {
		    return;
	    }

	    currentScrollSnap = scrollSnap;
    }
    
	public void SetCity()
	{
		string city = string.Empty;

        var children = locationsScrollSnap.transform.GetChild(0);
        city = children.GetChild(locationsScrollSnap.CurrentPage).name;

		if(city == lastCity) return;

		for (int i = 0; i < airportScrollSnap.Length; i++)
		{
            airportScrollSnap[i].transform.parent.gameObject.SetActive(i == locationsScrollSnap.CurrentPage);
		}

		SetAirportScrollSnap(airportScrollSnap[locationsScrollSnap.CurrentPage]);
		
		PlayerPrefs.SetString("FREEFLIGHT_CITY", city);

		lastCity = city;
        print("Mapa: " + city + " selecionado.");

		// Passing true keeps the first-setup bounds call from being used up by a city change.
		SetAirport(true);
        
        MenuAudioManager.playClickSound();
    }

	public void SetAirport(bool cameFromSetCity = false)
	{
		string airport = string.Empty;

        var children = currentScrollSnap.transform.GetChild(0);
        airport = children.GetChild(currentScrollSnap.CurrentPage).name;
        
		if(airport == lastAirport && !firstSetup) return;
        
		PlayerPrefs.SetString("FREEFLIGHT_AIRPORT", airport);

		lastAirport = airport;
		print("Aeroporto: " + airport + " selecionado.");
		
		// Expects a sibling named Pagination with one toggle per page.
		var toggle = currentScrollSnap.transform.parent.Find("Pagination").GetChild(currentScrollSnap.CurrentPage).GetComponent<UnityEngine.UI.Toggle>();

		if (firstSetup && toggle.isOn && !cameFromSetCity)
		{
			cameraDrag.SetupBounds(true);
			firstSetup = false;
		}
		else
		{
			cameraDrag.SetupBounds(false);
		}

        MenuAudioManager.playClickSound();
    }
}
