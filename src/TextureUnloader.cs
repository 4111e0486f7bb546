using UnityEngine;

/// <summary>
/// Loads its UITexture's texture from Resources only while shown, to spare memory.
/// </summary>
public class TextureUnloader : MonoBehaviour
{
	public string texturePath;

	public void LoadTexture()
	{
		GetComponent<UITexture>().mainTexture = (Texture)Resources.Load(texturePath, typeof(Texture2D));
	}

	public void UnloadTexture()
	{
		GetComponent<UITexture>().mainTexture = null;
	}
}
