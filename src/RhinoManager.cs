/*
 * Replaces the armored truck for the current scene by destroying any existing truck. After the end
 * of the frame, it loads the prefab named CoinGoblinRhinoTruck_ plus the scene name from
 * Resources, parents it here and places it at local y -1000.
 */
using System.Collections;
using UnityEngine;

public class RhinoManager : MonoBehaviour
{
	public static RhinoManager instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateArmoredTruck();
    }

    public void UpdateArmoredTruck()
    {
        StartCoroutine(UpdateArmoredTruckRoutine());
    }

    private IEnumerator UpdateArmoredTruckRoutine()
    {
        if (CoinGoblin.truckInstance != null)
        {
            CoinGoblin.truckInstance.SafeDestroy();
        }

        yield return new WaitForEndOfFrame();

        // Resources.Load returns null when no prefab matches the scene name, and Instantiate then
        // fails.
        GameObject prefab = (GameObject)Resources.Load("ArmoredTruckPrefabs/CoinGoblinRhinoTruck_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(GameObject));
        GameObject truckObj = (GameObject)Instantiate(prefab);
        truckObj.transform.parent = this.transform;
        truckObj.transform.localPosition = new Vector3(0, -1000, 0);
    }
}
