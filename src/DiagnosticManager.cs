/*
 * Collects diagnostics for a level in one shared object. Callers add damage, guess, word and
 * barrier events and snapshots of enemy lists, and each is appended to its own text buffer as an
 * entry ending in "|". CaptureData writes the level number, every buffer, the caught word and the
 * total damage to a new timestamped log file under the persistent data path. Reset clears the
 * buffers and counters; without it, entries from earlier levels carry into the next file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DiagnosticManager
{
	private int level;
	private int totalDamage;

	private System.Text.StringBuilder barrierTimeline;
    private System.Text.StringBuilder moldiePopulationActive;
    private System.Text.StringBuilder moldiePopulationWaiting;
	private System.Text.StringBuilder wordTimeline;
	private System.Text.StringBuilder guessTimeline;
	private string wordCaught;

	/// <summary>
	/// The constructor is private by default, so only GetInstance creates an object and all callers
	/// share the same buffers.
	/// </summary>
	DiagnosticManager () 
	{
		barrierTimeline = new System.Text.StringBuilder();
		wordTimeline = new System.Text.StringBuilder();
        moldiePopulationActive = new System.Text.StringBuilder();
        moldiePopulationWaiting = new System.Text.StringBuilder();
		guessTimeline = new System.Text.StringBuilder();
	}

	private static DiagnosticManager instance = null;

	/// <summary>
	/// Creates the shared instance on the first call and returns that same object on every later
	/// call.
	/// </summary>
	public static DiagnosticManager GetInstance()
	{
		if( instance == null )
		{
			instance = new DiagnosticManager();
		}
		return instance;
	}

    public void AddDamage(int add)
    {
        totalDamage += add;
    }

	public void AddGuessEvent(float timeStamp, string word)
	{
		// An entry reads like "12.5: word|"; the trailing pipe separates entries so the whole
		// timeline stays on one log line.
		guessTimeline.Append(timeStamp).Append(": ").Append(word).Append("|");
	}

	public void AddWordEvent(float timeStamp, string word)
	{
		wordTimeline.Append(timeStamp).Append(": ").Append(word).Append("|");
	}

	public void AddBarrierEvent(float timeStamp, int damage, int health, MoldieType type)
	{
		// For example, timeStamp 3.2, damage 5, health 40 and a type write "3.2: 5 [40=" followed
		// by the type name and "]|".
		barrierTimeline.Append( timeStamp ).Append(": ").Append(damage).Append(" [").Append(health).Append("=").Append(type).Append("]").Append("|");	
	}

	/// <summary>
	/// Appends every enemy in the list, so repeated calls add snapshots back to back rather than
	/// replacing the earlier one.
	/// </summary>
	public void CaptureMoldieActivePopulation(List<BaseEnemy> moldies)
	{
		for(int i=0; i < moldies.Count; i++ )
		{
			BaseEnemy moldie = moldies[i];
            moldiePopulationActive.Append(moldie.type).Append(" (").Append(moldie.id).Append(") E:").Append(moldie.elite).Append(" H:").Append(moldie.hitPoints).Append("|");
		}
	}

    public void CaptureMoldieIdlePopulation(List<BaseEnemy> moldies)
    {
        for (int i = 0; i < moldies.Count; i++)
        {
            BaseEnemy moldie = moldies[i];
            moldiePopulationWaiting.Append(moldie.type).Append(" (").Append(moldie.id).Append(") E:").Append(moldie.elite).Append(" H:").Append(moldie.hitPoints).Append("|");
        }
    }

	public void CaptureWordCaught(string word)
	{
		wordCaught = word;
	}

    public int TotalDamage
    {
        get
        {
            return totalDamage;
        }
    }

	/// <summary>
	/// This overload always logs the level as failed.
	/// </summary>
	public void CaptureData()
	{
		CaptureData( false );
	}

	public void CaptureData( bool success )
	{
        string status = success ? "Completed" : "Failed";
        
        // get current time stamp
        string timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
		// The stamp has four fractional-second digits, so captures in different ten-thousandths of
		// a second get distinct file names and do not overwrite each other.
		string path = Application.persistentDataPath+"/diagnostics"+timeStamp+".log";

	    // Capturing does not clear any buffer, so Reset is needed before the next level to start a
	    // fresh log.
	    StreamWriter writer = new StreamWriter(path);
		writer.WriteLine("Level " + status + " : " + level);

		writer.WriteLine("Barrier Timeline:");
		writer.WriteLine(barrierTimeline.ToString());

		writer.WriteLine("Word Timeline:");
		writer.WriteLine(wordTimeline.ToString());

		writer.WriteLine("Guess Timeline:");
		writer.WriteLine(guessTimeline.ToString());

		writer.WriteLine("Active Moldie Population:");
        writer.WriteLine(moldiePopulationActive.ToString());

        writer.WriteLine("Idle Moldie Population:");
        writer.WriteLine(moldiePopulationWaiting.ToString());

        writer.WriteLine("Word:");
        // wordCaught is null until CaptureWordCaught runs, and then only an empty line is written.
        writer.WriteLine(wordCaught);

        writer.WriteLine("Total Damage Dealt:");
        writer.WriteLine(totalDamage);
	
	    writer.Close();
	}

	public void Reset()
	{
		level = 0;
		totalDamage = 0;

		// Setting Length to 0 empties each builder while keeping its allocated capacity for reuse.
		barrierTimeline.Length = 0;
        moldiePopulationActive.Length = 0;
        moldiePopulationWaiting.Length = 0;
		wordTimeline.Length = 0;
		guessTimeline.Length = 0;
        wordCaught = null;
	}

	/// <summary>
	/// The level is only set from outside and is printed in the log's header line.
	/// </summary>
	public int Level 
	{
		get{ return level; }
		set{ level = value; }
	}
}
