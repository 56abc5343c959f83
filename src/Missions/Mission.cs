/*
 * Plain serializable record of a mission's strings, completion flag, required counts and rewards;
 * only the rewards have nonzero defaults.
 */
using System;

[Serializable]
public class Mission
{
    public string nameKey;       
    public string descriptionKey;

    public string sceneFile;
    public bool isCompleted;


    public int requiredGangsCleared;
    public int requiredParkoursDone;
    public int requiredIntel;

    public int rewardAkce = 100;
    public int rewardExper = 4; 
}
