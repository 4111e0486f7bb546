/*
 * Logs scene resources when keys are pressed: P lists textures on visible active objects, O lists
 * textures on all objects found, S lists audio clips and M lists meshes by object name. Each
 * listing removes duplicates by name, sorts through MemoryItem by its size field and ends with a
 * count line. PrintMeshes also compares against the previous mesh snapshot held in lastMeshes, so
 * repeated M presses show what changed between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemoryProfiler : MonoBehaviour
{


    /// <summary>
    /// Keys are polled at most once per this many frames.
    /// </summary>
    private int minFramesBetweenInput = 30;

    private int framesSinceLastInput;

    private int framesSinceLastPrint;

    private bool printingRepeat;

    private Dictionary<string, int> lastMeshes;

    private void Start()
    {
    }

    private void Update()
    {
        this.framesSinceLastInput++;
        this.framesSinceLastPrint++;
        // While printingRepeat is set, the full texture list is logged every 21 frames.
        if (this.framesSinceLastPrint > 20 && this.printingRepeat)
        {
            this.PrintTextures(false);
            this.framesSinceLastPrint = 0;
        }
        if (this.minFramesBetweenInput > this.framesSinceLastInput)
        {
            return;
        }
        // The counter resets whenever the gate opens, even when no key is held, so a key press is
        // only seen on a poll frame, and holding P logs once every 30 frames.
        this.framesSinceLastInput = 0;
        if (Input.GetKey(KeyCode.P))
        {
            this.PrintTextures(true);
        }
        if (Input.GetKey(KeyCode.S))
        {
            this.PrintSounds();
        }
        if (Input.GetKey(KeyCode.M))
        {
            this.PrintMeshes();
        }
        if (Input.GetKey(KeyCode.O))
        {
            this.PrintTextures(false);
        }
    }

    private void PrintSounds()
    {
        // The SortedList serves only as a set of clip names already listed.
        SortedList clipNames = new SortedList();
        List<MemoryProfiler.MemoryItem> items = new List<MemoryProfiler.MemoryItem>();
        int count = 0;
        int totalKb = 0;
        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            // GetComponent returns one AudioSource per object, so further sources on the same
            // object are not listed.
            AudioSource audioSource = go.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                AudioClip clip = audioSource.clip;
                // Clips are keyed by name, so distinct clips that share a name are listed once.
                if (clip != null && clipNames.IndexOfKey(clip.name) < 0)
                {
                    float sizeKb = 0f;
                    count++;
                    string desc = string.Concat(new object[]
                    {
                        sizeKb,
                        "kb, ",
                        clip.name
                    });
                    clipNames.Add(clip.name, clip.name);
                    items.Add(new MemoryProfiler.MemoryItem(sizeKb, desc));
                }
            }
        }
        // List.Sort orders the items through MemoryItem.CompareTo, smallest size first.
        items.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in items)
        {
            Debug.Log(memoryItem.desc);
        }
        Debug.Log(string.Concat(new object[]
        {
            "count = ",
            count,
            ", total kb:",
            totalKb
        }));
    }

    private void PrintTextures(bool activeOnly)
    {
        SortedList textureNames = new SortedList();
        List<MemoryProfiler.MemoryItem> items = new List<MemoryProfiler.MemoryItem>();
        float totalPixels = 0f;
        int count = 0;
        int visibleCount = 0;
        int totalKb = 0;
        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            // With activeOnly false, every object found is considered, whether active or not.
            if (go.active || !activeOnly)
            {
                // In Unity, reading renderer.material gives a renderer its own material instance,
                // so listing textures this way can itself add material copies.
                if (go.renderer != null && go.renderer.material != null && go.renderer.material.GetTexture("_MainTex") != null)
                {
                    if (textureNames.IndexOfKey(go.renderer.material.GetTexture("_MainTex").name) < 0)
                    {
                        // visibleCount ends up as the number of listed entries whose renderer was
                        // visible; with activeOnly it equals count.
                        if (go.renderer.isVisible)
                        {
                            visibleCount++;
                        }
                        // With activeOnly, the texture name of an invisible object is not
                        // recorded, so a later visible object using the same texture can still be
                        // listed.
                        if ((activeOnly && go.renderer.isVisible) || !activeOnly)
                        {
                            float sizeKb = 0f;
                            count++;
                            string desc = string.Concat(new object[]
                            {
                                sizeKb,
                                "kb, ",
                                go.renderer.material.mainTexture.width,
                                "x",
                                go.renderer.material.mainTexture.height,
                                " - ",
                                go.renderer.material.GetTexture("_MainTex").name,
                                ", mat = ",
                                go.renderer.material.name,
                                " (visible=",
                                go.renderer.isVisible,
                                "), shader: ",
                                go.renderer.material.shader.name
                            });
                            textureNames.Add(go.renderer.material.GetTexture("_MainTex").name, go.renderer.material.GetTexture("_MainTex").name);
                            items.Add(new MemoryProfiler.MemoryItem(sizeKb, desc));
                            // Adds the main texture's pixel count; a 512x256 texture adds 131072.
                            totalPixels += go.renderer.material.mainTexture.width * go.renderer.material.mainTexture.height;
                        }
                    }
                }
            }
        }
        items.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in items)
        {
            Debug.Log(memoryItem.desc);
        }
        // The "#,#" format groups thousands, so 131072 shows as 131,072. A total of 0 formats as
        // an empty string, and the raw number follows in brackets.
        Debug.Log(string.Concat(new object[]
        {
            "count = ",
            count,
            ", total kb:",
            totalKb,
            ", total pixels = ",
            string.Format("{0:#,#}", totalPixels),
            "   (",
            totalPixels,
            ")"
        }));
        Debug.Log("count visible = " + visibleCount);
    }

    private void PrintMeshes()
    {
        // Counts are keyed by meshFilter.name, which for a component is its GameObject's name, not
        // the mesh's name.
        Dictionary<string, int> countsByName = new Dictionary<string, int>();
        List<MemoryProfiler.MemoryItem> items = new List<MemoryProfiler.MemoryItem>();
        int count = 0;
        int totalKb = 0;
        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            MeshFilter meshFilter = go.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                if (!countsByName.ContainsKey(meshFilter.name))
                {
                    countsByName.Add(meshFilter.name, 0);
                }
                countsByName[meshFilter.name] = countsByName[meshFilter.name] + 1;
                float sizeKb = 0f;
                count++;
                string desc = string.Concat(new object[]
                {
                    sizeKb,
                    "kb, ",
                    meshFilter.name
                });
                items.Add(new MemoryProfiler.MemoryItem(sizeKb, desc));
            }
        }
        items.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in items)
        {
            Debug.Log(memoryItem.desc);
        }
        Debug.Log("Meshes found: " + count + ", total kb:" + totalKb);
        // The first M press only records a snapshot. Later presses report names that are new or
        // whose count changed; names that disappeared are not reported.
        if (this.lastMeshes != null)
        {
            foreach (KeyValuePair<string, int> keyValuePair in countsByName)
            {
                if (!this.lastMeshes.ContainsKey(keyValuePair.Key))
                {
                    Debug.Log("New mesh from last snapshot " + keyValuePair.Key);
                }
                else if (this.lastMeshes[keyValuePair.Key] != countsByName[keyValuePair.Key])
                {
                    Debug.Log(string.Concat(new object[]
                    {
                        "Mesh count change for ",
                        keyValuePair.Key,
                        ", was ",
                        this.lastMeshes[keyValuePair.Key],
                        ", is now ",
                        countsByName[keyValuePair.Key]
                    }));
                }
            }
        }
        // The current counts become the baseline for the next call.
        this.lastMeshes = countsByName;
    }

    private class MemoryItem : IComparable
    {

        public MemoryItem(float size, string desc)
        {
            this.size = size;
            this.desc = desc;
        }

        public int CompareTo(object otherObj)
        {
            // The cast throws for any object that is not a MemoryItem. Equal sizes compare as 0,
            // so their order after sorting is not fixed.
            MemoryProfiler.MemoryItem memoryItem = (MemoryProfiler.MemoryItem)otherObj;
            if (this.size > memoryItem.size)
            {
                return 1;
            }
            if (this.size < memoryItem.size)
            {
                return -1;
            }
            return 0;
        }

        public float size;

        public string desc;
    }
}
