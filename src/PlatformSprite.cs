/*
 * Asset holding the left-end, middle and right-end sprites for platform tiles.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPlatformData", menuName = "Platform/New", order = 1)]
public class PlatformSprite : ScriptableObject 
{
    public Sprite mostLeft;
    public Sprite middle;
    public Sprite mostRight;
}
