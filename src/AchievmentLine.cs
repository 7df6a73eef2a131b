/*
 * Decides whether one achievement row is complete and shows or hides its isDone marker to match.
 * setupLine first maps the four mission kinds to a label. Mission rows then read a saved
 * preference whose key is built from that label, auxNumber and auxText, and a stored 1 means done.
 * Flight-hour rows compare GameManager.FlightHours divided by 60 against auxNumber. Aircraft and
 * generic rows read an "ACHIEVMENT_" key instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievmentLine : MonoBehaviour
{

	public GameObject isDone;
	public bool isThisLineDone = false;
	public TypeOfAchievment typeOfAchievment;

	public string auxText = "";
	public float auxNumber;

	



	public void setupLine ()
	{

		// Stays empty for the non-mission kinds, which never read it.
		string typeOfScore = "";
		
			switch (this.typeOfAchievment) {
				case TypeOfAchievment.MISSION_COMMERCIAL:
						typeOfScore = "Commercial";
						break;
				case TypeOfAchievment.MISSION_PRIVATE:
						typeOfScore = "Private";
						break;
				case TypeOfAchievment.MISSION_EXHIBITION:
						typeOfScore = "Exhibition";
						break;
				case TypeOfAchievment.MISSION_WAR:
						typeOfScore = "War";
						break;
				}

			switch (typeOfAchievment) {
				case TypeOfAchievment.MISSION_PRIVATE:
				case TypeOfAchievment.MISSION_COMMERCIAL:
				case TypeOfAchievment.MISSION_EXHIBITION:
				case TypeOfAchievment.MISSION_WAR:

						// For example, MISSION_WAR with auxNumber 3 and auxText "X" gives the key
						// "MISSION_War 3 - X". The float prints without decimals when it is whole.
						string missionKey = "MISSION_" + typeOfScore + " " + this.auxNumber + " - " + this.auxText;
						// A missing key reads as 0, so the row is not done.
						isThisLineDone = PlayerPrefs.GetInt(missionKey) == 1;

						break;

				case TypeOfAchievment.FLIGHT_HOUR:

						float currentFlightHourTime = GameManager.FlightHours; 

						float convertSecondsToMinutes = currentFlightHourTime / 60.0f;

						if (convertSecondsToMinutes >= this.auxNumber) 
						{

							// This branch never sets the flag back to false, so a row already
							// marked done stays done.
							isThisLineDone = true;
						
						}

						break;
				case TypeOfAchievment.AIRCRAFT:
				case TypeOfAchievment.ANYTHING_PLAYER_PREF:

						isThisLineDone = PlayerPrefs.GetInt("ACHIEVMENT_" + this.auxText) == 1;

						break;

				}

			// isDone must be assigned, since every kind ends here.
			isDone.SetActive (isThisLineDone);



	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public enum TypeOfAchievment {
		MISSION_PRIVATE,
		MISSION_COMMERCIAL,
		MISSION_EXHIBITION,
		MISSION_WAR,
		FLIGHT_HOUR,
		AIRCRAFT,
		ANYTHING_PLAYER_PREF
		

	}
}
