using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The circuits, read from Resources/tracks.txt: one "name,moneyToUnlock" line a circuit, in idtrack
/// order. purchased comes from PlayerData at each call.
/// </summary>
public class QueryTracks
{
	private List<string[]> _rows;

	public QueryTracks(List<string[]> rows)
	{
		_rows = rows;
	}

	public List<TracksTags> getAllSpecTrack()
	{
		List<TracksTags> tracks = new List<TracksTags>();
		for (int idtrack = 0; idtrack < _rows.Count; idtrack++)
		{
			tracks.Add(new TracksTags { idtrack = idtrack, name = _rows[idtrack][0], moneyToUnlock = int.Parse(_rows[idtrack][1]), purchased = PlayerData.Instance.isTrackUnlocked(idtrack) ? 1 : 0 });
		}
		return tracks;
	}
}
