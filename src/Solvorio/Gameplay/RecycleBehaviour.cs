/*
 * Returns a pooled item once it has been enabled longer than maxRecycleTime. OnEnable records the
 * start time and runs a loop in the slow-update segment that checks the elapsed time. OnDisable
 * stops that loop, so each reuse from the pool restarts the clock.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class RecycleBehaviour : MonoBehaviour
	{
		public PooledObject item;

		private Transform thisTransform;
		/// <summary>
		/// Neither distance bound is read; only the time limit triggers
		/// recycling.
		/// </summary>
		public Vector3 recycleMaxDistance = new Vector3(200, 200, 200);
		public Vector3 recycleMinDistance = new Vector3(-200, -200, -200);
        public float maxRecycleTime = 999;

        private float startTime;
        private Vector3 startPos;

		private bool isUpdating;
		private CoroutineHandle slowUpdateCoroutine;

		private void Awake()
		{
			thisTransform = transform;
		}

		private void Start()
		{
			ObjectPool.CreatePool<PooledObject>(item);
		}

		private void OnEnable()
		{
            startPos = thisTransform.position;
			startTime = Time.time;
			// The handle is kept so OnDisable can kill this loop.
			slowUpdateCoroutine = Timing.RunCoroutine(SlowUpdate(), Segment.SlowUpdate);
		}

		private void OnDisable()
		{
			isUpdating = false;
			Timing.KillCoroutines(slowUpdateCoroutine);
		}

		private IEnumerator<float> SlowUpdate()
		{
			isUpdating = true;
			while (isUpdating)
			{
				Recycle();
				yield return 0f;
			}
		}

		private void Recycle()
		{
            // With the default of 999, recycling happens after about 16.6 minutes enabled.
            if (Time.time - startTime > maxRecycleTime)
            {
                item.Recycle();
                return;
            }
		}
	}
}
