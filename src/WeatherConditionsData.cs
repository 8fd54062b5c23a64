/*
 * Holds static lookup tables and the current weather state. One table gives light and colour
 * values for each time of day, and the other gives modifiers for each weather condition.
 * SetTimePeriod and SetWeatherConditions copy one entry from each table into the static fields
 * w_params and w_modificators, and every getter combines those two. Both setters have to run
 * before the getters return meaningful values. Until then the structs hold their defaults: zero
 * intensities, no sky lights and a zero colour.
 */
using System.Collections.Generic;
using UnityEngine;

public static class WeatherConditionsData
{
	/// <summary>
	/// Keys must match the TimePeriod enum names exactly, because SetTimePeriod looks them up with
	/// period.ToString(); a missing key makes the Dictionary indexer throw KeyNotFoundException.
	/// The positional arguments are sun intensity, foreground intensity, sky colour, traffic
	/// lights, sun, krickets and clouds shadow.
	/// </summary>
	public static Dictionary<string, WeatherParams> LightAndColValues = new Dictionary<string, WeatherParams>(){
		{"EarlyInTheMorning", new WeatherParams(0.65f , 0.9f, new Color32(255, 205 , 200, 255), 0, true)},
		{"Morning", new WeatherParams(0.8f , 0.9f, new Color32(255, 215 , 215, 255), 0, true, false, true)},
		{"Day", new WeatherParams(1f, 1f, new Color32(255, 255, 255, 255), 0, true, false, true)},
		{"Evening", new WeatherParams(0.6f , 0.85f, new Color32(245, 165 , 180, 255), 0.1f, true, false, false)},
		{"Twilight", new WeatherParams(0.4f , 0.7f, new Color32(170, 100 , 115, 255), 0.47f, true, true, false)},
		{"Night", new WeatherParams(0.1f , 0.4f, new Color32(0, 35 , 60, 255), 0.66f, krickets: true)}
	};
    /// <summary>
    /// Keys must match the WeatherConditions enum names for the same reason. Clear takes every
    /// default: sun multiplier 1, no sky darkening and no thunder.
    /// </summary>
    public static Dictionary<string, WeatherModificators> WeatherModificatorValues = new Dictionary<string, WeatherModificators>(){
        {"Clear", new WeatherModificators(lights: true)},
        {"Clouds", new WeatherModificators(0.9f, 0.05f, lights: true, cloudsScale: new Vector2(1.1f, 1.4f))},
        {"Rain", new WeatherModificators(0.7f, 0.2f, 0.05f, cloudsScale: new Vector2(1.2f, 1.5f), cloudsCol: new Color32(90, 130, 145, 255), W_effect: WeatherEffectsNames.LightRain)},
        {"RainShower", new WeatherModificators(0.65f, 0.25f, 0.1f, cloudsScale: new Vector2(1.3f, 1.6f), cloudsCol: new Color32(70, 110, 145, 255), W_effect: WeatherEffectsNames.HeavyRain)},
        {"Thunderstorm", new WeatherModificators(0.6f, 0.4f, 0.15f, cloudsScale: new Vector2(1.4f, 1.8f), cloudsCol: new Color32(50, 70, 100, 255), W_effect: WeatherEffectsNames.HeavyRain)},
        {"Snow", new WeatherModificators(0.8f, 0.1f, lights: true, cloudsScale: new Vector2(1.2f, 1.5f), cloudsCol: new Color32(240, 240, 240, 255), W_effect: WeatherEffectsNames.Snow)},
        {"Fog", new WeatherModificators(0.8f, 0.1f, lights: true, cloudsScale: new Vector2(), W_effect: WeatherEffectsNames.Fog)}
    };
	/// <summary>
	/// The entries chosen most recently by the two setters. The getters below read only these.
	/// </summary>
	static WeatherParams w_params;
	static WeatherModificators w_modificators;

	public struct WeatherParams{
		public float SunIntensity;
		public float ForegroundIntensity;
		public float TrafficLights;
		public Color SkyColor;

		public bool Sun;
		public bool Krickets;
		public bool CloudsShadow;

		public WeatherParams(float S_int, float FgInt, Color sky, float TL = 0, bool sun = false, bool krickets = false, bool clouds_shadow = false){
			SunIntensity = S_int;
			ForegroundIntensity = FgInt;
			TrafficLights = TL;
			SkyColor = sky;
			Sun = sun;
			Krickets = krickets;
			CloudsShadow = clouds_shadow;
		}

	}

