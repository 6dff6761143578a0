using UnityEngine;
using System.Collections;

[System.Serializable]
public class WeatherManager : MonoBehaviour {
	
	public Light directionalLight;
	public CloudShadowMove cloudManager; // Particle cloud movement manager. Gets enabled depending on time of day and effect used.
	public CloudShadowMove cloudPass; // Cloud movement manager that moves the trees, and is enabled regardless of current effect.
	public GameObject rainEffect;
	
	public float daytimeDuration = 30;
	public float lerpDuration = 3;
	
	public Color colorDay;
	public Color colorNight;
	public float dayLightIntensity;
	public float nightLightIntensity;
	public Color dayLightColor;
	public Color nightLightColor;	
	
	// Light values for a lightning flash effect.
	public float lightningIntensity;
	public Color lightningColor;
	public float lightningDuration;
	public float lightningLerpSpeed;
	public float lightningChance = .1f;
	
	private bool isDay;
	private Material skyboxMat;
	private float lerpTimer;
	private float daylightTimer;
	private float lightningTimer;
	private float lightningCheckTimer;
	
	/// <summary>
	/// Waits half a second before reading the skybox material. The main camera must carry a Skybox,
	/// or the material lookup throws. Then it brings in the day.
	/// </summary>
	public IEnumerator Start() {
		yield return new WaitForSeconds (.5f);
		skyboxMat = ((Skybox)Camera.main.GetComponent(typeof(Skybox))).material;
		StartCoroutine(ChangeScenery(true));
	}

	public void Update() {
		if (Time.time < lerpTimer) {
			// t runs from 0 to 1 over lerpDuration. With lerpDuration 3 and lerpTimer 10,
			// Time.time 8.5 gives (3 - 1.5) / 3 = 0.5.
			float t = (lerpDuration - (lerpTimer - Time.time)) / lerpDuration;
			// Lerp skybox blend value, tint, directional light intensity, color and angle.
			if (isDay) {
				skyboxMat.SetFloat("_Blend", 1.0f - t);
				skyboxMat.SetColor("_Tint", Color.Lerp(colorNight, colorDay, t));
				directionalLight.intensity = Mathf.Lerp(nightLightIntensity, dayLightIntensity, t);
				directionalLight.color = Color.Lerp(nightLightColor, dayLightColor, t);
			} else {
				skyboxMat.SetFloat("_Blend", t);
				skyboxMat.SetColor("_Tint", Color.Lerp(colorDay, colorNight, t));
				directionalLight.intensity = Mathf.Lerp(dayLightIntensity, nightLightIntensity, t);
				directionalLight.color = Color.Lerp(dayLightColor, nightLightColor, t);
			}
		// Lightning effect at night.
		} else if (Time.time < lightningTimer) {
			float targetIntensity;
			Color targetColor;
			// The first half of lightningDuration eases toward the flash, and the second half
			// eases back to the light of the current time of day. Each frame closes
			// lightningLerpSpeed of the remaining gap.
			if (Time.time < lightningTimer - lightningDuration / 2) {
				targetIntensity = lightningIntensity;
				targetColor = lightningColor;
			} else {
				if (isDay) {
					targetIntensity = dayLightIntensity;
					targetColor = dayLightColor;
				} else {
					targetIntensity = nightLightIntensity;
					targetColor = nightLightColor;
				}
			}
			directionalLight.intensity = Mathf.Lerp(directionalLight.intensity, targetIntensity, lightningLerpSpeed);
			directionalLight.color = Color.Lerp(directionalLight.color, targetColor, lightningLerpSpeed);
		
		} else if (!isDay) {
			// One roll about every 1.05 s: a lightningChance of 0.1 gives roughly one flash per
			// 10.5 s of night.
			if (Time.time > lightningCheckTimer) {
				lightningCheckTimer = Time.time + 1.05f;
				if (Random.value < lightningChance) {
					lightningTimer = Time.time + lightningDuration;
					MasterAudio.PlaySound3DAtVector3("Level_Thunder", Camera.main.transform.position);
				}
			}
		}
		
		// Each phase lasts daytimeDuration seconds, counted from when its ChangeScenery starts,
		// not from the end of the blend.
		if (Time.time > daylightTimer) {
			daylightTimer = Time.time + daytimeDuration;
			StartCoroutine(ChangeScenery(!isDay));
		}
	}
	
	public IEnumerator ChangeScenery (bool changeToDay) {
		// isDay flips at once, so night lightning stops before the blend starts, and Update
		// already blends toward the new phase.
		isDay = changeToDay;
		if (changeToDay) {
			// Turn off particle clouds, wait for them to fade out.
			if (cloudPass) cloudPass.HoldClouds(false);
			if (cloudManager) cloudManager.HoldClouds(false);
			yield return new WaitForSeconds(1);
			// The blend starts only after the clouds have had a second to fade.
			lerpTimer = Time.time + lerpDuration;
			yield return new WaitForSeconds(1);
			// When daybreak is complete, reenable a single set of clouds, wait for skybox to finish triggering rain.
			if (cloudPass) cloudPass.HoldClouds(true);
			yield return new WaitForSeconds(2);
			// Rain stops 4 s after daybreak begins, just as a 3 s blend ends.
			if (rainEffect) rainEffect.active = false;
		} else {
			// Turn on particle clouds, turn off manual tree movement(unlike the cloudPass tree manager, this is overrode by the skybox shader's movement).
			if (cloudManager) cloudManager.HoldClouds(true);
			if (cloudPass) cloudPass.HoldClouds(false);
			// Wait for particles to fill the sky, trigger night lerping.
			yield return new WaitForSeconds(1.5f);
			lerpTimer = Time.time + lerpDuration;
			yield return new WaitForSeconds(1);
			yield return new WaitForSeconds(2);
			if (cloudPass) cloudPass.HoldClouds(true);
			// Rain starts 4.5 s after nightfall begins, just as a 3 s blend ends.
			if (rainEffect) rainEffect.active = true;
		}
	}
}
