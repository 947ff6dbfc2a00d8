/*
 * Serializable row of IAP data: SKU, reward code, amount, product type and a price string. All
 * fields are read-only except price, which IAPHelper fills with the store's localized price after
 * initialization.
 */
using UnityEngine;

[System.Serializable]
public class IapData {
	[SerializeField] private int index;
	[SerializeField] private string sku;
	[SerializeField] private int reward;
	[SerializeField] private int value;
	[SerializeField] private int productType;
	[SerializeField] public string price;
	public int Index {
		get {
			return index;
		}
	}
	public string Sku {
		get {
			return sku;
		}
	}
	public int Reward {
		get {
			return reward;
		}
	}
	public int Value {
		get {
			return value;
		}
	}
	public int ProductType {
		get {
			return productType;
		}
	}
	public string Price {
		get {
			return price;
		}
	}
}
