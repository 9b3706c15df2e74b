using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The car catalogue, read from Resources/cars.txt: one "key,model,power,rpm,topspeed,tiretype" line a
/// car, in idcar order. purchased comes from PlayerData at each call.
/// </summary>
public class QueryCars
{
	public enum infotype { power, rpm, speed }

	private List<string[]> _rows = new List<string[]>();

	public QueryCars(string text)
	{
		foreach (string line in text.Split('\n'))
		{
			if (line.Trim() != string.Empty) _rows.Add(line.Trim().Split(','));
		}
	}

	public int getMaxValue(infotype type)
	{
		int max = 0;
		foreach (CarsTags car in getAllSpecCar())
		{
			int value = (type == infotype.power) ? car.power : (type == infotype.rpm) ? car.rpm : car.topspeed;
			if (value > max) max = value;
		}
		return max;
	}

	/// <summary>
	/// A new CarsTags on every call; null for an unknown key.
	/// </summary>
	public CarsTags getSpecCar(string key)
	{
		foreach (string[] row in _rows)
		{
			if (row[0] == key) return toCarsTags(row);
		}
		return null;
	}

	public List<CarsTags> getAllSpecCar()
	{
		return _rows.ConvertAll(toCarsTags);
	}

	private CarsTags toCarsTags(string[] row)
	{
		int idcar = _rows.IndexOf(row);
		return new CarsTags { idcar = idcar, model = row[1], power = int.Parse(row[2]), rpm = int.Parse(row[3]), topspeed = int.Parse(row[4]), tiretype = row[5], purchased = PlayerData.Instance.isCarUnlocked(idcar) ? 1 : 0 };
	}
}
