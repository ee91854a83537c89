/*
 * Internal interface reporting whether an object is the singleton object.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
