using System;
using UnityEngine;

[Serializable]
public class GUIHealthBar : MonoBehaviour
{
	public UISprite bar;

	public UILabel amount;

	public virtual void Set(float health, float maxHealth)
	{
		if ((bool)amount)
		{
			int num = (int)health;
			int num2 = (int)maxHealth;
			amount.text = num + " / " + num2;
		}
		if ((bool)bar)
		{
			bar.fillAmount = health / maxHealth;
		}
	}

	public virtual void Main()
	{
	}
}
