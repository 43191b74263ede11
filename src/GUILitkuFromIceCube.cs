/*
 * On start, fills the label's [AMOUNT] placeholder with the free_litku_icecube product's litku
 * price.
 */
using UnityEngine;

public class GUILitkuFromIceCube : MonoBehaviour {
	
	public UILabel amount;
	
	// Use this for initialization
	void Start () {
		this.amount.text = amount.text.Replace("[AMOUNT]", ProductManager.Instance.GetProduct("free_litku_icecube").litkuPrice.ToString());
	}
}
