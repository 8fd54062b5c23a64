using System;
using UnityEngine;

/// <summary>
/// Asks the device's location service for a fix.
/// </summary>
public class LocationManager : MonoBehaviour
{
	[Serializable]
	public struct LocationData
	{
		public float lat;
		public float lon;
	}

	public static LocationManager Instance;

	/// <summary>
	/// True only when the last GetLocation found the service running.
	/// </summary>
	public bool Actual_data;

	void Awake()
	{
		Instance = this;
	}

	public LocationData GetLocation()
	{
		LocationData data = new LocationData();
		Input.location.Start();
		Actual_data = Input.location.status == LocationServiceStatus.Running;
		if(Actual_data)
		{
			data.lat = Input.location.lastData.latitude;
			data.lon = Input.location.lastData.longitude;
		}
		return data;
	}
}
