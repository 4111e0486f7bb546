using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Developer tool that logs loaded textures, sounds and meshes on key presses.
/// </summary>
public class MemoryProfiler : MonoBehaviour
{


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
        if (this.framesSinceLastPrint > 20 && this.printingRepeat)
        {
            this.PrintTextures(false);
            this.framesSinceLastPrint = 0;
        }
        // Keys are polled only once every 30 frames, and that counter resets whether or not a key
        // is down.
        if (this.minFramesBetweenInput > this.framesSinceLastInput)
        {
            return;
        }
        this.framesSinceLastInput = 0;
        // GetKey fires while the key is held, so holding a key repeats the dump every 30 frames.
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
        SortedList sortedList = new SortedList();
        List<MemoryProfiler.MemoryItem> list = new List<MemoryProfiler.MemoryItem>();
        int num = 0;
        int num2 = 0;
        // Only the first AudioSource on each GameObject is examined.
        GameObject[] array = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObject in array)
        {
            AudioSource component = gameObject.GetComponent<AudioSource>();
            if (component != null)
            {
                AudioClip clip = component.clip;
                // The SortedList serves as a set of clip names, so each name is listed once.
                if (clip != null && sortedList.IndexOfKey(clip.name) < 0)
                {
                    float num3 = 0f;
                    num++;
                    string desc = string.Concat(new object[]
                    {
                        num3,
                        "kb, ",
                        clip.name
                    });
                    sortedList.Add(clip.name, clip.name);
                    list.Add(new MemoryProfiler.MemoryItem(num3, desc));
                }
            }
        }
        // Every item here has size 0, so sorting by size imposes no order, and List.Sort is
        // unstable.
        list.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in list)
        {
            Debug.Log(memoryItem.desc);
        }
        Debug.Log(string.Concat(new object[]
        {
            "count = ",
            num,
            ", total kb:",
            num2
        }));
    }

    private void PrintTextures(bool activeOnly)
    {
        SortedList sortedList = new SortedList();
        List<MemoryProfiler.MemoryItem> list = new List<MemoryProfiler.MemoryItem>();
        float num = 0f;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        GameObject[] array = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObject in array)
        {
            // With activeOnly set, inactive objects are skipped and only visible renderers are
            // listed; visible ones are still counted.
            if (gameObject.active || !activeOnly)
            {
                // Reading renderer.material gives each renderer its own material instance as a
                // side effect.
                if (gameObject.renderer != null && gameObject.renderer.material != null && gameObject.renderer.material.GetTexture("_MainTex") != null)
                {
                    // Textures are deduplicated by name, so a texture shared by several renderers
                    // is listed and counted visible only for the first one found.
                    if (sortedList.IndexOfKey(gameObject.renderer.material.GetTexture("_MainTex").name) < 0)
                    {
                        if (gameObject.renderer.isVisible)
                        {
                            num3++;
                        }
                        if ((activeOnly && gameObject.renderer.isVisible) || !activeOnly)
                        {
                            float num5 = 0f;
                            num2++;
                            string desc = string.Concat(new object[]
                            {
                                num5,
                                "kb, ",
                                gameObject.renderer.material.mainTexture.width,
                                "x",
                                gameObject.renderer.material.mainTexture.height,
                                " - ",
                                gameObject.renderer.material.GetTexture("_MainTex").name,
                                ", mat = ",
                                gameObject.renderer.material.name,
                                " (visible=",
                                gameObject.renderer.isVisible,
                                "), shader: ",
                                gameObject.renderer.material.shader.name
                            });
                            sortedList.Add(gameObject.renderer.material.GetTexture("_MainTex").name, gameObject.renderer.material.GetTexture("_MainTex").name);
                            list.Add(new MemoryProfiler.MemoryItem(num5, desc));
                            // Pixel total sums width times height. Example: one 1024x1024 texture
                            // adds 1,048,576.
                            num += (float)(gameObject.renderer.material.mainTexture.width * gameObject.renderer.material.mainTexture.height);
                        }
                    }
                }
            }
        }
        list.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in list)
        {
            Debug.Log(memoryItem.desc);
        }
        Debug.Log(string.Concat(new object[]
        {
            "count = ",
            num2,
            ", total kb:",
            num4,
            ", total pixels = ",
            string.Format("{0:#,#}", num),
            "   (",
            num,
            ")"
        }));
        Debug.Log("count visible = " + num3);
    }

    private void PrintMeshes()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        List<MemoryProfiler.MemoryItem> list = new List<MemoryProfiler.MemoryItem>();
        int num = 0;
        int num2 = 0;
        GameObject[] array = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject gameObject in array)
        {
            MeshFilter component = gameObject.GetComponent<MeshFilter>();
            if (component != null)
            {
                // Counts are keyed by the MeshFilter's GameObject name, not by the mesh asset
                // name.
                if (!dictionary.ContainsKey(component.name))
                {
                    dictionary.Add(component.name, 0);
                }
                dictionary[component.name] = dictionary[component.name] + 1;
                float num3 = 0f;
                num++;
                string desc = string.Concat(new object[]
                {
                    num3,
                    "kb, ",
                    component.name
                });
                list.Add(new MemoryProfiler.MemoryItem(num3, desc));
            }
        }
        list.Sort();
        foreach (MemoryProfiler.MemoryItem memoryItem in list)
        {
            Debug.Log(memoryItem.desc);
        }
        Debug.Log("Meshes found: " + num + ", total kb:" + num2);
        // The first call only records a baseline. Names that vanished since the last snapshot are
        // not reported; only new names and changed counts are.
        if (this.lastMeshes != null)
        {
            foreach (KeyValuePair<string, int> keyValuePair in dictionary)
            {
                if (!this.lastMeshes.ContainsKey(keyValuePair.Key))
                {
                    Debug.Log("New mesh from last snapshot " + keyValuePair.Key);
                }
                else if (this.lastMeshes[keyValuePair.Key] != dictionary[keyValuePair.Key])
                {
                    Debug.Log(string.Concat(new object[]
                    {
                        "Mesh count change for ",
                        keyValuePair.Key,
                        ", was ",
                        this.lastMeshes[keyValuePair.Key],
                        ", is now ",
                        dictionary[keyValuePair.Key]
                    }));
                }
            }
        }
        this.lastMeshes = dictionary;
    }

    /// <summary>
    /// Orders items by size in ascending order; comparing with any other type throws
    /// InvalidCastException.
    /// </summary>
    private class MemoryItem : IComparable
    {

        public MemoryItem(float s, string d)
        {
            this.size = s;
            this.desc = d;
        }

        public int CompareTo(object otherObj)
        {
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
