using System.Collections;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// Hit-stop: the game stands still for a moment of real time when a hit lands, then goes on at
	/// the speed it had.
	/// </summary>
	public class TimeManager : MonoBehaviour
	{
		public static TimeManager Instance { get; private set; }

		[SerializeField]
		private float stopTimeScale = 0f;

		private float resumeTimeScale = 1f;
		private Coroutine timeStop;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// A stop during a stop starts the wait again and keeps the speed from before the first.
		/// </summary>
		public void TriggerTimeStop(float seconds)
		{
			if (timeStop == null)
			{
				resumeTimeScale = Time.timeScale;
			}
			else
			{
				StopCoroutine(timeStop);
			}
			timeStop = StartCoroutine(TimeStop(seconds));
		}

		private IEnumerator TimeStop(float seconds)
		{
			Time.timeScale = stopTimeScale;
			yield return new WaitForSecondsRealtime(seconds);
			Time.timeScale = resumeTimeScale;
			timeStop = null;
		}
	}
}
