/*
 * Holds the renderer that Truck reads after instantiating a model.
 */
using UnityEngine;

public class TruckModelPrefab : MonoBehaviour {
	public Renderer truckRenderer;
}
