/*
 * Draws health, shields and energy bars plus a backing panel over a character, sized from its
 * CharacterStatus. Start fills unset bar fields from the hidden bars array, then lays the bars out
 * as stacked pixel insets. While bars are on, UpdateBars runs every frame, moving each GUITexture
 * to the viewport position of the bars' parent and setting each bar's width from its
 * current-to-maximum ratio. BarsOff and BarsOn toggle both the textures and the per-frame update.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class FloatingHealthBar : MonoBehaviour
{
	[HideInInspector]
	public GUITexture[] bars = new GUITexture[4];
	public GUITexture healthBar;
	public GUITexture shieldsBar;
	public GUITexture energyBar;
	public GUITexture barsBack;
	[HideInInspector]
	public int width = 40;
	bool barsOn = true;

	CharacterStatus status;
	Transform barsParent;

	public virtual void Start ()
	{
		status = (CharacterStatus)GetComponent(typeof(CharacterStatus));

		// Array order is backing, health, shields, energy; a field assigned in the inspector wins
		// over its array entry.
		if(bars.Length >= 1 && !barsBack)
			barsBack = bars[0];
		if(bars.Length >= 2 && !healthBar)
			healthBar = bars[1];
		if(bars.Length >= 3 && !shieldsBar)
			shieldsBar = bars[2];
		if(bars.Length >= 4 && !energyBar)
			energyBar = bars[3];

		bars = null;
		
		// The first present bar's parent is the anchor the bars follow on screen.
		if(healthBar)
			barsParent = healthBar.transform.parent;
		else if(shieldsBar)
			barsParent = shieldsBar.transform.parent;
		else if(energyBar)
			barsParent = energyBar.transform.parent;
		else if(barsBack)
			barsParent = barsBack.transform.parent;

		width = 40;
		int height = 6;
		int insetX = -20;
		int insetY = 40;
		int border = 1;
		
		if(healthBar)
			healthBar.pixelInset = new Rect(insetX, insetY, width, height);
		if(shieldsBar)
			shieldsBar.pixelInset = new Rect(insetX, insetY-height, width, height);
		if(energyBar)
			energyBar.pixelInset = new Rect(insetX, insetY-height*2, width, height);
		
		// Bars stack downward from y 40: health at 40, shields at 34, energy at 28. With shields
		// and energy both present, the backing spans all three rows with a one-pixel border (y 27,
		// height 20); otherwise it surrounds only the health row (y 39, height 8).
		if(barsBack)
			if(shieldsBar && energyBar)
				barsBack.pixelInset = new Rect(insetX-border, insetY-height*2-border, width+2*border, height*3+2*border);
			else
				barsBack.pixelInset = new Rect(insetX-border, insetY-border, width+2*border, height*1+2*border);
	}

	public virtual void Update ()
	{
		if(barsOn)
			UpdateBars();
	}

	public virtual void BarsOff()
	{
		barsOn = false;
		if(healthBar)
			healthBar.enabled = false;
		if(shieldsBar)
			shieldsBar.enabled = false;
		if(energyBar)
			energyBar.enabled = false;
		if(barsBack)
			barsBack.enabled = false;
	}

	public virtual void BarsOn()
	{
		barsOn = true;
		if(healthBar)
			healthBar.enabled = true;
		if(shieldsBar)
			shieldsBar.enabled = true;
		if(energyBar)
			energyBar.enabled = true;
		if(barsBack)
			barsBack.enabled = true;
		UpdateBars();
	}

	public virtual void UpdateBars()
	{
		Vector3 barPos = Camera.main.WorldToViewportPoint(barsParent.position);



		if(healthBar)
		{
			healthBar.transform.position = barPos;
			// Zero scale makes the GUITexture draw only at its pixel inset size.
			healthBar.transform.localScale = Vector3.zero;
			// Adding 0.1 keeps a zero maximum from dividing by zero; full health of 100 gives
			// 100/100.1*40, about 39.96 pixels.
			float size = (status.health/(status.maxHealth+0.1f))*width;

			Rect healthSize = healthBar.pixelInset;
			healthBar.pixelInset = new Rect(healthSize.x, healthSize.y, size, healthSize.height);
		}
		
		if(shieldsBar)
		{
			shieldsBar.transform.position = barPos;
			shieldsBar.transform.localScale = Vector3.zero;
			float size = (status.shields/(status.maxShields+0.1f))*width;
			
			Rect shieldsSize = shieldsBar.pixelInset;
			shieldsBar.pixelInset = new Rect(shieldsSize.x, shieldsSize.y, size, shieldsSize.height);
		}
		
		if(energyBar)
		{
			energyBar.transform.position = barPos;
			energyBar.transform.localScale = Vector3.zero;
			float size = (status.energy/(status.maxEnergy+0.1f))*width;
			
			Rect energySize = energyBar.pixelInset;
			energyBar.pixelInset = new Rect(energySize.x, energySize.y, size, energySize.height);
		}
		
		if(barsBack)
		{
			barsBack.transform.position = barPos;
			barsBack.transform.localScale = Vector3.zero;
		}
	}

	public virtual void DestroyBars()
	{
		// Destroys only the GUITexture components, leaving their GameObjects in place.
		if(healthBar)
			Destroy(healthBar);
		if(shieldsBar)
			Destroy(shieldsBar);
		if(energyBar)
			Destroy(energyBar);
		if(barsBack)
			Destroy(barsBack);
	}
}
