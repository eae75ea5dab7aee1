/*
 * Serializable data for a staged object: each stage carries price, income, required workers, work
 * time, an optional completion sprite and an interaction, and the config keeps a 1-based pointer
 * to the current stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	[Serializable]
	public class Stage
    {
    	public string StageName;

    	[Header("Price & Income")]
    	public StagePrice Price;
        public StageIncom Incom;

    	[Header("Workers")]
    	public List<RequiredWorker> RequiredWorkers;
		public float WorkTime;

        [Header("Stage Sprite")]
        [Tooltip("If set, this sprite would be set after stage completion")]
        public Sprite StageSprite;

        [Header("Interaction")]
    	public Interaction interaction;
    }

    [Serializable]
    public class CObjectConfig
    {
    	/// <summary>
    	/// One-based: 1 is stages[0], and 0 or anything past the count makes GetCurrentStage return
    	/// null.
    	/// </summary>
    	public int current_stage = 1;
    	public List<Stage> stages = new List<Stage> { new Stage() };
        public UnityEvent DefaultInteraction;

    	public Stage GetStageByName(string _name)
    	{
    		// Returns the first stage with a matching name, or null if none match.
    		return stages.Find(stage => stage.StageName == _name);
    	}

    	public void SetStageByName(string _name)
    	{
    		int index = stages.FindIndex(stage => stage.StageName == _name);
    		// An unknown name leaves the current stage unchanged.
    		if (index >= 0)
    			current_stage = index + 1;
    	}

    	public Stage GetCurrentStage()
    	{
    		return (current_stage > 0 && current_stage <= stages.Count) ? stages[current_stage - 1] : null;
    	}
    }
}
