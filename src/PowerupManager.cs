/*
 * Spawns one child powerup at a time once the player has covered a random distance. Update adds
 * meters only while in game, unpaused and with no powerup active on the player. Crossing the
 * threshold picks a random child, or the cheat-selected type, and spawns it only when every child
 * is inactive; a spawn then clears the distance and draws a new threshold.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour {

	private Powerup[] powerups;
	public Gameplay gameplay;

	public int distanceRangeMin = 1000;
	public int distanceRangeMax = 2000;

	private float distance;
	private float distanceToSpawnPowerup;

	void Awake() {
		powerups = GetComponentsInChildren<Powerup>();
	}

    void Start()
    {
        ResetDistances();
    }

	private void ResetDistances() {
		distance = 0;
		// Integer Random.Range excludes the max, so with the defaults the threshold is a whole
		// number from 1000 to 1999.
		distanceToSpawnPowerup = Random.Range(distanceRangeMin, distanceRangeMax);
	}

    void Update()
    {
        if(gameplay.IsPaused)
            return;
        if (gameplay.GetState() == Gameplay.State.Ingame)
        {
            if (!gameplay.CurrentPlayer.PowerupActive)
            {
                distance += gameplay.CurrentPlayer.GetMovedDistance() * Settings.POINTS_TO_METERS;

                if (distance > distanceToSpawnPowerup)
                {
                    SpawnRandomPowerup ();
                }
            }
        }
    }

	public void Reset() {
		foreach (Powerup p in powerups) {
			p.Reset ();
		}
	}

	public void TranslateAllPlatforms(float x, float y, float z) {		
		foreach(Powerup p in powerups) {
			p.transform.position = p.transform.position + new Vector3(x,y,z);
		}
	}

	public void SpawnRandomPowerup() {	
		if(Settings.cheats.testPowerup != Powerup.Type.None) {
			SpawnPowerup(Settings.cheats.testPowerup);
		} else {
			int rand = UnityEngine.Random.Range(0,powerups.Length);
			SpawnPowerup(powerups[rand]);
		}
	}

	private void SpawnPowerup(Powerup.Type type) {
		Powerup p = GetPowerup(type);
		SpawnPowerup(p);
	}

	private void SpawnPowerup(Powerup powerup) {		
		// While any powerup is still active nothing spawns and the distance is not cleared, so
		// every later frame past the threshold tries again.
		if(isAllPowerUpsInactive() == false) {
			return;
		}
		powerup.Spawn();
		ResetDistances();
	}

	private Powerup GetPowerup(Powerup.Type type) {
		foreach(Powerup p in powerups) {
			if(p.type == type) {
				return p;
			}
		}
		return null;
	}

	private bool isAllPowerUpsInactive() {
		bool allInactive = true;
		foreach(Powerup p in powerups) {
			if(p.GetState() != Powerup.State.Inactive) {
				allInactive = false;
			}
		}
		return allInactive;
	}
}
