/*
 * Shows a value against its maximum as a text label and as a sprite fill ratio.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIHealthBar : MonoBehaviour
{
	public UISprite bar;

	public UILabel amount;

	public virtual void Set(float health, float maxHealth)
	{
		if (amount)
		{
			// The casts truncate, so 49.8 shows as 49.
			amount.text = (int)health + " / " + (int)maxHealth;
		}
		if (bar)
		{
			bar.fillAmount = health / maxHealth;
		}
	}

	public virtual void Main()
	{
	}
}
