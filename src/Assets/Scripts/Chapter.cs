/*
 * Serializable chapter data: localization keys, scene file name, missions, completion flag, gang
 * and parkour starting values and increments for akce and exper rewards, and a parkour count.
 */
using UnityEngine;

[System.Serializable]
public class Chapter
{
    public string nameKey;
    public string descriptionKey;
    public string sceneFileName;
    public Mission[] missions;
    public bool isCompleted;

    public int gangRewardAkceStart = 50;
    public int gangRewardAkceIncrease = 5;
    public int parkourRewardAkceStart = 25;
    public int parkourRewardAkceIncrease = 2;

    public int gangRewardExperStart = 4;
    public int gangRewardExperIncrease = 1;
    public int parkourRewardExperStart = 8;
    public int parkourRewardExperIncrease = 2;

    public int parkoursInThisChapter = 7;

}
