/*
 * Highlights a HUD element and a special control display, either at once or after startDelay
 * seconds. The module reports completion as soon as it initializes, so the mission continues while
 * the indicator stays up. The indicator is hidden when the endsWith module fires its completion
 * event.
 */
using System.Collections;
using UnityEngine;

public class HUDIndicatorModule : Module
{
	[Tooltip("Quando esse modulo for completo, esconder o indicador")]
	public Module endsWith;

	public float startDelay;

	[Tooltip("Qual elemento sera destacado na HUD")]
	public HUDIndicator.HUDObjects target = HUDIndicator.HUDObjects.None;

	public HUDIndicator.SpecialControlDisplays display = HUDIndicator.SpecialControlDisplays.None;

	public HUDIndicatorModule()
	{
		this.moduleName = "HUD Indicator Module";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (this.endsWith != null)
		{
			// The indicator is only hidden through this subscription, so leaving endsWith empty
			// keeps it shown.
			this.endsWith.OnModuleComplete += new Module.onModuleComplete(this.Hide);
		}
		Mission.Instance.OnModuleComplete(false, false);
		if (this.startDelay > 0f)
		{
			base.StartCoroutine(this.StartDelay(new WaitForSeconds(this.startDelay)));
		}
		else
		{
			this.Show();
		}
	}

	private IEnumerator StartDelay(WaitForSeconds delay)
	{
		yield return delay;
		this.Show();
		yield break;
	}

	public void Show()
	{
		HUDIndicator.ShowAt(this.target);
		HUDIndicator.ShowSpecialControl(this.display);
	}

	public void Hide()
	{
		// Drops a Show still waiting out startDelay, so it cannot bring the indicator back.
		base.StopAllCoroutines();
		HUDIndicator.Hide();
		HUDIndicator.HideSpecialControl(this.display);
	}
}
