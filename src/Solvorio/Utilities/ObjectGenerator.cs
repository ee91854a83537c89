using UnityEngine;

namespace Solvorio.Utilities
{
	public static class ObjectGenerator
	{
		/// <summary>
		/// Makes a copy of the prefab under the parent; an empty name keeps the copy's own name.
		/// </summary>
		public static Transform CreateObject(Transform prefab, Transform parent, string name)
		{
			Transform clone = Object.Instantiate(prefab, parent, false);
			if (!string.IsNullOrEmpty(name))
				clone.name = name;
			return clone;
		}
	}
}
