/*
 * Coin pickup that clears its collected state and fires the animator trigger named after its coin
 * type each time it is enabled, so a reused coin can be collected again. On first collision, gold
 * plays the gold sound, bronze and silver play the silver sound, and the coin value is raised.
 */
using UnityEngine;
using UniRx;

public class CoinItem : BasePickable
{
    public enum CoinType { Bronze, Silver, Gold }

    [SerializeField] private CoinType coinType;
    [SerializeField] private Animator coinAnimator;
    [SerializeField] private int coinVal = 10;

    public int CoinValue
    {
        get
        {
            return coinVal;
        }
    }

    private void OnEnable()
    {
        isCollected.Value = false;
        coinAnimator.SetTrigger(coinType.ToString());
    }

    public override void OnCollide()
    {
        if (isCollected.Value)
        {
            return;
        }

        isCollected.Value = true;

        if (coinType == CoinType.Gold)
        {
            AudioController.Play("coinGold");
        }
        else
        {
            AudioController.Play("coinSilver");
        }

        GetCoin(coinVal);
    }
}
