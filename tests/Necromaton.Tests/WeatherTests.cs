using System.Linq;
using UnityEngine;
using Xunit;

public class WeatherTests
{
	[Fact]
	public void J64_TheWeatherTurnsDayAndNightWithRainAndLightningAndTheCloudsFollow ()
	{
		Game.Offline();
		// The level's camera with the skybox LevelManager gives it; the weather with its sun, particle
		// clouds, tree pass and rain, and a light under passing cloud shadows.
		Material sky = ((Skybox)Camera.main.GetComponent(typeof(Skybox))).material;
		WeatherManager weather = null;
		CloudShadowLight shadow = null;
		Host.Build(() => {
			weather = Builder.Add<WeatherManager>("Weather", null);
			weather.directionalLight = Builder.Add<Light>("Sun", weather.transform);
			weather.cloudManager = Clouds("Clouds", weather.transform);
			weather.cloudPass = Clouds("Tree Pass", weather.transform);
			weather.rainEffect = Builder.Obj("Rain", weather.transform);
			weather.colorDay = Color.cyan;
			weather.colorNight = Color.blue;
			weather.dayLightIntensity = 1.5f;
			weather.nightLightIntensity = 0.2f;
			weather.dayLightColor = Color.yellow;
			weather.nightLightColor = Color.blue;
			weather.lightningIntensity = 3;
			weather.lightningColor = Color.white;
			weather.lightningDuration = 0.4f;
			weather.lightningLerpSpeed = 0.5f;
			// Held at zero until the lightning check so no flash skews the day and night readings.
			weather.lightningChance = 0;
			shadow = Builder.Add<CloudShadowLight>("Cloud Shadow", null);
			shadow.checkPeriod = 2;
			shadow.transitionTime = 1;
			shadow.cloudChance = 1;
			shadow.colorLight = Color.white;
			shadow.colorDark = Color.black;
		});
		Light sun = weather.directionalLight;

		// Day: sun and sky turned to day, no rain; the particle clouds drift, the tree pass is held
		// behind its start; a cloud has darkened the shadow light.
		Host.Run(5f);
		Near(1.5f, sun.intensity);
		Near(Color.yellow, sun.color);
		Near(Color.cyan, sky.GetColor("_Tint"));
		Assert.False(weather.rainEffect.activeSelf);
		Assert.True(Drifting(weather.cloudManager));
		Assert.False(Drifting(weather.cloudPass));
		Near(Color.black, shadow.light.color);

		// Night after the day's thirty seconds: dark blue, rain, the particle clouds held; the cloud
		// shadow has passed.
		shadow.cloudChance = 0;
		Host.Run(31f);
		Near(0.2f, sun.intensity);
		Near(Color.blue, sun.color);
		Near(Color.blue, sky.GetColor("_Tint"));
		Assert.True(weather.rainEffect.activeSelf);
		Assert.False(Drifting(weather.cloudManager));
		Near(Color.white, shadow.light.color);

		// Lightning at night flashes the sun up and lets it fall back to the night.
		weather.lightningChance = 1;
		// after starts at the lightning intensity, so if the sun never falls back from a flash,
		// the night check below fails.
		float brightest = 0, after = 3;
		for (int i = 0; i < 75; i++) {
			Host.Step();
			// Checked before this frame's value joins the maximum, so only frames after a frame
			// near the peak of 3 feed the minimum, and the flash's own rise never counts.
			if (brightest > 2.9f) after = Mathf.Min(after, sun.intensity);
			brightest = Mathf.Max(brightest, sun.intensity);
		}
		Assert.InRange(brightest, 2.9f, 3f);
		Near(0.2f, after);
	}

	static CloudShadowMove Clouds (string name, Transform parent)
	{
		CloudShadowMove clouds = Builder.Add<CloudShadowMove>(name, parent);
		clouds.speed = 20;
		clouds.travelDist = 20;
		clouds.spawnRangeSideDist = 5;
		for (int i = 0; i < 4; i++) Builder.Obj("Cloud", clouds.transform);
		return clouds;
	}

	// Whether a cloud moves over the next frame.
	static bool Drifting (CloudShadowMove clouds)
	{
		// Only the z of each child is compared.
		float[] before = clouds.transform.Cast<Transform>().Select(t => t.localPosition.z).ToArray();
		// This advances the game a frame, so every Drifting call also moves time on.
		Host.Step();
		return !before.SequenceEqual(clouds.transform.Cast<Transform>().Select(t => t.localPosition.z));
	}

	/// <summary>
	/// Allows 0.02 either way.
	/// </summary>
	static void Near (float expected, float actual) { Assert.InRange(actual, expected - 0.02f, expected + 0.02f); }
	static void Near (Color expected, Color actual)
	{
		// Alpha is not compared.
		Near(expected.r, actual.r);
		Near(expected.g, actual.g);
		Near(expected.b, actual.b);
	}
}
