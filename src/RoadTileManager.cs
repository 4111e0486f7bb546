using System;
using UnityEngine;

/// <summary>
/// Holds the world ("default" or "egypt", kept across launches) with its fog colour, and keeps the
/// road tiles ahead of the truck: a tile left behind moves to the front, reshaped to the current
/// terrain, which changes every few tiles.
/// </summary>
public class RoadTileManager : MonoBehaviour {
	[Serializable]
	public class SceneInfo {
		public string sceneName;
		public Color fogColor;
	}

	public static RoadTileManager instance;
	public SceneInfo[] scenes = {
		new SceneInfo { sceneName = "default", fogColor = new Color(0.62f, 0.78f, 0.9f, 1f) },
		new SceneInfo { sceneName = "egypt", fogColor = new Color(0.93f, 0.8f, 0.55f, 1f) }
	};
	public CustomTile[] tiles = new CustomTile[0];
	public float tileLength = 40f;
	public int tilesPerTerrain = 5;
	[HideInInspector]
	public string currentScene, lastSceneName, lastTerrainName = CustomTile.ShapeType.StraightHilly.ToString();
	int tilesPlaced;

	void Awake() {
		instance = this;
		string saved = KeychainPrefs.GetString(SaveGame.sceneParam);
		SetScene(string.IsNullOrEmpty(saved) ? "default" : saved);
		RenderSettings.fogColor = GetCurrentSceneInfo().fogColor;
	}

	void Start() {
		Reset();
	}

	public void SetScene(string sceneName) {
		currentScene = lastSceneName = sceneName;
		KeychainPrefs.SetString(SaveGame.sceneParam, sceneName);
	}

	public SceneInfo GetCurrentSceneInfo() {
		foreach (SceneInfo info in scenes) {
			if (info.sceneName == currentScene) return info;
		}
		return scenes[0];
	}

	public void ForceTerrain(string terrain) {
		if (Enum.IsDefined(typeof(CustomTile.ShapeType), terrain ?? string.Empty)) lastTerrainName = terrain;
		Reset();
	}

	/// <summary>
	/// Lays the tiles out again from this object's position, end to end.
	/// </summary>
	public void Reset() {
		tilesPlaced = 0;
		foreach (CustomTile tile in tiles) PlaceNext(tile);
	}

	void Update() {
		foreach (CustomTile tile in tiles) {
			if (tile.transform.position.x + 2f * tileLength < Truck.instance.transform.position.x) PlaceNext(tile);
		}
	}

	void PlaceNext(CustomTile tile) {
		tile.transform.position = transform.position + new Vector3(tilesPlaced * tileLength, 0f, 0f);
		if (++tilesPlaced % tilesPerTerrain == 0) {
			lastTerrainName = (UnityEngine.Random.value < 0.5f ? CustomTile.ShapeType.Straight : CustomTile.ShapeType.StraightHilly).ToString();
		}
		// A tile that has not started yet builds its own shape in Start.
		if (tile.buildPoints.Count > 0) {
			tile.RebuildShape((CustomTile.ShapeType)Enum.Parse(typeof(CustomTile.ShapeType), lastTerrainName), tile.variation, true);
		}
	}
}
