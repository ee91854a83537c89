/*
 * Plain class with only an empty public constructor.
 */
using UnityEngine;

public class PreloadInstaller
{
	public PreloadInstaller () {
		
	}
	
}
