using UnityEngine;

/// <summary>
/// Loads one building prefab under this object while its city grid cell is active and removes it
/// when the cell deactivates; which prefabs load depends on the quality level.
/// </summary>
public class SpawnBuildings : MonoBehaviour
{
    public string cityName = string.Empty;

    private GameObject instanceObj;
    private Transform instanceTransform;

    // Start is called before the first frame update
    void Start()
    {
        // The grid lookup takes GameManager.WorldOffset off the position, so the cell matches
        // the world layout rather than the raw transform position.
        CityInfo.Grid.GetGridItem(transform.position - GameManager.WorldOffset).OnItemActivated += Show;
        CityInfo.Grid.GetGridItem(transform.position - GameManager.WorldOffset).OnItemDeactivated += Hide;
    }

    public void Show()
    {
        // A building already exists, so repeated activation does not stack copies.
        if (instanceObj != null)
        {
            return;
        }

        // Each step up in quality adds one more named tier; at level 1, for example, the Primeiro
        // and Segundo objects load but Terceiro does not. Any level above 2 loads everything.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            if (transform.name == "ny_Primeiro_01" || transform.name == "ny_Primeiro_02")
                Instance();
        }
        else if (QualitySettings.GetQualityLevel() == 1)
        {
            if (transform.name == "ny_Segundo_01" || transform.name == "ny_Segundo_02" ||
                transform.name == "ny_Primeiro_01" || transform.name == "ny_Primeiro_02")
                Instance();
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            if (transform.name == "ny_Terceiro_01" || transform.name == "ny_Terceiro_02" ||
                transform.name == "ny_Segundo_01" || transform.name == "ny_Segundo_02" ||
                transform.name == "ny_Primeiro_01" || transform.name == "ny_Primeiro_02")
                Instance();
        }
        else
        {
            Instance();
        }
    }

    private void Instance()
    {
        // The prefab path is cityName, a slash, then this object's name, so the object name must
        // match a prefab under that Resources folder.
        instanceObj = (GameObject)Instantiate(Resources.Load(cityName + "/" + transform.name));
        instanceTransform = instanceObj.transform;
        // Parenting and a zero local position put the building exactly at this placeholder.
        instanceTransform.SetParent(this.transform);
        instanceTransform.localPosition = Vector3.zero;
    }

    public void Hide()
    {
        if (instanceObj != null)
        {
            // Destroy takes effect at the end of the frame, so instanceObj is cleared now to let
            // a Show in the same frame instantiate again.
            Destroy(instanceObj);
            instanceObj = null;
        }
    }
}
