/*
 * Warms the object pool: after a one-second delay it creates one instance of each prefab listed on
 * the required SpawningPoolScript, one per frame at a fixed distant position, then returns them
 * all to the cache. Awake also forces a garbage collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.Pooling;
using UnityEngine;

[RequireComponent(typeof(SpawningPoolScript))]
public class PreloadFX : MonoBehaviour {
    public PreloadFX()
    {
        
    }
    
	private void Awake ()
	{
	    GC.Collect();
	}
	
	// Use this for initialization
	private void Start () {
        StartCoroutine(CreateInstance());
    }

    IEnumerator CreateInstance()
    {
        var preload = new List<GameObject>();
        
        yield return new WaitForSeconds(1);

        var preloadObj = GetComponent<SpawningPoolScript>().Prefabs;
        
        for (int i = 0; i < preloadObj.Length; i++)
        {
            var obj = SpawningPool.CreateFromCache(preloadObj[i].Key, new Vector3(500,500,500), default(Quaternion));
            yield return new WaitForEndOfFrame();
            preload.Add(obj);
        }
        yield return new WaitForEndOfFrame();

        foreach (var p in preload)
        {
            SpawningPool.ReturnToCache(p);
        }
    }
}
