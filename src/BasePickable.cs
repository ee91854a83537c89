/*
 * Base for collectable items: each subclass implements OnCollide and calls a protected Get method.
 * Each Get method raises a matching static event shared by every pickable, so a listener such as
 * PickItemReciever subscribes once for all items. Trigger lets a separate collider object forward
 * its 2D trigger into OnTriggerEnter2D, which calls OnCollide, and SpawnWithRigidbody launches the
 * item with physics.
 */
using UniRx;
using UnityEngine;

public abstract class BasePickable : MonoBehaviour
{
    public delegate void Pickable();
    public delegate void Pickable<T>(T arg);
    public delegate void Pickable<T, U>(T arg1, U arg2);

    /// <summary>
    /// Observable flag that most subclasses set on first pickup; IntelToggleAnimation reacts to its
    /// changes.
    /// </summary>
    public BoolReactiveProperty isCollected;

    public static event Pickable<int> healthItemE;
    protected void GetHealth(int val)
    {
        // With no subscriber the event is null and the call is skipped, so the pickup then changes
        // only its own state.
        if(healthItemE != null)
        {
            healthItemE(val);
        }
    }

    public static event Pickable<Solvorio.Gameplay.WeaponType, int> ammoItemE;
    protected void GetAmmo(Solvorio.Gameplay.WeaponType weaponType, int val)
    {
        if (ammoItemE != null)
        {
            ammoItemE( weaponType, val);
        }
    }

    public static event Pickable<Vector3> checkpointItemE;
    protected void GetCheckpoint(Vector3 position)
    {
        if (checkpointItemE != null)
        {
            checkpointItemE(position);
        }
    }
    
    public static event Pickable<float> powerUpE;
    protected void GetPowerUp(float duration)
    {
        if (powerUpE != null)
        {
            powerUpE(duration);
        }
    }

    public static event Pickable<int> coinE;
    protected void GetCoin(int val)
    {        
        if (coinE != null)
        {
            coinE(val);
            
        }
    }

    public static event Pickable collectibleE;
    protected void GetCollectible()
    {
        if(collectibleE != null)
        {
            collectibleE();
        }
    }

    public static event Pickable melriTecE;
    protected void GetMelriTec()
    {
        if(melriTecE != null)
        {
            melriTecE();
        }
    }

    public abstract void OnCollide();

    public virtual void SpawnWithRigidbody(bool isStraight, bool isRight)
    {
        Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
        rb.freezeRotation = true;
        rb.gravityScale = 8f;
        // Straight spawns get zero force; otherwise the item gets 100 to 499 sideways toward
        // isRight and 1600 to 2399 upward, since the int Range excludes its maximum.
        rb.AddForce(new Vector2(!isStraight ? Random.Range(100, 500) * (!isRight ? -1 : 1) : 0, !isStraight ? Random.Range(1600, 2400) : 0));
    }

    protected virtual void OnTriggerEnter2D(Collider2D colli)
    {
        OnCollide();
    }

    public void Trigger(Collider2D colli)
    {
        OnTriggerEnter2D(colli);
    }
}
