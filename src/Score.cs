using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to serialize an individual score
/// </summary>
[System.Serializable]
public class Score
{
    // Description of instance variables, each will be set from backend
    public float score;
	/// <summary>
	/// Field names are the JSON keys written by Newtonsoft.Json, both into PlayerPrefs and in the
	/// POST body, so renaming them changes the stored and sent format.
	/// </summary>
	public float playtime;
	public string name;
	public string user_device;

    /// <summary>
    /// Parameter names match the fields apart from case, which Newtonsoft.Json also uses to bind
    /// this constructor when reading a list.
    /// </summary>
    public Score(float score, float playTime, string name, string userDevice)
	{
		this.score = score;
		this.playtime = playTime;
		this.name = name;
		this.user_device = userDevice;
	}

    /// <summary>
    /// Returns score for this particular instance 
    /// </summary>
    /// <returns>score value</returns>
	public float GetScore()
    {
		return score;
    }

    /// <summary>
    /// Returns play time for this particular instance 
    /// </summary>
    /// <returns>play time value</returns>
	public float GetPlayTime()
    {
		return playtime;
    }

	/// <summary>
	/// Returns name for this particular instance 
	/// </summary>
	/// <returns>name value</returns>
	public string GetName()
    {
		return name;
    }

    /// <summary>
    /// Returns the user device value for this particular instance of a score
    /// </summary>
    /// <returns>user device</returns>
	public string GetUserDevice()
    {
		return user_device;
    }
}

/// <summary>
/// Used to serialize a collection of scores
/// </summary>
[System.Serializable]
public class ScoreCollection
{
	/// <summary>
	/// Wraps a list of scores for serialization.
	/// </summary>
	public List<Score> scores;
}
