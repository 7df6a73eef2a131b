/*
 * Receives pointer events over the airport map image and turns a tap into a spawn selection. On
 * release without a drag, it casts a ray down from the world point under the pointer and clicks
 * the spawn point or helipad it hits. The clicked, inside and drag flags it keeps are read by
 * CameraDrag to decide zoom behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;


public class ClickSpawn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler
{
	public Material[] spawnMaterials;
	public GameObject spawnInfo;
	public TextMeshProUGUI spawnLabel;
	public UIAirportsManager uiAirports;
	public bool heli;

	RaycastHit hit;
	[HideInInspector]
	public bool initialized;

	[HideInInspector]
	public bool clicked;    //soltar dedo do botão
	public bool inside;     //soltar dedo dentro do botão
	public bool drag;       //ta arrastando o dedo

	public SpawnButtonInfo Lastbuttom;
	public SpawnButtonInfo selectedButtom;

	[HideInInspector]
	public int loadedSpawnIndex;

	Camera myCamera;
	RectTransform myRect;
	Vector3 test;

	public void Awake()
	{
		myRect = this.GetComponent<RectTransform>();
		// Selection info stays hidden until a marker is clicked.
		spawnInfo.SetActive(false);
		if (uiAirports == null)
			uiAirports = FindObjectOfType<UIAirportsManager>();
		initialized = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		clicked = false;
		if (myCamera == null)
		{
			// The camera is looked up by name on first release.
			myCamera = GameObject.Find("Spawn Camera").GetComponent<Camera>();
		}

		// A drag was a pan, so no selection is made.
		if (drag)
			return;

		Vector2 localPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, eventData.position, eventData.pressEventCamera, out localPosition);

		localPosition.x /= (myRect.rect.width / 2);
		localPosition.y /= (myRect.rect.height / 2);

		// Screen y maps to world z, since the ray is cast straight down.
		Vector3 localPosition3 = new Vector3(localPosition.x, 0, localPosition.y);


		float orthoSize = myCamera.orthographicSize;
		Debug.DrawRay(myCamera.transform.position + localPosition3 * orthoSize + Vector3.up * 500, Vector3.down * 10000, Color.red, 5);

		RaycastHit testHit;

		// The ray starts 500 units above the offset camera point and only hits layer 9. For
		// example, a normalised x of 0.5 at size 200 starts 100 units along x from the camera.
		if (Physics.Raycast(myCamera.transform.position + localPosition3 * orthoSize + Vector3.up * 500, Vector3.down, out testHit, Mathf.Infinity, 1 << 9))
		{
			if (testHit.collider.CompareTag("SpawnPoint"))
			{
				selectedButtom = testHit.collider.GetComponent<SpawnButtonInfo>();
				heli = false;
				selectedButtom.Click();
				MenuAudioManager.playClickSound();
			}
			else if (testHit.collider.CompareTag("Helipad"))
			{
				// heli is set before Click, which reads it to show the helicopter pin and then
				// resets it.
				heli = true;
				selectedButtom = testHit.collider.GetComponent<SpawnButtonInfo>();
				selectedButtom.Click();
				MenuAudioManager.playClickSound();
			}
		}
	}



	public void OnPointerDown(PointerEventData eventData)
	{
		clicked = true;
		drag = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		inside = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		inside = false;
	}

	public void OnDrag(PointerEventData eventData)
	{
		drag = true;
	}
}
