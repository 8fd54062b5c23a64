/*
 * Exercises WeatherController through local servers. The weather request is routed to them through
 * HttpClient.DefaultProxy, and Input.location is given a fix. Some tests let the service's icon
 * decide the weather, others rely on a random draw seeded through UnityEngine.Random. Others call
 * UpdateWeatherConditions or GetTimePeriod directly with a chosen hour and fraction, then check
 * the lights, sun, moon, particles and clouds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;
using Conditions = WeatherController.WeatherConditions;

/// <summary>
/// The weather from the service or at random, the time of day, the time-lapse and the thunder.
/// </summary>
public class WeatherTests : Play
{
	static WeatherController Weather
	{
		get { return WeatherController.Instance; }
	}

	void AskStandIn(string icon)
	{
		// The proxy sends the game's weather request to the local server, which answers with the
		// given icon.
		HttpClient.DefaultProxy = new WebProxy(StartServers(icon));
		Input.location.GiveFix(55.75f, 37.62f);
	}

	[Fact]
	public void WithALocationFixTheServicesIconDecidesTheWeatherOfTheRound()
	{
		AskStandIn("10d");
		StartRound();
		Assert.True(LocationManager.Instance.Actual_data);
		// ActualWeather is Rain, shown by light rain alone, with neither sun nor moon.
		Assert.Equal(Conditions.Rain, Weather.ActualWeather);
		ParticlesHolder particles = Weather.Particles;
		Assert.True(particles.LightRainParticle[0].gameObject.activeSelf);
		Assert.False(particles.HeavyRainParticle[0].gameObject.activeSelf || particles.SnowParticle[0].gameObject.activeSelf);
		Assert.False(Weather.Sun_obj.gameObject.activeSelf || Weather.Moon_obj.gameObject.activeSelf);
		Assert.Equal(WeatherConditionsData.GetCloudsColor(), Weather.CloudsCtr.Clouds[0].color);
	}

	[Theory]
	[InlineData("03n", Conditions.Clouds)]
	[InlineData("09d", Conditions.RainShower)]
	[InlineData("11n", Conditions.Thunderstorm)]
	[InlineData("13d", Conditions.Snow)]
	[InlineData("50n", Conditions.Fog)]
	[InlineData("01d", Conditions.Clear)]
	public void EachIconHasItsWeather(string icon, Conditions weather)
	{
		AskStandIn(icon);
		// 0.1 s is enough for the request to return and set Weather.
		Wait(0.1f);
		Assert.Equal(weather, Weather.Weather);
	}

	[Fact]
	public void AFailedRequestIsLoggedToAnalyticsAndTheWeatherDrawnAtRandom()
	{
		// A proxy nobody listens on makes the weather request fail.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		Input.location.GiveFix(55.75f, 37.62f);
		Wait(0.1f);
		Assert.Contains("Analytics stand-in: Weather / Weather obtain failure", Log.ToString());
		// This seed draws a bad weather, never the default Clear.
		Assert.NotEqual(Conditions.Clear, Weather.ActualWeather);
	}

	[Fact]
	public void WithoutAFixTheWeatherIsRandomWithSnowOnlyInWinter()
	{
		HashSet<Conditions> drawn = new HashSet<Conditions>();
		// Forty seeds, each with a fresh scene, sample the random draw. With no location fix
		// nothing is requested, so nothing is sent to analytics.
		for(int seed = 0; seed < 40; seed++)
		{
			UnityEngine.Random.InitState(seed);
			Scene = GameScene.Load();
			Wait(0.05f);
			drawn.Add(Weather.ActualWeather);
		}
		Assert.False(LocationManager.Instance.Actual_data);
		Assert.DoesNotContain("Analytics", Log.ToString());
		// Winter is December to February. The draws contain Snow exactly in those months and
		// Thunderstorm exactly outside them.
		bool winter = DateTime.Now.Month > 11 || DateTime.Now.Month < 3;
		Assert.Equal(winter, drawn.Contains(Conditions.Snow));
		Assert.Equal(!winter, drawn.Contains(Conditions.Thunderstorm));
		Assert.Contains(Conditions.Clear, drawn);
	}

	[Fact]
	public void TheHourPicksTheLightsAndTheSunOrMoonAndTheWeatherItsEffects()
	{
		StartRound();
		Weather.Weather = Conditions.Clear;
		// The second argument is the fraction of the hour. 12 with 0.5 places the sun at x = 0, at
		// max_height.
		Weather.UpdateWeatherConditions(12, 0.5f);
		Assert.True(Weather.Sun_obj.gameObject.activeSelf);
		Assert.False(Weather.Moon_obj.gameObject.activeSelf || Weather.Stars_particle.gameObject.activeSelf);
		Near(new Vector3(0, Weather.max_height), Weather.Sun_obj.localPosition);
		Assert.Equal(0.8f, Weather.GeneralLight.intensity, 0.001);
		Assert.Equal(Color.white, Weather.Sky.color);

		Weather.UpdateWeatherConditions(2, 0);
		Assert.True(Weather.Moon_obj.gameObject.activeSelf && Weather.Stars_particle.isPlaying);
		Assert.False(Weather.Sun_obj.gameObject.activeSelf);
		// At 2:00 the foreground light drops to 0.32.
		Assert.Equal(0.32f, Weather.ForegroundLight.intensity, 0.001);

		Weather.Weather = Conditions.Thunderstorm;
		Weather.UpdateWeatherConditions(13, 0);
		Wait(0.05f);
		Assert.True(Weather.Particles.HeavyRainParticle.All(p => p.gameObject.activeSelf));
		Assert.True(Weather.ThunderCtr.GetComponent<Animator>().enabled);
		// Thunderstorm clouds are tinted (50, 70, 100), scaled to 1.4–1.8 and lose their shadows.
		Assert.Equal((Color)new Color32(50, 70, 100, 255), Weather.CloudsCtr.Clouds[0].color);
		Assert.InRange(Weather.CloudsCtr.Clouds[0].transform.localScale.x, 1.4f, 1.8f);
		Assert.False(Weather.CloudsCtr.Shadows[0].activeSelf);
	}

	[Fact]
	public void HalfPastFourIsEarlyMorningAndHalfPastNineIsNight()
	{
		// 21:15 is Twilight and 21:30 is Night, so night begins between a quarter past and half
		// past nine.
		Assert.Equal(WeatherController.TimePeriod.EarlyInTheMorning, Weather.GetTimePeriod(4, 0.5f));
		Assert.Equal(WeatherController.TimePeriod.Night, Weather.GetTimePeriod(21, 0.5f));
		Assert.Equal(WeatherController.TimePeriod.Twilight, Weather.GetTimePeriod(21, 0.25f));
	}

	[Fact]
	public void TheTimeLapseRunsTheClockRedrawsTheWeatherAndGivesBackTheRealOne()
	{
		StartRound();
		Conditions real = Weather.Weather;
		Weather.DemoTimelapse = true;
		// 20 frames an hour: at 3:00 it is night, at 12:00 day.
		Wait(1);
		Assert.Equal(0.32f, Weather.ForegroundLight.intensity, 0.02);
		Wait(3);
		Assert.Equal(0.8f, Weather.ForegroundLight.intensity, 0.02);
		HashSet<Conditions> drawn = new HashSet<Conditions>();
		for(int i = 0; i < 8; i++)
		{
			Wait(1);
			drawn.Add(Weather.Weather);
		}
		// Over eight more seconds the time-lapse redraws the weather, so more than one condition
		// is seen.
		Assert.True(drawn.Count > 1);

		Weather.DemoTimelapse = false;
		Wait(0.05f);
		// Ending the time-lapse restores the real weather and its foreground intensity.
		Assert.Equal(real, Weather.Weather);
		Assert.Equal(WeatherConditionsData.GetForegroundIntensity(), Weather.ForegroundLight.intensity);
	}

	[Fact]
	public void ThunderFlashesTheLightTwiceAndStrikesABolt()
	{
		StartRound();
		ThunderController thunder = Weather.ThunderCtr;
		thunder.ActivateThunder(true, 1);
		float light = Weather.GeneralLight.intensity;
		int flashes = 0;
		bool up = false;
		// The animation's event comes every 3 s.
		for(int frame = 0; frame < 210; frame++)
		{
			Wait(EngineHost.FrameTime);
			bool high = Weather.GeneralLight.intensity > light + 0.1f;
			// Counts rising edges: each frame above base + 0.1 that follows one at or below it
			// adds one flash.
			flashes += high && !up ? 1 : 0;
			up = high;
		}
		Assert.Equal(2, flashes);
		// After the flashes the light is back at its starting intensity.
		Assert.Equal(light, Weather.GeneralLight.intensity, 0.001);
		ParticleSystem bolt = thunder.Thunderbolts.First(b => b.isPlaying);
		// The playing bolt lies inside the screen with a margin of 2 units on each side.
		Assert.InRange(bolt.transform.localPosition.x, GetScreen.left + 2, GetScreen.right - 2);
	}
}
