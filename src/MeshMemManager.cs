/*
 * Caches one mesh copy per mesh name for MeshManageObject, reached through the static instance set
 * in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshMemManager : MonoBehaviour
{

    public static MeshMemManager instance;

    private Dictionary<string, Mesh> meshNameToMesh = new Dictionary<string, Mesh>();

    private Dictionary<MeshManageObject, string> meshObjectToMeshName = new Dictionary<MeshManageObject, string>();

    private void Awake()
    {
        MeshMemManager.instance = this;
    }

    public void RegisterMesh(MeshManageObject meshObject)
    {
        MeshFilter filter = meshObject.GetComponent<MeshFilter>();
        // Only the first object to register a name stores a copy and is mapped to it; later
        // objects with the same name add nothing.
        if (!this.meshNameToMesh.ContainsKey(filter.mesh.name))
        {
            // Instantiate stores a separate copy, so later edits to the source mesh do not change
            // the cached one.
            this.meshNameToMesh.Add(filter.mesh.name, UnityEngine.Object.Instantiate(filter.mesh) as Mesh);
            this.meshObjectToMeshName.Add(meshObject, filter.mesh.name);
        }
    }

    public Mesh GetMeshReference(string meshName)
    {
        if (this.meshNameToMesh.ContainsKey(meshName))
        {
            return this.meshNameToMesh[meshName];
        }
        foreach (KeyValuePair<string, Mesh> keyValuePair in this.meshNameToMesh)
        {
            // On a miss, every cached name is logged before null is returned.
            Debug.Log("cached mesh name: " + keyValuePair.Key);
        }
        return null;
    }

    public void ClearUnusedMeshes(MeshManageObject objectToRemove)
    {
        if (this.meshObjectToMeshName.ContainsKey(objectToRemove))
        {
            this.meshObjectToMeshName.Remove(objectToRemove);
        }
        // The entry for the name is dropped even if other registered objects use the same name.
        if (this.meshNameToMesh.ContainsKey(objectToRemove.meshName))
        {
            this.meshNameToMesh.Remove(objectToRemove.meshName);
        }
    }
}
