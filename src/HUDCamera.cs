/*
 * Builds a fan of dot indicators, one per camera name from the camera manager, and advances to the
 * next camera on each click while lighting the current camera's dot. When the camera manager
 * raises cameraCanReset with true, the dots are hidden and the button shows a reset icon. The next
 * click then resets the view, restores the camera icon and shows the dots again, instead of
 * advancing. initCameras must run before onClick or OnDestroy, because both use the game manager
 * and dot array it sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDCamera : MonoBehaviour {

	private HUDCameraDot[] greenDots;
	public int cameraIndex = 0;
	private GameManager gameManager;

	private string[] cameraNames;

	public HUDNamesFade namesFade;

	public GameObject cameraDotPrefab;

	public Sprite CameraIcon;
	public Sprite ResetCameraIcon;
	public Image MyImg;

	public bool ResetAvailable;

	private void OnDestroy()
    {
		gameManager.cameraManager.cameraCanReset -= OnCameraMoved;
	}

	public void initCameras(GameManager gameManager) {
		this.gameManager = gameManager;
		cameraNames = gameManager.cameraManager.GetCameraNames();
		greenDots = new HUDCameraDot[cameraNames.Length];
		int ctd = greenDots.Length;
		// Keeps the division below from dividing by zero; with no camera names the loop makes no
		// dots anyway.
		ctd = (ctd == 0) ? 1 : ctd;
		float anguloTotalCameraPlane = 120;
		float anguloToPass = anguloTotalCameraPlane / ctd;


		Vector3 rotationDots = Vector3.zero;
		Vector2 posDots = Vector2.zero;
		Vector3 scaleDots = new Vector3(1,1,1);
		for (int i = 0; i < cameraNames.Length; i++) {
			GameObject dot = Instantiate(cameraDotPrefab);
			greenDots[i] = dot.GetComponent<HUDCameraDot>();
			greenDots[i].transform.SetParent(transform, true);
			greenDots[i].setSelected(i == 0);
			// Splits a 120-degree arc evenly and centers each dot in its own slice, from +60 down
			// to -60. With 3 cameras each slice is 40 degrees, so the dots are at 40, 0 and -40.
			rotationDots.z = (60 - anguloToPass/2) - (anguloToPass * i);
			greenDots[i].myRect.anchoredPosition = posDots;
			greenDots[i].myRect.localScale = scaleDots;
			greenDots[i].myRect.localEulerAngles = rotationDots;

		}
		updateGreenDots();
		// Subscribed only after the dots exist, because OnCameraMoved hides them.
		gameManager.cameraManager.cameraCanReset += OnCameraMoved;
	}

	private void updateGreenDots() {
		for (int i = 0; i < greenDots.Length; i++) {
			greenDots[i].setSelected(i == cameraIndex);
		}
	}

	void OnCameraMoved(bool moved)
    {
		if(moved)
        {
			EnableDisableDots(false);
			MyImg.sprite = ResetCameraIcon;
			ResetAvailable = true;
		}
    }

	private void EnableDisableDots(bool state)
    {
		for(int i = 0; i < greenDots.Length;i++)
        {
			greenDots[i].SetEnableAndDisabled(state);

		}
    }

	public void onClick()
    {
		MenuAudioManager.playClickSound();
		if(!ResetAvailable)
        {

			// Wraps from the last camera back to index 0.
			cameraIndex = (cameraIndex + 1 >= greenDots.Length) ? 0 : cameraIndex + 1;
			updateGreenDots();
			namesFade.fadeInCamera(cameraNames[cameraIndex]);

			gameManager.NextCamera();
		}
		else
        {
			

			gameManager.cameraManager.ResetCameraView();
			MyImg.sprite = CameraIcon;
			ResetAvailable = false;
			EnableDisableDots(true);
		}
		
		
	}

}
