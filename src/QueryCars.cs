using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The car catalogue, read from Resources/cars.txt: one "key,model,power,rpm,topspeed,tiretype" line a
/// car, in idcar order. purchased comes from PlayerData at each call.
/// </summary>
public class QueryCars
{
	public enum infotype { power, rpm, speed }

	private List<string[]> _rows;

	public QueryCars(List<string[]> rows)
	{
		_rows = rows;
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
		int idcar = _rows.FindIndex(row => row[0] == key);
		return (idcar < 0) ? null : toCarsTags(idcar);
	}

	public List<CarsTags> getAllSpecCar()
	{
		List<CarsTags> cars = new List<CarsTags>();
		for (int idcar = 0; idcar < _rows.Count; idcar++)
		{
			cars.Add(toCarsTags(idcar));
		}
		return cars;
	}

	private CarsTags toCarsTags(int idcar)
	{
		string[] row = _rows[idcar];
		return new CarsTags { idcar = idcar, model = row[1], power = int.Parse(row[2]), rpm = int.Parse(row[3]), topspeed = int.Parse(row[4]), tiretype = row[5], purchased = PlayerData.Instance.isCarUnlocked(idcar) ? 1 : 0 };
	}
}
