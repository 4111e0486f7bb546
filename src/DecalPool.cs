/*
 * Keeps a fixed set of decal objects and lends them out. SetDecal moves the first free one to the
 * given point at defaultY height and marks it used. A coroutine on the pool frees it again after
 * the given time. Holders are only moved here, never shown or hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalPool : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the last DecalPool to wake is the one reached through this field.
    /// </summary>
    public static DecalPool instance;

    public DecalPool.DecalHolder[] decals;

    public float defaultY;

    public bool onlyOnHighEndDevices;

    private void Awake()
    {
        DecalPool.instance = this;
    }

    public void SetDecal(Vector3 position, float resetTime)
    {
        if (this.onlyOnHighEndDevices && UtilScript.isShittyDevice())
        {
            return;
        }
        int freeIndex = this.GetFreeDecalIndex();
        // When every holder is in use, the request is dropped.
        if (freeIndex != -1)
        {
            position.y = this.defaultY;
            this.decals[freeIndex].isUsed = true;
            this.decals[freeIndex].holder.transform.position = position;
            // Started on the pool because DecalHolder is not a MonoBehaviour; after the reset the
            // decal stays where it is until reused.
            base.StartCoroutine(this.decals[freeIndex].DoReset(resetTime));
        }
    }

    private int GetFreeDecalIndex()
    {
        for (int i = 0; i < this.decals.Length; i++)
        {
            if (!this.decals[i].isUsed)
            {
                return i;
            }
        }
        return -1;
    }

    [Serializable]
    public class DecalHolder
    {

        public GameObject holder;

        public bool isUsed;

        public IEnumerator DoReset(float time)
        {
            yield return new WaitForSeconds(time);
            this.isUsed = false;
            yield break;
        }
    }
}
