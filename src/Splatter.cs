/*
 * Stores splatter marks with their creation times in a single shared Splatters instance. Load and
 * Save read and write it as JSON through SavedData under a fixed key. AgeSplatters fades each mark
 * by its age and drops faint ones. AddSplatter caps the list by removing the oldest mark first.
 */
using System;
using JsonFx.Json;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

// ------------------------------------------------------------------------------------------------

public class Splatter {
	public float x;
	public float y;
	public float rotation;
	public float size;
	public float alpha;
	public int type;
	/// <summary>
	/// Read by AgeSplatters to work out how faded the mark is.
	/// </summary>
	public DateTime createdOn;
}

// ------------------------------------------------------------------------------------------------

public class Splatters {
	/// <summary>
	/// Created lazily by the instance getter; Load and Reset replace it.
	/// </summary>
	private static Splatters _instance;
	private const string _key = "Splatters";
	public List<Splatter> splatters = new List<Splatter>();
	
	public void Load() {
		SavedData d = SavedData.Load(_key);
		if (d != null) {
			try {
				JsonReaderSettings s = new JsonReaderSettings();
				// The DateTime converter lets createdOn survive the JSON round trip.
				s.AddTypeConverter(new DateTimeConverter());
				JsonReader r = new JsonReader(d.decryptedData, s);
				_instance = r.Deserialize<Splatters>();
			} catch (Exception e) {
				Debug.Log("" + e);
				_instance = new Splatters();
			}
		} else {
			_instance = new Splatters();
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Save() {
		StringBuilder b = new StringBuilder();
		JsonWriterSettings s = new JsonWriterSettings();
		s.AddTypeConverter(new DateTimeConverter());
		JsonWriter w = new JsonWriter(b, s);
		// Writes the shared instance, not necessarily the object Save was called on.
		w.Write(_instance);
		SavedData.Save(b.ToString(), _key);
	}
	
	// --------------------------------------------------------------------------------------------

	public void Reset() {
		_instance = new Splatters();
		Save();
	}
	
	// --------------------------------------------------------------------------------------------

	public void AgeSplatters() {
		// Marks fade out over 1800 seconds at high quality and 300 otherwise.
		float maxAge = Settings.instance.qualityLevel == QualityLevel.High ? 1800f : 300f;
		// Iterating backward keeps removals from skipping the next element.
		for (int i = splatters.Count - 1; i >= 0;  i--) {
			Splatter s = splatters[i];
			double diff = (DateTime.Now - s.createdOn).TotalSeconds;
			float age = (float) (diff / maxAge);
			age = Mathf.Clamp01(age);
			age = NMMath.EaseInCubic(age);
			// Alpha runs from 0.7 for a new mark to 0 at maxAge; marks below 0.1 are removed.
			s.alpha = NMMath.Lerp(0.7f, 0, age);
			if (s.alpha < 0.1f) {
				splatters.Remove(s);
			}
		}
	}
	
	// --------------------------------------------------------------------------------------------

	public void AddSplatter(float x, float y, float rotation, float size, float alpha, int type) {
		// When the count is over 1000 the oldest mark goes first, so the list tops out at 1001.
		if (splatters.Count > 1000) RemoveOldestSplatter();
		Splatter s = new Splatter();
		s.x = x;
		s.y = y;
		s.rotation = rotation;
		s.size = size;
		s.type = type;
		s.alpha = alpha;
		s.createdOn = DateTime.Now;
		splatters.Add(s);
	}
	
	// --------------------------------------------------------------------------------------------

	private void RemoveOldestSplatter() {
		// Linear scan for the earliest createdOn; ties keep the one earlier in the list.
		if (splatters.Count <= 0) return;
		Splatter toRemove = splatters[0];
		foreach (Splatter s in splatters) {
			if (s.createdOn < toRemove.createdOn) {
				toRemove = s;
			}
		}
		splatters.Remove(toRemove);
	}
	
	// ============================================================================================
	// ACCESSORS
	// --------------------------------------------------------------------------------------------

	public static Splatters instance {
		get {
			if (_instance == null) {
				_instance = new Splatters();
			}
			return _instance;
		}
	}
}
