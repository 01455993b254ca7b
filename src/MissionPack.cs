/*
 * Groups the missions found among its children and counts how many of them are won.
 */
using UnityEngine;

public class MissionPack : MonoBehaviour
{    
    private Mission[] missions;

    void Awake()
    {
        missions = GetComponentsInChildren<Mission>();
    }

    public int GetMissionCount()
    {
        return missions.Length;
    }

    public  int GetMissionCompleteCount()
    {
        int count = 0;
        foreach (Mission mission in missions)
        {
            if (mission.IsWon)
                ++count;
        }
        return count;
    }

    public Mission[] Missions
    {
        get { return missions; }
    }
}
