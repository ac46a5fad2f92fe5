/*
 * Entry criteria for a race event: three conditions joined by two And/Or operators, plus an
 * optional upsell for players who cannot enter. Check evaluates the conditions and combines them.
 * ShowUpsell uses the current save to decide whether the upsell should still be offered.
 */
using System;
using Server;

[Serializable]
public class RaceEventEntryCriteria
{
	public enum EntryCriteriaOperator
	{
		None,
		And,
		Or
	}

	public enum UpsellType
	{
		None,
		Car,
		LootCrate
	}

	public GUID m_id;

	public string m_name;

	public EntryCriteriaCondition m_conditionA;

	public EntryCriteriaOperator m_operatorAB;

	public EntryCriteriaCondition m_conditionB;

	public EntryCriteriaOperator m_operatorBC;

	public EntryCriteriaCondition m_conditionC;

	public UpsellType m_upsellType;

	public string m_upsellName;

	public GUID m_upsellId;

	public string m_upsellIAPId;

	public int m_upsellGoldCost;

	public int m_upsellCashCost;

	/// <summary>
	/// Offers the upsell only when all of these hold: a type is set, its id is valid, this
	/// criteria's id is not among the purchased upsells in the save, and, for a Car upsell, the
	/// player does not already own that car.
	/// </summary>
	public bool ShowUpsell()
	{
		if (m_upsellType != 0 && m_upsellId.IsValid)
		{
			foreach (GUID purchasedEntryCriteriaUpsell in HutchSaveManager<Save>.Current.PurchasedEntryCriteriaUpsells)
			{
				if (m_id == purchasedEntryCriteriaUpsell)
				{
					return false;
				}
			}
			if (m_upsellType == UpsellType.Car && HutchSaveManager<Save>.Current.GetCarByCarDataGuid(m_upsellId) != null)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	public bool HasIAPUpsell()
	{
		return !string.IsNullOrEmpty(m_upsellIAPId);
	}

	/// <summary>
	/// All three conditions are evaluated even when the operators leave some unused, so all three
	/// must be non-null. And binds tighter than Or: A Or B And C means A || (B &amp;&amp; C), and A
	/// And B Or C means (A &amp;&amp; B) || C. None ends the chain: None after A returns A alone,
	/// and None after B ignores C.
	/// </summary>
	public bool Check(Save.CarSaveData savedCar, CarData carData)
	{
		bool flag = m_conditionA.Check(savedCar, carData);
		bool flag2 = m_conditionB.Check(savedCar, carData);
		bool flag3 = m_conditionC.Check(savedCar, carData);
		if (m_operatorAB == EntryCriteriaOperator.Or)
		{
			if (m_operatorBC == EntryCriteriaOperator.Or)
			{
				return flag || flag2 || flag3;
			}
			if (m_operatorBC == EntryCriteriaOperator.And)
			{
				return flag || (flag2 && flag3);
			}
			return flag || flag2;
		}
		if (m_operatorAB == EntryCriteriaOperator.And)
		{
			if (m_operatorBC == EntryCriteriaOperator.Or)
			{
				return (flag && flag2) || flag3;
			}
			if (m_operatorBC == EntryCriteriaOperator.And)
			{
				return flag && flag2 && flag3;
			}
			return flag && flag2;
		}
		return flag;
	}
}
