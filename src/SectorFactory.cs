/*
 * Builds sectors, which are lists of platforms laid end to end, from a pool of deactivated
 * platform objects found in the scene at startup. Each public builder first resets per-sector
 * state in InitialSettings, then requests inactive platforms by type, skin and location.
 * PositionatePlatform places each one right after lastPlatform, and for gaps PositionateGap moves
 * the second gap platform. The last platform's height is kept in initY so the next sector starts
 * at that height, and a platform counts as free exactly while its GameObject is inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectorFactory : MonoBehaviour {

	public enum Type {
		TransitionNormal,
		TransitionGap,
		UnionOpen,
		UnionCloseGap,
		UnionCloseNormal,
		Flat,
		Coins
	}

    private List<Platform> platforms = new List<Platform>();

    public int platformPool = 15;
    /// <summary>
    /// Number of iterations in GetRandomSector; a gap iteration adds two platforms.
    /// </summary>
    private int platformsCountDefault = 10;

    private Platform[] modelPlatforms;
    public Gameplay gameplay;
	public GameCamera gameCamera;
    private DifficultSetting difficultSetting;

    private Platform lastPlatform;
    private float initY;
    private float groundLimitY;
    private float z;
	private float minY;
	private float maxY;

    void Awake()
    {
        InitPlatforms();
		minY = 0;
		// Highest y a gap may move a platform to outside transition locations: 40% of the screen
		// height, so a height of 100 gives 40.
		maxY = gameCamera.GetScreenSize().height * 0.4f;
        initY = minY;
    }

    public void Reset()
    {
        // Makes the next sector start back at the lowest height instead of the previous sector's
        // end height.
        initY = minY;
    }

    private void InitPlatforms()
    {
        //retrieve all model platforms
        modelPlatforms = FindObjectsOfType(typeof(Platform)) as Platform[];

        // FindObjectsOfType only returns active objects, so models must be active at Awake. Each
        // model joins the pool and is deactivated, and non-Union models also get platformPool
        // clones under the same parent. With the default 15, each type, skin and location has 16
        // instances, while a Union has only its model.
        foreach (Platform p in modelPlatforms)
        {
            //insert into the list
            platforms.Add(p);
            p.gameObject.SetActive(false);

            //generate all platforms needed
            if (p.type != Platform.Type.Union)
            {
                for (int i = 0; i < platformPool; i++)
                {
                    Platform platform = Instantiate(p, Vector3.zero, Quaternion.identity) as Platform;
                    platform.gameObject.SetActive(false);
                    platform.transform.parent = p.transform.parent;
                    platform.transform.localPosition = p.transform.localPosition;
                    platforms.Add(platform);
                }
            }
        }
    }

    private Platform GetInactivePlatform(Platform.Type type)
    {
        float yPosition = initY;
        if (lastPlatform)
            yPosition = lastPlatform.transform.position.y;

        // The skin follows the height of the previous platform, or initY at sector start: below
        // groundLimitY it is Ground, otherwise Air.
        Platform.Skin skin = yPosition < groundLimitY ? Platform.Skin.Ground : Platform.Skin.Air;
        return GetInactivePlatform(type, skin);
    }
    private Platform GetInactivePlatform(Platform.Type type, Platform.Skin skin)
    {
        return GetInactivePlatform(type, skin, gameplay.CurrentLocationType);
    }
    /// <summary>
    /// Scans the pool in order and returns the first inactive entry matching all three keys;
    /// Transition locations always use the Ground skin. If nothing matches, the assert fires and
    /// null is returned.
    /// </summary>
    private Platform GetInactivePlatform(Platform.Type type, Platform.Skin skin, Location.Type location)
    {
        // if we need a transition and we want to create another one then force it as ground
        if (location == Location.Type.Transition)
        {
            skin = Platform.Skin.Ground;
        }

        //check all the platforms and return the first inactive of this type
        foreach (Platform p in platforms)
        {
            if (p.gameObject.activeSelf == false && type == p.type && skin == p.skin && location == p.location)
            {
                return p;
            }
        }

        //this shouldn't happen ever, it means out of pool of platforms
        DebugUtils.Assert(false, "SectorFactory, pool is no enough: Platform.Type type: " + type + " skin: " + skin + " location: " + location);
        return null;
    }


    private void InitialSettings()
    {
        // With lastPlatform cleared, the sector's first platform sits at x 0 and y initY, and z
        // restarts so local depth counts from 1 again.
        lastPlatform = null;
        z = 0;
        difficultSetting = gameplay.GetCurrentDifficultSetting();

        // take the skin just to set the ground limit sorting
        Platform ground = GetModelPlatform(Platform.Type.Normal, Platform.Skin.Ground);
        // groundLimitY is half the untrimmed height of the current location's Normal Ground model,
        // or 0 if no such model exists.
        groundLimitY = 0f;
        if (ground)
            groundLimitY = ground.GetComponent<tk2dSprite>().GetUntrimmedBounds().extents.y;
    }

    public List<Platform> GetRandomSector()
    {
        List<Platform> sector = new List<Platform>();

        InitialSettings();

        // Gaps only follow Normal platforms and a Normal always follows a gap, so ten iterations
        // give 10 to 15 platforms. At most, a gap on every even iteration adds five gaps of two
        // plus five normals.
        for (int i=0; i< platformsCountDefault; i++)
        {
            Platform.Type type = GetNextRandomPlatformType();

            if (type == Platform.Type.Gap)
            {
                //it returns 2 platforms
                List<Platform> gap = CreateRandomGap();
                foreach (Platform p in gap)
                {
                    sector.Add(p);
                }
            }
            else
            { 
                Platform platform = CreateSinglePlatform();
                sector.Add(platform);
                lastPlatform = platform;
            }
        }

        // The next sector's first platform starts from this height.
        initY = lastPlatform.transform.position.y;

        return sector;
    }

    public List<Platform> GetSectorWithPattern(Pattern pattern)
    {
        List<Platform> sector = new List<Platform>();

        InitialSettings();

        PatternPart[] parts = pattern.Parts;
        int count = parts.Length;
        // There is one iteration per pattern part. Gap parts use the pattern's closeness,
        // direction and distance instead of random values, and every other part type becomes a
        // Normal platform.
        for (int i = 0; i < count; i++)
        {
            PatternPart part = parts[i];

            if (part.type == Platform.Type.Gap)
            {
                //it returns 2 platforms
                List<Platform> gap = CreateGap(part.isClose, part.isUp, part.gapDistance);
                foreach (Platform p in gap)
                {
                    sector.Add(p);
                }
            }
            else
            {
                Platform platform = CreateSinglePlatform();
                sector.Add(platform);
                lastPlatform = platform;
            }
        }

        initY = lastPlatform.transform.position.y;

        return sector;
    }

    /// <summary>
    /// Builds a fixed sector shape; only the Coins case reads distanceX.
    /// </summary>
    public List<Platform> GetSectorOfType(Type type, float distanceX = 0)
    {
		List<Platform> sector = new List<Platform>();

        InitialSettings();

		// create platforms of this sector
		switch(type) {
			case SectorFactory.Type.Coins:
                // The horizontal gap is random within the difficulty limits while the vertical
                // drop is the maximum; isUp false moves the second gap platform down.
                Vector2 distance = new Vector2(Random.Range(difficultSetting.gapRangeMin.x, difficultSetting.gapRangeMax.x), difficultSetting.gapRangeMax.y);
                List<Platform> gap = CreateGap(false, false, distance);
					foreach(Platform p in gap) {
						sector.Add(p);
				}

				Platform platform = CreateSinglePlatform();
				lastPlatform = platform;
				sector.Add(platform);

				// The width is measured once, from the first platform after the gap, and reused
				// for every extra one. Platforms are added until the span from that platform's
				// left edge to the newest right edge reaches distanceX. With width 10, center 100
				// and distanceX 25, the left edge is 95, and extras ending at 115 and 125 stop the
				// loop. A distanceX of 0 adds none.
				float platformWidth = platform.GetComponent<tk2dSprite>().GetBounds().size.x;
				float xLimit = platform.transform.position.x - platformWidth * 0.5f;
				float x=xLimit;
				while(x-xLimit < distanceX) {
					Platform extraPlatform = CreateSinglePlatform();
					sector.Add(extraPlatform);
					lastPlatform = extraPlatform;
					x = extraPlatform.transform.position.x + platformWidth * 0.5f;
				}

				break;
			case SectorFactory.Type.Flat:
			
				for(int i = 0; i < 2; i++) {
					Platform p = CreateSinglePlatform();
					sector.Add(p);
					lastPlatform = p;	
				}		
			
				break;
			
			case SectorFactory.Type.TransitionNormal:
				
				Vector2 gapDistance = new Vector2(Random.Range(difficultSetting.gapRangeMin.x, difficultSetting.gapRangeMax.x), difficultSetting.gapRangeMax.y);
                List<Platform> gap1 = CreateGap(false, false, gapDistance);
				foreach(Platform p in gap1) {
					sector.Add(p);
				}

				// Union models are not cloned, so a union request finds a platform only while the
				// single matching union is inactive.
				Platform union = GetInactivePlatform(Platform.Type.Union, Platform.Skin.Ground, gameplay.CurrentLocationType);
				PositionatePlatform(union);
				union.SetFlipX(false);
				union.gameObject.SetActive(true);
				sector.Add(union);
				lastPlatform = union;

				break;

			case SectorFactory.Type.TransitionGap:

				Platform gap2 = GetInactivePlatform(Platform.Type.Gap);
				PositionatePlatform(gap2);
				// The left gap platform is flipped and the union unflipped, the same flip pair
				// that CreateGap uses.
				gap2.SetFlipX(true);
				gap2.gameObject.SetActive(true);
				sector.Add(gap2);
				lastPlatform = gap2;

				Platform transition = GetInactivePlatform(Platform.Type.Union, Platform.Skin.Ground, gameplay.CurrentLocationType);
				PositionatePlatform(transition);
				transition.SetFlipX(false);
				transition.gameObject.SetActive(true);
				sector.Add(transition);
				lastPlatform = transition;

				// Moves the union right by the minimum horizontal gap and down by the maximum
				// vertical gap, clamped to the allowed height range.
				PositionateGap(transition, false, false, new Vector3(difficultSetting.gapRangeMin.x, difficultSetting.gapRangeMax.y));

				break;

			case SectorFactory.Type.UnionOpen:
				
				Platform union2 = GetInactivePlatform(Platform.Type.Union, Platform.Skin.Ground, gameplay.CurrentLocationType);
				PositionatePlatform(union2);
				union2.SetFlipX(false);
				union2.gameObject.SetActive(true);
				sector.Add(union2);
				lastPlatform = union2;
			
				break;
			
			case SectorFactory.Type.UnionCloseGap:
				
				Platform union3 = GetInactivePlatform(Platform.Type.Union, Platform.Skin.Ground);
				PositionatePlatform(union3);
				union3.SetFlipX(true);
				union3.gameObject.SetActive(true);
				sector.Add(union3);
				lastPlatform = union3;

				Platform gap3 = GetInactivePlatform(Platform.Type.Gap, Platform.Skin.Ground);
				PositionatePlatform(gap3);
				// Here both gap offsets are the difficulty minimums, so the drop is smaller than
				// in the Transition cases.
				PositionateGap(gap3, false, false, new Vector3(difficultSetting.gapRangeMin.x, difficultSetting.gapRangeMin.y));
				gap3.SetFlipX(false);
				gap3.gameObject.SetActive(true);
				sector.Add(gap3);
				lastPlatform = gap3;

				break;

			case SectorFactory.Type.UnionCloseNormal:
				Platform union4 = GetInactivePlatform(Platform.Type.Union, Platform.Skin.Ground);
				PositionatePlatform(union4);
				union4.SetFlipX(true);
				union4.gameObject.SetActive(true);
				sector.Add(union4);
				lastPlatform = union4;

				break;
		}

        initY = lastPlatform.transform.position.y;

        return sector;
    }

    private Platform CreateSinglePlatform()
    {
        // The skin is picked from the previous platform's height by the one-argument
        // GetInactivePlatform.
        Platform platform = GetInactivePlatform(Platform.Type.Normal);
        PositionatePlatform(platform);
        return platform;
    }

    private List<Platform> CreateRandomGap()
    {
        // Float Random.Range includes both limits. The integer roll below makes
        // probabilityOfCloseGap a chance out of 100: a value of 30 accepts rolls 0 to 29 out of 0
        // to 99.
        Vector2 distance = new Vector2(Random.Range(difficultSetting.gapRangeMin.x, difficultSetting.gapRangeMax.x),Random.Range(difficultSetting.gapRangeMin.y, difficultSetting.gapRangeMax.y));

        bool isUp = Random.Range(0,2) == 0;

        bool isClose = Random.Range(0, 100) < difficultSetting.probabilityOfCloseGap;
        if(gameplay.CurrentLocationType == Location.Type.Transition) {
            isClose = false;
        }

        return CreateGap(isClose, isUp , distance);
    }
    private List<Platform> CreateGap(bool isClose, bool isUp, Vector2 distance)
    {
        //create both platforms
        List<Platform> gap = new List<Platform>();

        // Both gap platforms are first placed edge to edge. lastPlatform is therefore the second
        // one when PositionateGap runs, and its y still equals the first one's.
        for (int i=0; i<2; i++)
        {
            Platform platform = GetInactivePlatform(Platform.Type.Gap);
            PositionatePlatform(platform);
            gap.Add(platform);
            lastPlatform = platform;
        }

        gap[0].SetFlipX(true);
        gap[1].SetFlipX(false);

        PositionateGap(gap[1], isClose, isUp, distance);

        Vector3 position = gap[1].transform.position;
        // If the move crossed groundLimitY, the second platform is swapped for a pool platform of
        // the matching skin. That platform takes over the whole world position, including z, and
        // becomes lastPlatform.
        Platform.Skin skin = position.y < groundLimitY ? Platform.Skin.Ground : Platform.Skin.Air;

        //apply skin overriding the current one
        if(gap[1].skin != skin) {
            gap[1].gameObject.SetActive(false);
            gap.RemoveAt(1);

            Platform platform = GetInactivePlatform(Platform.Type.Gap, skin);
            platform.gameObject.SetActive(true);
            platform.transform.position = position;
            
			gap.Add(platform);

            platform.SetFlipX(false);
            lastPlatform = platform;
        }

        return gap;
    }

    private Platform.Type GetNextRandomPlatformType()
    {
		Platform.Type type = Platform.Type.Normal;

        // With no previous platform the choice is Normal. After a Gap it is Normal, so gaps never
        // follow each other, and after a Union the default Normal stays.
        if (lastPlatform)
        {
            if (lastPlatform.type == Platform.Type.Normal)
            {
                //check probability of gap
                int number = Random.Range(0, 100);
                // probabilityOfGap works as a percent because Range(0, 100) returns 0 to 99.
                type = number < difficultSetting.probabilityOfGap ? Platform.Type.Gap : Platform.Type.Normal;
            }
            else if (lastPlatform.type == Platform.Type.Gap)
            {
                type = Platform.Type.Normal;
            }
        }

        return type;
    }

    private void PositionatePlatform(Platform platform)
    {
        tk2dSprite platformSprite = platform.GetComponent<tk2dSprite>();
        tk2dSprite lastPlatformSprite = null;

        Vector3 position = Vector3.zero;

        if (lastPlatform)
        {
            lastPlatformSprite = lastPlatform.GetComponent<tk2dSprite>();
			// Each term is truncated to int before adding, so platforms sit on whole-unit x and
			// abut edge to edge. Last center 10.7, last half-width 3.6 and new half-width 2.4 give
			// 10 + 3 + 2 = 15.
			position.x = (int)lastPlatformSprite.transform.position.x + (int)lastPlatformSprite.GetUntrimmedBounds().extents.x + (int)platformSprite.GetUntrimmedBounds().extents.x;
            position.y = lastPlatform.transform.position.y;
        }
        else
        {
            position.y = initY;
        }

        platform.transform.position = position;
        // z is pre-incremented on every placement, so local depth rises by one with each platform
        // of the sector.
        platform.transform.localPosition = new Vector3(platform.transform.localPosition.x, platform.transform.localPosition.y, z+=1);
        platform.gameObject.SetActive(true);
    }

    private void PositionateGap(Platform platform, bool isClose, bool isUp, Vector2 distance)
    {
        tk2dSprite platformSprite = platform.GetComponent<tk2dSprite>();

        Vector3 position = platform.transform.position;

        bool isTransition = gameplay.CurrentLocationType == Location.Type.Transition;
        // in transition, the platforms must be always down on screen
        float newY = isTransition ? 0 : distance.y;
        // transition platforms always are in the ground
        float ratioMaxY = 0.98f;
        // Outside transitions the platform moves by distance.y within minY to maxY. In transitions
        // the offset is 0 and the ceiling is 98% of groundLimitY, so the height stays below the
        // ground/air split.
        float limitMaxY = isTransition ? groundLimitY * ratioMaxY : maxY;

        position.y = Mathf.Clamp(position.y + newY * (isUp ? 1 : -1), minY, limitMaxY);

        if (isClose)
        {            
            // A close gap overlaps the previous platform by 35% of this platform's width instead
            // of adding distance.x. It also enforces a vertical step of at least the platform's
            // untrimmed height.
            position.x -= platformSprite.GetBounds().size.x * 0.35f;

            float lastPlatformY = lastPlatform.transform.position.y;
            
            float distanceLimit = platformSprite.GetUntrimmedBounds().size.y;
            float distanceY = position.y - lastPlatform.transform.position.y;
            if (Mathf.Abs(distanceY) < distanceLimit)
            {
                // The step goes in the requested direction, or toward the middle if that leaves
                // the range. With minY 0, limit 40, height 8 and last y 36 going up, the step
                // gives 44, which is out of range; since 36 is above the midpoint 20, the result
                // is 28.
                float newDestination = lastPlatformY + (isUp ? distanceLimit : -distanceLimit);
                if (newDestination < minY || newDestination > limitMaxY)
                {
                    float medium = Mathf.Lerp(minY, limitMaxY, 0.5f);
                    newDestination = lastPlatformY + (lastPlatformY < medium ? distanceLimit : -distanceLimit);
                }
                position.y = Mathf.Clamp(newDestination, minY, limitMaxY);
            }

        }
        else
        {
            position.x += distance.x;
        }

        platform.transform.position = position;
    }

    private Platform GetModelPlatform(Platform.Type type, Platform.Skin skin)
    {
        foreach (Platform p in modelPlatforms)
        {
            // Models are matched against the current location, so groundLimitY depends on the
            // gameplay location when the sector is created.
            if (p.type == type && p.skin == skin && p.location == gameplay.CurrentLocationType)
            {
                return p;
            }
        }
        return null;
    }



}
