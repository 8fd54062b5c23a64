/*
 * A singleton MonoBehaviour that works out the weather and time of day, writes both into
 * WeatherConditionsData, and applies the result to the sky colour, particle effects, thunder,
 * lights, clouds and the sun and moon positions. Awake must run first: it sets Instance, measures
 * the camera and builds the particle map. Init then applies the current state, and Process runs
 * every frame to drive the demo timelapse and the clouds. UpdateWeather fills ActualWeather and
 * Weather later, from the OpenWeatherMap response or at random. That value takes effect on the
 * next UpdateWeatherConditions call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using SimpleJSON;

public class WeatherController : MonoBehaviour
{
    [Header("Clouds controller script (optional)")]
    public CloudsControler CloudsCtr;
    [Header("Camera with backgroud as Sky")]
    public SpriteRenderer Sky;

    [Header("Weather effects")]
    public ThunderController ThunderCtr;
    public ParticlesHolder Particles;

    [Header("Sky objects")]
    public Transform Sun_obj;
    public Transform Moon_obj;
    public ParticleSystem Stars_particle;
    float screen_half_width;
    public float max_height, x_padding;
    [Header("Light sources")]
    public Light GeneralLight;
    public Light ForegroundLight;

    /// <summary>
    /// Assigned in Awake, so the instance that woke last wins; ThunderController reads GeneralLight
    /// through it.
    /// </summary>
    public static WeatherController Instance;

    /// <summary>
    /// OpenWeatherMap icon codes, where the d and n suffixes mark day and night. RecoverWeatherID
    /// matches the response's icon against these lists in order.
    /// </summary>
    List<string> Clouds = new List<string>(){
        "02d",
        "02n",
        "03d",
        "03n",
        "04d",
        "04n"};

    /// <summary>
    /// Order matters: RecoverWeatherID maps the first two entries to Rain and the rest to
    /// RainShower.
    /// </summary>
    List<string> Rain = new List<string>(){
        "10d",
        "10n",
        "09d",
        "09n"};

    List<string> Snow = new List<string>(){
        "13d",
        "13n"};

    List<string> Thunder = new List<string>(){
        "11d",
        "11n"};

    List<string> Fog = new List<string>(){
        "50d",
        "50n"};

    /// <summary>
    /// Hours as decimals, so 4.5 is 04:30. Night's start is later than its end because it wraps
    /// past midnight.
    /// </summary>
    TimeBounds EarlyInTheMorning = new TimeBounds(4.5f, 5);
    TimeBounds Morning = new TimeBounds(5, 7);
    TimeBounds Day = new TimeBounds(7, 18);
    TimeBounds Evening = new TimeBounds(18, 20);
    TimeBounds Twilight = new TimeBounds(20, 21.5f);
    TimeBounds Night = new TimeBounds(21.5f, 4.5f);

    public struct TimeBounds{
        public float start;
        public float end;

        public TimeBounds(float _start, float _end){
            start = _start;
            end = _end;
        }
    }

    public enum TimePeriod{
            EarlyInTheMorning,
            Morning,
            Day,
            Evening,
            Twilight,
            Night
        }

    public enum WeatherConditions{
        Clear,
        Clouds,
        Rain,
        RainShower,
        Thunderstorm,
        Fog,
        Snow
    }

    /// <summary>
    /// Probabilities used in GetRandomWeather.
    /// </summary>
    float bad_weather_chance = 0.4f;
    float thunder_chance = 0.6f;
    float ligt_rain_chance = 0.4f;
    

    [Header("Debug fields")]
    public LocationManager.LocationData location_data;

    /// <summary>
    /// ActualWeather keeps the fetched or rolled weather, while Weather is what gets displayed and
    /// may be replaced by rolls during the timelapse.
    /// </summary>
    public WeatherConditions ActualWeather;
    public WeatherConditions Weather;
    /// <summary>
    /// True while the display reflects the real clock and ActualWeather. Timelapse uses it to run
    /// its enter and leave steps only once each.
    /// </summary>
    bool actual;

    public bool DemoTimelapse;
    /// <summary>
    /// randomised remembers that the current change hour has already rolled, so randomise is true
    /// for only its first frame.
    /// </summary>
    bool randomised;
    bool randomise;
    [Range(0, 0.5f)]
    public float Timelapse_speed;
    [Range(2, 6)]
    public float WeatherChangePeriod;
    [Range(0, 1f)]
    public float Transition_time;


    //Timelapse
    [SerializeField] float _hour, _minutes;

    /// <summary>
    /// Maps each effect to its particle systems. WeatherEffectsNames.None has no entry, so that
    /// effect switches every particle off.
    /// </summary>
    Dictionary<WeatherConditionsData.WeatherEffectsNames, ParticleSystem[]> WeatherParticles = new Dictionary<WeatherConditionsData.WeatherEffectsNames, ParticleSystem[]>();

    public Camera Cam;
    SkyObject Sun, Moon;


    void Awake()
    {
        Instance = this;

        // orthographicSize is half the view height, so × 2 × aspect gives the width and × 0.5
        // halves it. Example: size 5 with a 16:9 aspect gives about 8.89 world units.
        screen_half_width = Cam.orthographicSize * 2 * Cam.aspect * 0.5f;

        WeatherParticles.Add(WeatherConditionsData.WeatherEffectsNames.LightRain, Particles.LightRainParticle);
        WeatherParticles.Add(WeatherConditionsData.WeatherEffectsNames.HeavyRain, Particles.HeavyRainParticle);
        WeatherParticles.Add(WeatherConditionsData.WeatherEffectsNames.Fog, Particles.FogParticle);
        WeatherParticles.Add(WeatherConditionsData.WeatherEffectsNames.Snow, Particles.SnowParticle);
    }

    public void Init(){
        if(CloudsCtr){
            CloudsCtr.Init();
        }

        // Called with no arguments, so the real clock and the stored Weather are used.
        UpdateWeatherConditions();
    }

    public void Process(){
        Timelapse();

        if(CloudsCtr)
            CloudsCtr.Process();
    }

    void Timelapse(){
        if(DemoTimelapse){
            // On entering the timelapse, keeps the current Weather as ActualWeather and restarts
            // the fake clock at midnight.
            if(actual){
                ActualWeather = Weather;
                actual = false;
                _hour = 0;
                _minutes = 0;
            }

            randomise = false;
            // _hour only ever holds whole numbers, so this matches hours that are multiples of the
            // period. With a period of 3, the weather is re-rolled on the first frame of hours 0,
            // 3, 6 and so on.
            if(_hour % WeatherChangePeriod == 0){   
                randomise = randomised ? false : true;
                randomised = true;
            }else{
                randomised = false;
            }
            UpdateWeatherConditions(_hour, _minutes, randomise);

            // Example: a speed of 0.05 advances one hour about every 20 frames. Subtracting 1
            // rather than resetting keeps any overshoot.
            _minutes += Timelapse_speed;
            if(_minutes > 1){
                _minutes--;
                _hour++;
                if(_hour > 23){
                    _hour = 0;
                }
            }
        }else if(!actual){
            Weather = ActualWeather;
            UpdateWeatherConditions();
            actual = true; 
        }
    }

    public void UpdateWeather(){
        location_data = LocationManager.Instance.GetLocation();
        if(LocationManager.Instance.Actual_data){
            StartCoroutine(ReceiveWeather());
        }else{
            // Without current location data, a random weather is chosen at once instead of being
            // requested.
            ActualWeather = Weather = GetRandomWeather();
        }
    }

    WeatherConditions GetRandomWeather(){
        // Overall: bad weather 40%. Within it, fog 10%; snow whenever the month is December,
        // January or February; otherwise thunderstorm 60%, then Rain 40% against RainShower. So
        // fog comes out at 0.4 × 0.1 = 4%.
        if(UnityEngine.Random.value < bad_weather_chance){
            if(UnityEngine.Random.value < 0.1f){
                return WeatherConditions.Fog;
            }
            if(DateTime.Now.Month > 11 || DateTime.Now.Month < 3){
                return WeatherConditions.Snow;
            }
            if(UnityEngine.Random.value < thunder_chance){
                return WeatherConditions.Thunderstorm;
            }else{
                if(UnityEngine.Random.value < ligt_rain_chance){
                    return WeatherConditions.Rain;
                }else{
                    return WeatherConditions.RainShower;
                }
            }
        }else{
            // Range(int, int) excludes the upper bound, so it returns 0 to 4 and only 3 or 4 pass:
            // Clouds 2/5 and Clear 3/5 of good weather.
            if(UnityEngine.Random.Range(0, 5) > 2)
                return WeatherConditions.Clouds;
            else
                return WeatherConditions.Clear;
        }
    }
    

    

    /// <summary>
    /// A coroutine: yield return www waits for the request to finish. On any error it logs an
    /// analytics event and falls back to random weather.
    /// </summary>
    IEnumerator ReceiveWeather(){
        WWW www = new WWW("http://api.openweathermap.org/data/2.5/weather?lat=" + location_data.lat + "&lon=" + location_data.lon + "&APPID=YOUR_OPENWEATHERMAP_APP_ID");
        yield return www;
        if(string.IsNullOrEmpty(www.error)){
            ActualWeather = Weather = RecoverWeatherID(www.text);
        }else{
            GoogleAnalytics.Instance.LogEvent("Weather", "Weather obtain failure", www.error, 0);
            ActualWeather = Weather = GetRandomWeather();
        }
    }

    WeatherConditions RecoverWeatherID(string json){
        var node = JSON.Parse(json);
        
        // Only the icon of the first element in the response's "weather" array decides the result.
        string icon = node["weather"][0]["icon"];

        int id = Clouds.IndexOf(icon);
        if(id >= 0){
            return WeatherConditions.Clouds;
        }
        id = Rain.IndexOf(icon);
        if(id >= 0){
            // Example: "10n" gives Rain and "09d" gives RainShower.
            if(Rain[0].Equals(icon) || Rain[1].Equals(icon)){
                return WeatherConditions.Rain;
            }else{
                return WeatherConditions.RainShower;
            }
        }
        id = Snow.IndexOf(icon);
        if(id >= 0)
            return WeatherConditions.Snow;
        id = Thunder.IndexOf(icon);
        if(id >= 0)
            return WeatherConditions.Thunderstorm;
        id = Fog.IndexOf(icon);
        if(id >= 0){
            return WeatherConditions.Fog;
        }

        // Any icon found in none of the lists counts as Clear.
        return WeatherConditions.Clear;
    }

    /// <summary>
    /// A negative argument means "use the real clock"; the minutes become a fraction of an hour,
    /// e.g. 45 becomes 0.75. Both WeatherConditionsData setters run before SetSkyObjectsPos and
    /// SetWeatherEffects because those read what the setters chose.
    /// </summary>
    public void UpdateWeatherConditions(float hour = -1, float minutes = -1, bool random_weather = false){
        if(hour < 0){
            hour = DateTime.Now.Hour;
        }

        if(minutes < 0){
            minutes = (float)DateTime.Now.Minute / 60;
        }

        WeatherConditionsData.SetTimePeriod(GetTimePeriod(hour, minutes));
        WeatherConditionsData.SetWeatherConditions(GetWeatherConditions(random_weather));

        SetSkyObjectsPos(hour, minutes);
        SetWeatherEffects();
    }

    public void Release(){
        // Deactivates every weather particle whatever the current effect.
        foreach(KeyValuePair<WeatherConditionsData.WeatherEffectsNames, ParticleSystem[]> kv in WeatherParticles){
            foreach(ParticleSystem particle in kv.Value){
                particle.gameObject.SetActive(false);
            }
        }
    }

    /// Getters

    public float GetThunderChance(){
        return WeatherConditionsData.GetThunderChance();
    }

    public bool GetCrickets(){
        return WeatherConditionsData.GetCrickets();
    }

    public WeatherConditions GetWeatherConditions(bool random){
        // Side effect: a random roll overwrites Weather, the displayed value, but not
        // ActualWeather.
        if(random){
            Weather = GetRandomWeather();
        }

        return Weather;
    }


    Vector2 calcSkyObjPos(float x){
        // Maps x from -half width to +half width onto -90° to 90°, so y is max_height at the
        // centre and 0 at either edge. Example: x = half width / 2 gives cos 45° ≈ 0.707 of
        // max_height. Past the right edge, y is negated so the object sinks below the horizon.
        float y = Mathf.Abs(Mathf.Cos(x / screen_half_width * 90 * Mathf.Deg2Rad));
        if(x > screen_half_width){
            y *= -1;
        }
        return new Vector2(x, y * max_height);
    }

    void SetWeatherEffects(){
        if(DemoTimelapse){
            // The timelapse fades to the new colour. Otherwise any running tween is killed first
            // so it cannot overwrite the colour set at once.
            Sky.DOColor(WeatherConditionsData.GetSkyColor(), Transition_time);
        }else{
            Sky.DOKill();
            Sky.color = WeatherConditionsData.GetSkyColor();
        }

        foreach(KeyValuePair<WeatherConditionsData.WeatherEffectsNames, ParticleSystem[]> kv in WeatherParticles){
            foreach(ParticleSystem particle in kv.Value){
                // Only particles whose key equals the current effect stay active.
                particle.gameObject.SetActive(kv.Key.Equals(WeatherConditionsData.GetWeatherEffect()));
            }
        }

        // The Animator runs only when the chance is above zero.
        ThunderCtr.ActivateThunder(WeatherConditionsData.GetThunderChance() > 0, WeatherConditionsData.GetThunderChance());

        //Sun intensive
        if(DemoTimelapse){
            GeneralLight.DOIntensity(WeatherConditionsData.GetSunIntensity(), Transition_time);
            ForegroundLight.DOIntensity(WeatherConditionsData.GetForegroundIntensity(), Transition_time);
        }else{
            GeneralLight.DOKill();
            GeneralLight.intensity = WeatherConditionsData.GetSunIntensity();

            ForegroundLight.DOKill();
            ForegroundLight.intensity = WeatherConditionsData.GetForegroundIntensity();
        }

        if(CloudsCtr){
            // Zero transition time outside the timelapse, so cloud changes happen at once.
            CloudsCtr.SetCloudsParams(WeatherConditionsData.GetCloudsColor(), WeatherConditionsData.GetCloudsScale(), WeatherConditionsData.GetCloudsShadow(), DemoTimelapse ? Transition_time : 0);
        }
    }

    

    void SetSkyObjectsPos(float hour, float minutes){
        Sun.enabled = WeatherConditionsData.IsSunVisible();
        Moon.enabled = WeatherConditionsData.IsMoonVisible();
        float hr = hour + minutes;

        if(Moon.enabled){
            // hr counts hours since 21.5. Before 4.5 it wraps by adding 24. Example at 02:00: 2 -
            // 21.5 + 24 = 4.5 of a 7-hour night, giving x = -hw + 4.5 × (2hw / 7) ≈ 0.29 hw right
            // of centre.
            hr = hour - Night.start + minutes;
            if(hour < Night.end)
                hr += 24;
            float night_length = ((Night.end + 24) - Night.start);
            float pixel_in_hour = screen_half_width * 2 / night_length;
            float x = -screen_half_width + hr * pixel_in_hour;
            Moon.position = calcSkyObjPos(x);
            Moon_obj.localPosition = Moon.position;
        }
        if(Sun.enabled){
            // The sun's path spans Morning.start to Evening.end, 15 hours. At 12:30, hr = 7.5 puts
            // it at x = 0, the top of the arc. At 21:00 (Twilight, whose sun flag is set), hr = 16
            // gives x ≈ 1.13 hw, so calcSkyObjPos puts it below the horizon.
            hr = hour - Morning.start + minutes;
            float day_length = ((Evening.end) - Morning.start);
            float pixel_in_hour = screen_half_width * 2 / day_length;
            float x = -screen_half_width + hr * pixel_in_hour;
            Sun.position = calcSkyObjPos(x);
            Sun_obj.localPosition = Sun.position;
        }
        Moon_obj.gameObject.SetActive(Moon.enabled);
        // Stars are shown and played only with the moon.
        Stars_particle.gameObject.SetActive(Moon.enabled);
        if(Moon.enabled){
            Stars_particle.Play();
        }else{
            Stars_particle.Stop();
        }
        Sun_obj.gameObject.SetActive(Sun.enabled);
    }

    /// <summary>
    /// Checked in order on hour + minutes. Anything that matches no range, including 21.5 to 4.5,
    /// is Night.
    /// </summary>
    public TimePeriod GetTimePeriod(float hour, float minutes){
        // Expects minutes as a fraction of an hour: 20:30 arrives as 20 + 0.5 = 20.5, which is
        // Twilight.
        hour += minutes;
        if(hour >= EarlyInTheMorning.start && hour < EarlyInTheMorning.end){
            return TimePeriod.EarlyInTheMorning;
        }
        if(hour >= Morning.start && hour < Morning.end){
            return TimePeriod.Morning;
        }
        if(hour >= Day.start && hour < Day.end){
            return TimePeriod.Day; 
        }
        if(hour >= Evening.start && hour < Evening.end){
            return TimePeriod.Evening;
        }
        if(hour >= Twilight.start && hour < Twilight.end){
            return TimePeriod.Twilight;
        }
        return TimePeriod.Night;
    }

    /// <summary>
    /// Stores a computed position together with the visibility flag that SetSkyObjectsPos sets each
    /// time it runs.
    /// </summary>
    [Serializable]
    public struct SkyObject{
        public Vector2 position;
        public bool enabled;
    }
}
