/*
 * Raises the MelriTec event on every collision, with no collected guard and no sound.
 */
using UnityEngine;

public class MelriTecItem : BasePickable
{
    public override void OnCollide()
    {
        GetMelriTec();
    }
}
