/*
 * Scene coin count; every change passes through SetCoin, which updates the label with thousands
 * separators and SkillManager's skill buttons.
 */
using UnityEngine;

public class CoinManager : SceneSingleton<CoinManager>
{
	public UILabel labelCoin;

	private int coin = 0;

	public int Coin { get { return coin; } }

	public void Reset()
	{
		SetCoin(PassiveData.START_COIN);
	}

	public void SetCoin(int value)
	{
		this.coin = value;
		UpdateCoin();
	}

	public void AddCoin(int value)
	{
		SetCoin(this.coin + value);
	}

	public bool CanUseCoin(int value)
	{
		// Equal counts as enough: with 10 coins, a cost of 10 passes.
		return this.coin >= value;
	}

	public bool UseCoin(int value)
	{
		if (!CanUseCoin(value))
		{
			return false;
		}

		SetCoin(this.coin - value);
		return true;
	}

	void UpdateCoin()
	{
		if (this.labelCoin != null)
		{
			this.labelCoin.text = string.Format("{0:N0}", this.coin);
		}

		// Reading Instance makes a SkillManager if the scene has none.
		if (SceneSingleton<SkillManager>.Instance != null)
		{
			SceneSingleton<SkillManager>.Instance.UpdateSkillButtonsForCoin();
		}
	}
}
