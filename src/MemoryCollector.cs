using UnityEngine;
using System;

public class MemoryCollector : MonoBehaviour
{


    // Update is called once per frame
    void Update()
    {
        
        // Frame counts divisible by 60 trigger it, so a collection runs once every 60 frames
        // regardless of frame rate.
        if(Time.frameCount %60==0)
        {
            
            GC.Collect();
        }
    }
}
