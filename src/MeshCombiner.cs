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
        // Children are pushed out by the parent offset so they keep their world positions once the
        // parent moves to the origin.
        foreach (object obj in base.transform)
        {
            Transform transform = (Transform)obj;
            transform.position += base.transform.position;
        }
        base.transform.position = Vector3.zero;
        base.transform.rotation = Quaternion.identity;
        // Includes this object's own MeshFilter as well as its children's.
        MeshFilter[] componentsInChildren = base.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] array = new CombineInstance[componentsInChildren.Length - 1];
        int num = 0;
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            if (componentsInChildren[i].sharedMesh != null)
            {
                array[num].mesh = componentsInChildren[i].sharedMesh;
                array[num++].transform = componentsInChildren[i].transform.localToWorldMatrix;
                // Source renderers are disabled, not destroyed, so the child objects stay in
                // place.
                componentsInChildren[i].renderer.enabled = false;
            }
        }
        base.GetComponent<MeshFilter>().mesh = new Mesh();
        // Combined vertices are in world space, which matches this object's identity transform set
        // above.
        base.GetComponent<MeshFilter>().mesh.CombineMeshes(array);
        base.renderer.material = componentsInChildren[1].renderer.sharedMaterial;
    }
}
