/*
 * Shop row for one upgrade. Two sliders share the upgrade's maximum: one shows the purchasable
 * limit and the other the current level. Buying costs coins, raises the level and shows a max
 * marker once the level reaches the limit. When every upgrade has reached its limit, an
 * achievement is triggered.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeElement : BaseElement {
	[SerializeField] private Slider progress;
	[SerializeField] private Slider progressMax;
	[SerializeField] private Text upgradeName;
	[SerializeField] private Text priceText;

	[SerializeField] private GameObject price;
	[SerializeField] private GameObject max;

	[SerializeField] private Button buyBtn;

	private IUpgrade upgradeData;

	public override void Init<T>(T data) {
		// The cast goes through object because T has no constraint allowing a direct cast to
		// IUpgrade.
		upgradeData = (IUpgrade)(object)data;
		upgradeName.text = upgradeData.name;

		progressMax.maxValue = upgradeData.maxProgress;
		progress.maxValue = upgradeData.maxProgress;

		// The limit slider shows how far this upgrade can go, and the progress slider shows how
		// far it has gone.
		progressMax.value = upgradeData.progressLimit;
		progress.value = upgradeData.curProgress;

		buyBtn.interactable = !upgradeData.isLocked;
		CheckMax ();
	}

	public void AddProgress() {		
		
		// A purchase needs at least the price in coins. For example, 300 coins against a price of
		// 500 buys nothing.
		if ((int)PlayerData.currentCoin - upgradeData.price >= 0)
		{
			PlayerData.currentCoin -= upgradeData.price;
			upgradeData.BuyUpgrade ();
			progress.value = upgradeData.curProgress;

			CheckMax ();
		}
	}

	void CheckMax() {
		// The row counts as maxed when the current level equals the limit. The price is then
		// hidden and every upgrade is checked.
		if (progressMax.value == progress.value) {
			max.SetActive (true);
			price.SetActive (false);

			var allUpgradeData = UpgradeController.GetAllUpgradeData ();
			for (int i = 0; i < allUpgradeData.Length; i++) {
				// Any upgrade still below its limit ends the check, so the achievement fires only
				// when all are at their limits.
				if (allUpgradeData [i].curProgress < allUpgradeData [i].progressLimit) {
					return;
				}
			}

			GPGSController.Instance.TriggerAchievement ("ACHIEVEMENT_ID_PLACEHOLDER");
		} else {
			max.SetActive (false);
			price.SetActive (true);
			priceText.text = upgradeData.price.ToString();
		}
	}
}
