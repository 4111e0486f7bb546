/*
 * At Start, merges the meshes of all child MeshFilters into one mesh on this object's own
 * MeshFilter, hides the child renderers and gives the result a single material.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MeshCombiner : MonoBehaviour
{

    private void Start()
    {
        this.Combine();
    }

    public void Combine()
    {
        foreach (Transform child in base.transform)
        {
            // Adding the parent's position here cancels the shift children get when the parent
            // moves to the origin next, so their world positions stay the same when the parent is
            // unrotated.
            child.position += base.transform.position;
        }
        base.transform.position = Vector3.zero;
        base.transform.rotation = Quaternion.identity;
        MeshFilter[] meshFilters = base.GetComponentsInChildren<MeshFilter>();
        // The array has one slot fewer than the filters found, and those include this object's own
        // filter, so at most that many filters may hold a mesh.
        CombineInstance[] combineInstances = new CombineInstance[meshFilters.Length - 1];
        int combinedCount = 0;
        for (int i = 0; i < meshFilters.Length; i++)
        {
            if (meshFilters[i].sharedMesh != null)
            {
                combineInstances[combinedCount].mesh = meshFilters[i].sharedMesh;
                // localToWorldMatrix serves as this object's local space because the object now
                // sits at the origin with no rotation.
                combineInstances[combinedCount++].transform = meshFilters[i].transform.localToWorldMatrix;
                meshFilters[i].renderer.enabled = false;
            }
        }
        base.GetComponent<MeshFilter>().mesh = new Mesh();
        base.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstances);
        // The material comes from the second filter found, so at least two filters are needed, and
        // every part gets that one material.
        base.renderer.material = meshFilters[1].renderer.sharedMaterial;
    }
}