	public struct WeatherModificators{
		/// <summary>
		/// Multiplier on the period's sun intensity: 1 leaves it unchanged and 0.6 cuts it to 60%.
		/// </summary>
		public float S_int_decrease;
		/// <summary>
		/// Fraction taken off each RGB channel of the sky colour by ModifyColor.
		/// </summary>
		public float SkyColorChangePersent;
		public float thunder_chance;
		/// <summary>
		/// Gates the sun, the moon, crickets and cloud shadows, so under conditions that leave it
		/// false, such as Rain, none of them show.
		/// </summary>
		public bool sky_lights_visible;
		public Vector2 CloudsScale;
		public Color CloudsCol;
		public WeatherEffectsNames WeatherEffect;

		/// <summary>
		/// Struct parameters cannot default to Vector2.one or Color.white, so zero values act as
		/// defaults and are swapped out below. Fog passes new Vector2() explicitly and therefore
		/// gets Vector2.one. No caller can ask for a zero scale or a transparent black colour.
		/// </summary>
		public WeatherModificators(float S_dec = 1, float SkyChange = 0, float thunder = 0, bool lights = false, Vector2 cloudsScale = new Vector2(), Color cloudsCol = new Color(), WeatherEffectsNames W_effect = WeatherEffectsNames.None){
			S_int_decrease = S_dec;
			SkyColorChangePersent = SkyChange;
			thunder_chance = thunder;
			sky_lights_visible = lights;
			CloudsScale = cloudsScale == new Vector2() ? Vector2.one : cloudsScale;
			CloudsCol = cloudsCol == new Color() ? Color.white : cloudsCol;
			WeatherEffect = W_effect;
		}
	}

	public enum WeatherEffectsNames{
		Fog,
		LightRain,
		HeavyRain,
		Snow,
		None
	};

	static float SunMaxIntensity = 0.8f;
	static float FGMaxIntensity = 0.8f;

	public static bool GetCloudsShadow(){
		// Example: Morning has clouds shadow set, but Morning with Rain gives false because Rain
		// leaves sky_lights_visible off.
		return w_params.CloudsShadow && w_modificators.sky_lights_visible;
	}

	public static bool GetCrickets(){
		return w_params.Krickets && w_modificators.sky_lights_visible;
	}

	public static bool IsSunVisible(){
		return w_params.Sun && w_modificators.sky_lights_visible;
	}

	public static bool IsMoonVisible(){
		// True for any period whose sun flag is false while lights are visible; in the table only
		// Night has the sun flag off.
		return !w_params.Sun && w_modificators.sky_lights_visible;
	}

	public static Color GetSkyColor(){
		return ModifyColor(w_modificators.SkyColorChangePersent, w_params.SkyColor);
	}

	public static Color GetCloudsColor(){
		return w_modificators.CloudsCol;
	}

	public static float GetTrafficLights(){
		return w_params.TrafficLights;
	}

	public static float GetSunIntensity(){
		// Example: Day (1) under Rain (0.7) gives 1 × 0.7 × 0.8 = 0.56.
		return w_params.SunIntensity * w_modificators.S_int_decrease * SunMaxIntensity;
	}

	public static float GetForegroundIntensity(){
		// Unlike the sun, the foreground light ignores the weather modifiers.
		return w_params.ForegroundIntensity * FGMaxIntensity;
	}

	public static float GetThunderChance(){
		return w_modificators.thunder_chance;
	}

	public static Vector2 GetCloudsScale(){
		return w_modificators.CloudsScale;
	}

	public static WeatherEffectsNames GetWeatherEffect(){
		return w_modificators.WeatherEffect;
	}

	public static void SetTimePeriod(WeatherController.TimePeriod period){
		w_params = LightAndColValues[period.ToString()];
	}

	public static void SetWeatherConditions(WeatherController.WeatherConditions conditions){
		w_modificators = WeatherModificatorValues[conditions.ToString()];
	}

	/// <summary>
	/// Scales each channel by (1 - persent) and leaves alpha alone. Example: Rain's 0.2 on the
	/// white Day sky gives r = g = b = 0.8.
	/// </summary>
	static Color ModifyColor(float persent, Color col){
		Color new_col = col;
		new_col.r = col.r - col.r * persent;
		new_col.g = col.g - col.g * persent;
		new_col.b = col.b - col.b * persent;
		return new_col;
	}
}
