using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps sectors from the SectorFactory built two screens ahead of the camera and fills them with
/// coins, obstacles and decorations; platforms behind the camera go back to the factory's pool.
/// </summary>
public class PlatformManager : MonoBehaviour {

	public Gameplay gameplay;
	public GameCamera gameCamera;
	public int obstaclePool = 3;

	private SectorFactory sectorFactory;
	private ObstacleManager obstacleManager;
	private DecorationSpawner decorationSpawner;
	private DecorationManager decorationManager;

	private List<Platform> platforms = new List<Platform>();
	private List<Obstacle> obstacles = new List<Obstacle>();
	private Pattern[] patterns;
	private Platform lastPlatform;

	void Awake() {
		sectorFactory = FindObjectOfType(typeof(SectorFactory)) as SectorFactory;
		obstacleManager = FindObjectOfType(typeof(ObstacleManager)) as ObstacleManager;
		decorationSpawner = FindObjectOfType(typeof(DecorationSpawner)) as DecorationSpawner;
		decorationManager = FindObjectOfType(typeof(DecorationManager)) as DecorationManager;
		patterns = FindObjectsOfType(typeof(Pattern)) as Pattern[];
	}

	void Start() {
		InitObstacles();
		Reset();
	}

	/// <summary>
	/// Every Obstacle in the scene counts as a model and gets obstaclePool copies; a free obstacle
	/// is an inactive one. Gathered in Start, once every obstacle has set its type in Awake.
	/// </summary>
	private void InitObstacles() {
		Obstacle[] models = FindObjectsOfType(typeof(Obstacle)) as Obstacle[];
		foreach (Obstacle o in models) {
			obstacles.Add(o);
			for (int i = 0; i < obstaclePool; i++) {
				Obstacle obstacle = Instantiate(o, Vector3.zero, Quaternion.identity) as Obstacle;
				obstacle.transform.parent = o.transform.parent;
				obstacle.gameObject.SetActive(false);
				obstacles.Add(obstacle);
			}
			o.gameObject.SetActive(false);
		}
	}

	void Update() {
		float cameraX = gameCamera.transform.position.x;

		for (int i = platforms.Count - 1; i >= 0; i--) {
			if (GetRightX(platforms[i]) < cameraX) {
				platforms[i].gameObject.SetActive(false);
				platforms.RemoveAt(i);
			}
		}

		while (GetLastPlatformPosition().x < cameraX + gameCamera.GetScreenSize().width * 2) {
			AddNextSector();
		}
	}

	/// <summary>
	/// The tunnel's exit comes first once the Transition is ready to end; out of play only flat
	/// ground is built, so the player running behind the menus or in the tutorial never falls.
	/// </summary>
	private void AddNextSector() {
		DifficultSetting difficultSetting = gameplay.GetCurrentDifficultSetting();
		Transition transition = gameplay.GetLocation(Location.Type.Transition) as Transition;
		CoinsPattern coinsPattern = null;
		List<Platform> sector;

		if (gameplay.CurrentLocationType == Location.Type.Transition && transition.IsReadyForEnd()) {
			sector = sectorFactory.GetSectorOfType(gameplay.GetCurrentLocation().exitTransitionPattern);
		} else if (gameplay.GetState() != Gameplay.State.Ingame) {
			sector = sectorFactory.GetSectorOfType(SectorFactory.Type.Flat);
		} else if (Random.Range(0, 100) < difficultSetting.probabilitySpecialPattern) {
			sector = sectorFactory.GetSectorWithPattern(patterns[Random.Range(0, patterns.Length)]);
		} else {
			if (Random.Range(0, 100) < difficultSetting.probabilityCoinSector) {
				coinsPattern = gameplay.TriggerCoinPattern();
			}
			sector = coinsPattern ? sectorFactory.GetSectorOfType(SectorFactory.Type.Coins, coinsPattern.Width) : sectorFactory.GetRandomSector();
		}

		AddSector(sector);

		// The coins go over the flat part, from the left edge of its first platform.
		if (coinsPattern) {
			Platform platform = sector.Find(p => p.type == Platform.Type.Normal);
			coinsPattern.Place(platform.transform.position.x - platform.GetComponent<tk2dSprite>().GetBounds().extents.x, platform.collider.bounds.max.y);
		}
	}

	private void AddSector(List<Platform> sector) {
		PlaceSector(sector);
		PlaceObstacles(sector);
		decorationManager.AddDecorations(decorationSpawner.GetDecorationsBySector(sector));
	}

