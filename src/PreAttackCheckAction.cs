/*
 * An empty MonoBehaviour declared outside any namespace; it has no fields or methods.
 */
using UnityEngine;

public class PreAttackCheckAction : MonoBehaviour
{
}
