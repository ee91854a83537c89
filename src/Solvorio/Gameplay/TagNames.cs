/*
 * Tag strings compared with CompareTag in collision checks; each must match a tag defined in the
 * Unity project, since the comparison is by exact name.
 */
using System;

namespace Solvorio.Gameplay
{
	public class TagNames
	{
		public const string PlayerHealth = "PlayerHealth";
		public const string PlayerAttack = "PlayerAttack";

		public const string EnemyHealth = "EnemyHealth";
		public const string EnemyAttack = "EnemyAttack";

		public const string Hitable = "Hitable";
        public const string HitablePrompt = "HitablePrompt";

		public const string GlobalAttack = "GlobalAttack";
		public const string InstantKill = "InstantKill";
        public const string Bounce = "Bounce";

		public const string Environment = "Environment";
	}
}
