namespace Solvorio.Gameplay
{
	/// <summary>
	/// A countdown whose length is drawn anew, up to the full duration, on each RandomReset.
	/// </summary>
	public class Timer
	{
		public float duration;
		public float curTime;

		public Timer(float duration)
		{
			this.duration = duration;
			curTime = duration;
		}

		public void RandomReset()
		{
			curTime = UnityEngine.Random.Range(0f, duration);
		}
	}
}
