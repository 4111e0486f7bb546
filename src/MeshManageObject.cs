/*
 * Lets an object switch its MeshFilter between its own mesh and a copy cached by name in
 * MeshMemManager. Init must run first, because it records the filter and mesh name and registers
 * with the manager. Activate then points the filter at the cached copy. Deactivate destroys the
 * object's own mesh if the filter holds anything else, and OnDestroy removes the cache entry for
 * the name.
 */
using System;
using UnityEngine;

public class MeshManageObject : MonoBehaviour
{

    public string meshName;

    public MeshFilter filter;

    public void Init()
    {
        this.filter = base.GetComponent<MeshFilter>();
        // Reading filter.mesh makes Unity give the filter its own instance if it was shared, and
        // this name becomes the key for every later lookup.
        this.meshName = this.filter.mesh.name;
        MeshMemManager.instance.RegisterMesh(this);
    }

    private void OnDestroy()
    {
        // The cache entry is removed by name, so other objects sharing that name no longer find a
        // cached mesh in Activate.
        MeshMemManager.instance.ClearUnusedMeshes(this);
    }

    public void Activate()
    {
        if (this.filter != null)
        {
            Debug.Log(string.Concat(new string[]
            {
                "Assigning mesh reference for name ",
                this.meshName,
                " to object ",
                base.name
            }));
            Mesh meshReference = MeshMemManager.instance.GetMeshReference(this.meshName);
            if (meshReference != null)
            {
                this.filter.mesh = meshReference;
            }
            else
            {
                Debug.Log("   cached mesh for name " + this.meshName + " not found");
            }
        }
        else
        {
            Debug.Log("MeshManageObject not yet initialized, object " + base.name);
        }
    }

    public void Deactivate()
    {
        // The cached mesh shared by name stays for the other objects and later Activate calls.
        if (this.filter != null && this.filter.mesh != null && this.filter.mesh != MeshMemManager.instance.GetMeshReference(this.meshName))
        {
            Debug.Log(string.Concat(new string[]
            {
                "MeshManageObject destroying mesh ",
                this.meshName,
                ", object ",
                base.name
            }));
            // Destroys this object's own mesh.
            UnityEngine.Object.Destroy(this.filter.mesh);
        }
    }
}
