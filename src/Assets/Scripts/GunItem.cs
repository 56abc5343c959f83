/*
 * Inspector-serializable data for one purchasable gun: ownership, visuals, sound, price, damage,
 * ranges and clip size.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GunItem
{
	public bool isPurchased;
	public Sprite imageSprite;
	public AudioClip fireSound;

	public string id = "gnitmid";
	public int akceToPurchase = 500;
	public float damage = 80; 
	public float range = 30;
	public float soundRange = 40;

	public int clipSize = 6;
}