	/// <summary>
	/// The factory builds every sector from x = 0, so the whole sector is moved to start at the end
	/// of the last platform, or at the camera's x when there is none.
	/// </summary>
	private void PlaceSector(List<Platform> sector) {
		float startX = lastPlatform ? GetLastPlatformPosition().x : gameCamera.transform.position.x;
		Platform first = sector[0];
		float shiftX = startX + first.GetComponent<tk2dSprite>().GetBounds().extents.x - first.transform.position.x;

		foreach (Platform p in sector) {
			p.transform.Translate(shiftX, 0, 0);
			platforms.Add(p);
		}
		lastPlatform = sector[sector.Count - 1];
	}

	/// <summary>
	/// In play the difficulty's counts of enemies, vehicles and zombies go on distinct normal
	/// platforms; the tutorial gets zombies only.
	/// </summary>
	private void PlaceObstacles(List<Platform> sector) {
		List<Platform> freePlatforms = sector.FindAll(p => p.type == Platform.Type.Normal);
		List<Obstacle> placed = new List<Obstacle>();
		DifficultSetting difficultSetting = gameplay.GetCurrentDifficultSetting();
		bool isIngame = gameplay.GetState() == Gameplay.State.Ingame;
		int vehicleTypeCount = gameplay.GetCurrentLocation().VehicleTypeCount;

		for (int i = 0; isIngame && i < difficultSetting.enemiesCountPerSector; i++) {
			PlaceObstacle(GetFreeObstacle(Obstacle.Type.Enemy, -1), freePlatforms, placed);
		}
		for (int i = 0; isIngame && i < difficultSetting.obstaclesCountPerSector; i++) {
			PlaceObstacle(GetFreeObstacle(Obstacle.Type.Vehicle, Random.Range(0, vehicleTypeCount)), freePlatforms, placed);
		}
		if (isIngame || gameplay.GetState() == Gameplay.State.Tutorial) {
			for (int i = 0; i < difficultSetting.zombiesCountPerSector; i++) {
				PlaceObstacle(GetFreeObstacle(Obstacle.Type.Zombie, -1), freePlatforms, placed);
			}
		}

		obstacleManager.AddObstacles(placed);
	}

	private void PlaceObstacle(Obstacle obstacle, List<Platform> freePlatforms, List<Obstacle> placed) {
		if (!obstacle || freePlatforms.Count == 0) {
			return;
		}

		Platform platform = freePlatforms[Random.Range(0, freePlatforms.Count)];
		freePlatforms.Remove(platform);

		// Stands on the platform's top: the obstacle's collider bottom meets the platform's.
		obstacle.gameObject.SetActive(true);
		float top = platform.collider.bounds.max.y;
		obstacle.transform.position = new Vector3(platform.transform.position.x, top, obstacle.transform.position.z);
		obstacle.transform.Translate(0, top - obstacle.collider.bounds.min.y, 0);
		obstacle.Reset();
		placed.Add(obstacle);
	}

	/// <summary>
	/// A random inactive obstacle of this type and the current location; id -1 takes any id.
	/// </summary>
	private Obstacle GetFreeObstacle(Obstacle.Type type, int id) {
		List<Obstacle> free = obstacles.FindAll(o => !o.gameObject.activeSelf && o.type == type && o.location == gameplay.CurrentLocationType && (id < 0 || o.id == id));
		return free.Count > 0 ? free[Random.Range(0, free.Count)] : null;
	}

	/// <summary>
	/// Appends the current location's enter sector at once: Transition.Begin places its gate at
	/// GetLastPlatformPosition() right after this.
	/// </summary>
	public void SetTransitionSector() {
		AddSector(sectorFactory.GetSectorOfType(gameplay.GetCurrentLocation().enterTransitionPattern));
	}

	public Vector3 GetLastPlatformPosition() {
		return new Vector3(GetRightX(lastPlatform), lastPlatform.transform.position.y, lastPlatform.transform.position.z);
	}

	private float GetRightX(Platform platform) {
		return platform.transform.position.x + platform.GetComponent<tk2dSprite>().GetBounds().extents.x;
	}

	public Platform getNearestPlatform(Vector3 position) {
		Platform nearest = null;
		foreach (Platform p in platforms) {
			if (!nearest || Mathf.Abs(p.transform.position.x - position.x) < Mathf.Abs(nearest.transform.position.x - position.x)) {
				nearest = p;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Clears every platform and lays flat ground from the camera's x under the player's start.
	/// </summary>
	public void Reset() {
		foreach (Platform p in platforms) {
			p.gameObject.SetActive(false);
		}
		platforms.Clear();
		lastPlatform = null;

		sectorFactory.Reset();
		PlaceSector(sectorFactory.GetSectorOfType(SectorFactory.Type.Flat));
	}

	public void TranslateAllPlatforms(float x, float y, float z) {
		foreach (Platform p in platforms) {
			p.transform.Translate(x, y, z);
		}
	}
}
