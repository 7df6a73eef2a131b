/*
 * Gives the player's aircraft a fire-missile button that launches the prefab from alternating
 * sides, two missiles per salvo. Initialize wires the shared UI button, and Stop hides it and
 * removes all of its listeners. After the second shot the button locks while Update refills its
 * image over rechargeTime, then it restores the two missiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipMissilesModuleExtension : MonoBehaviour
{
	public GameObject missilePrefeb;

	private bool recharging;

	private float rechargeCount;

	private int side = -1;

	private Button fireMissileButton;

	private Image fireMissileImage;

	private Vector3 spawnPosition = Vector3.zero;

	private Quaternion spawnRotation = Quaternion.identity;

	private int missiles = 2;

	private float rechargeTime = 1f;

	public void Initialize()
	{
		this.fireMissileButton = GameManager.instance.aircraftUI.fireMissileButton;
		this.fireMissileImage = GameManager.instance.aircraftUI.fireMissileButton.GetComponent<Image>();
		this.fireMissileButton.gameObject.SetActive(true);
		this.fireMissileButton.onClick.AddListener(delegate
		{
			this.FireMissile();
		});
	}

	public void Stop()
	{
		GameManager.instance.aircraftUI.fireMissileButton.gameObject.SetActive(false);
		GameManager.instance.aircraftUI.fireMissileButton.onClick.RemoveAllListeners();
	}

	public void FireMissile()
	{
		MenuAudioManager.playClickSound();
		// The spawn offset is 10 units along the aircraft's right axis, with side -1 for the first
		// shot (left) and +1 for the next (right).
		Vector3 offset = GameManager.instance.aircraft.aircraftTransform.right.normalized * this.side * 10f;
		this.spawnPosition = GameManager.instance.aircraft.aircraftTransform.position + offset;
		this.spawnRotation = GameManager.instance.aircraft.aircraftTransform.rotation;
		if (this.side == -1)
		{
			this.side = 1;
		}
		else
		{
			this.side = -1;
		}
		Object.Instantiate<GameObject>(this.missilePrefeb, this.spawnPosition, this.spawnRotation, GameManager.TerrainTransform);
		this.missiles--;
		// The button locks only when the count reaches exactly zero, which happens after every
		// second shot.
		if (this.missiles == 0)
		{
			this.recharging = true;
			this.fireMissileButton.interactable = false;
			this.fireMissileImage.fillAmount = 0f;
			this.rechargeCount = 0f;
		}
	}

	private void Update()
	{
		if (this.recharging)
		{
			this.rechargeCount += Time.deltaTime;
			// fillAmount is set straight from the elapsed seconds, so with rechargeTime at 1 the
			// image fills from 0 to 1 as the timer runs.
			this.fireMissileImage.fillAmount = this.rechargeCount;
			if (this.rechargeCount >= this.rechargeTime)
			{
				this.recharging = false;
				this.fireMissileButton.interactable = true;
				this.missiles = 2;
			}
		}
	}
}
