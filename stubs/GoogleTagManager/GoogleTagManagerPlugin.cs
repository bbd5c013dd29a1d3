// Stand-in for the remote-config service's plugin: reads the container, a JSON object of key to
// value, from the file that the GTM_CONTAINER setting names, on every call.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;

public class GoogleTagManagerPlugin : Singleton<GoogleTagManagerPlugin>
{
	public string GetString(string key, bool debug)
	{
		JsonElement value;
		if (!TryRead(key, out value))
			return "";
		return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
	}

	public int GetInt(string key, bool debug)
	{
		int result;
		return int.TryParse(GetString(key, debug), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
	}

	public float GetFloat(string key, bool debug)
	{
		float result;
		return float.TryParse(GetString(key, debug), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
	}

	public bool GetBool(string key, bool debug)
	{
		bool result;
		return bool.TryParse(GetString(key, debug), out result) && result;
	}

	private static bool TryRead(string key, out JsonElement value)
	{
		value = default(JsonElement);
		string path = Environment.GetEnvironmentVariable("GTM_CONTAINER");
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return false;
		using (JsonDocument container = JsonDocument.Parse(File.ReadAllText(path)))
		{
			if (!container.RootElement.TryGetProperty(key, out value))
				return false;
			value = value.Clone();
			return true;
		}
	}
}
