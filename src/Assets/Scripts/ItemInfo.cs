/*
 * Holds a shop item's display name, description and cost, plus the combat values a weapon passes
 * to the player.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {

	[Header("Item Info")]
	public string itemName = "Sword";
	public string itemInfo = "Swings 50% faster than normal";
	public int cost = 10;

	[Header("Combat")]
	public Vector3 forceDir = new Vector3(2,1.2F,0F);
	public float cooldown = 1.2f;
	public int damage = 1;
	public float launch = 500f;

	void Start () {
	
	}

	void Update () {
	
	}
}
