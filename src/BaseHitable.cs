/*
 * Breakable prop: each 3D trigger hit classified as Hitable lowers hitableHealth by one and fires
 * a Hit animator trigger, plus HeavyDamage or LightDamage at the configured health values. A hit
 * that finds health at 1 breaks the prop, except when ads are prompted: premium players then break
 * it at once, and others must accept a confirmation and finish a reward video. Breaking plays the
 * destroyed animation and sound, disables the collider, spawns weighted random pickables after 0.2
 * seconds and recycles the object to the pool about a second later.
 */
using Solvorio.Gameplay;
using UniRx;
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using System.Collections;

public class BaseHitable : MonoBehaviour
{
    /// <summary>
    /// When set, the final hit never lowers health; the prop breaks only through premium status or
    /// a successful reward video.
    /// </summary>
    [SerializeField] private bool isPromptAds;
    [SerializeField] private Animator hitableAnimator;
    [SerializeField] private BoxCollider hitableCollider;
    /// <summary>
    /// Post-hit health values that add HeavyDamage or LightDamage; heavy is tested first, so if the
    /// two limits are equal only heavy plays.
    /// </summary>
    [SerializeField] private int heavyDamageLimit;
    [SerializeField] private int lightDamageLimit;
    [Space]
    [SerializeField] private string hitSound;
    [SerializeField] private string destroyedSound;
    [Space]
    [SerializeField] private int maxPickable;
    [SerializeField] private HitablePickableType[] hitablePickableType;
    [Space]
    [SerializeField] public IntReactiveProperty hitableHealth = new IntReactiveProperty(0);

    private void Destroyed()
    {
        hitableAnimator.SetTrigger("Destroyed");
        AudioController.Play(destroyedSound);
        SpawnPickable();
        hitableCollider.enabled = false;
    }

    private IEnumerator DelayedPause()
    {
        yield return null;
        Time.timeScale = 0;
    }

    private void OnTriggerEnter(Collider collider)
    {
        CollisionType collisionType = CollisionUtility.GetCollisionType(this.gameObject, collider);

        if (collisionType == CollisionType.Hitable)
        {
            // Final hit: ad-gated props keep health at 1 here, so a declined prompt comes back on
            // the next hit.
            if (hitableHealth.Value == 1)
            {
                if (isPromptAds)
                {
                    if (PlayerData.premium)
                    {
                        Destroyed();
                        Time.timeScale = 1f;
                    }
                    else
                    {
                        string text = UITextController.Instance.GetText(UITextType.WatchAdsToGetItem);
                        // Accepting pauses the game and shows a reward video; only a successful
                        // result breaks the prop and sends the completion analytics event.
                        System.Action onYes = () =>
                        {
                            GameplayController.Instance.PauseGame();
                            System.Action<bool> onResult = (bool isSuccess) =>
                            {
                                if (isSuccess)
                                {
                                    Destroyed();
                                    AnalyticsController.SendIncentAdsEvent("VENDING", "COMPLETE");
                                }
                            };
                            GameplayEventsManager.ShowRewardVid(onResult, GameplayController.Instance.PauseGame);
                        };
                        System.Action onNo = () =>
                        {
                            // Declining only restores time; health stays at 1 and the prop stays
                            // intact.
                            Time.timeScale = 1f;
                        };

                        UIEvent.ShowConfirmation(text, onYes, onNo);
                        StartCoroutine(DelayedPause());
                        Time.timeScale = 0;
                    }
                }
                else
                {
                    hitableHealth.Value--;
                }

                if (hitableHealth.Value == 0)
                {
                    Destroyed();
                }
            }
            else
            {
                // Compares the decremented value, e.g. health 5 with heavyDamageLimit 4 drops to 4
                // and plays heavy damage.
                if (--hitableHealth.Value == heavyDamageLimit)
                {
                    hitableAnimator.SetTrigger("Hit");
                    hitableAnimator.SetTrigger("HeavyDamage");
                    AudioController.Play(hitSound);
                }
                else if (hitableHealth.Value == lightDamageLimit)
                {
                    hitableAnimator.SetTrigger("Hit");
                    hitableAnimator.SetTrigger("LightDamage");
                    AudioController.Play(hitSound);
                }
                else
                {
                    hitableAnimator.SetTrigger("Hit");
                    AudioController.Play(hitSound);
                }
            }
        }
    }

    /// <summary>
    /// Turns the weights into running totals beside them, so a pooled prop broken again rolls on the
    /// same weights. Weights 50, 30, 20 give 50, 80, 100, with totalProb 100.
    /// </summary>
    private void SpawnPickable()
    {
        int totalProb = 0;
        int currProb = 0;
        int[] runningProb = new int[hitablePickableType.Length];
        for (int i = 0; i < hitablePickableType.Length; i++)
        {
            currProb = hitablePickableType[i].pickableProbability;
            runningProb[i] = currProb + totalProb;
            totalProb += currProb;
        }

        int totalPickable = UnityEngine.Random.Range(1, maxPickable);
        int lastPicked = -1;
        for (int i = 0; i < totalPickable; i++)
        {
            // Picks the first bucket whose running total exceeds rand, e.g. totals 50, 80, 100 and
            // rand 65 choose index 1; with a total of 0 no bucket matches.
            int rand = UnityEngine.Random.Range(0, totalProb);
            for (int j = 0; j < hitablePickableType.Length; j++)
            {
                if(rand < runningProb[j])
                {
                    // A repeat of the last spawned index is dropped, not rerolled, so fewer items
                    // than rolls can appear and no type spawns twice in a row.
                    if(lastPicked != j)
                    {
                        lastPicked = j;
                        Timing.RunCoroutine(Spawn(lastPicked, i));
                    }
                    break;                    
                }
            }
        }

        Timing.RunCoroutine(DestroyHitable());
    }

    private IEnumerator<float> DestroyHitable()
    {
        // Adds up scaled deltaTime, so the wait stalls while the time scale is 0.
        for (float timer = 0f; timer < 1f; timer += Time.deltaTime)
        {
            yield return Timing.DeltaTime;
        }

        if(this != null && this.gameObject != null)
        { 
            ObjectPool.Recycle(this); 
        }
    }


    private static int melriTecCount = 2;

    private IEnumerator<float> Spawn(int pickableID, int spawnID)
    {
        // A None entry spawns nothing, but it still became lastPicked, so it can sit between two
        // spawns of the same type.
        if (hitablePickableType[pickableID].pickableType == Pickable.None)
        {
            yield break;
        }

        yield return Timing.WaitForSeconds(0.2f);

        if(this == null)
        {
            yield break;
        }

        // Spawns 3 units above the prop; the last argument is true for odd spawn IDs, so rolls 0,
        // 1, 2 give false, true, false.
        PickableSpawner.SpawnPickable(hitablePickableType[pickableID].pickableType, this.transform.position + new Vector3(0, 3), false, ((spawnID+1) % 2) == 0);    
    }

    private IEnumerator<float> SpawnMelriTec()
    {
        yield return Timing.WaitForSeconds(0.2f);

        if (this == null)
        {
            yield break;
        }

        PickableSpawner.SpawnPickable(Pickable.MelriTec, this.transform.position + new Vector3(0, 3), true, false);
    }
}
