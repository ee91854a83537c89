/*
 * Empty marker component; ObjectPool pools, spawns and recycles objects by this type.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class PooledObject : MonoBehaviour
	{
		
	}
}
