/*
 * Unity component whose Start and Update methods have empty bodies, so it adds no behaviour.
 */
using UnityEngine;

public class SelectCostume : MonoBehaviour
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
