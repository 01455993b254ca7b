/*
 * Holds the obstacles handed over by other code. On each unpaused frame it removes one obstacle
 * that is inactive or whose right edge has passed left of the camera, crediting avoid or jump
 * counters unless the player is riding the bondi. Reset deactivates and drops all of them, and
 * TranslateAllPlatforms moves them when the world is shifted back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleManager : MonoBehaviour
{
    private List<Obstacle> obstacles = new List<Obstacle>();
    public Gameplay gameplay;
    public GameCamera gameCamera;

	void Awake()
	{
	}

    public void AddObstacles(List<Obstacle> obstaclesToAdd)
    {
        foreach (Obstacle obstacle in obstaclesToAdd)
            obstacles.Add(obstacle);
    }

    public void Reset()
    {
        foreach (Obstacle obstacle in obstacles)
            obstacle.gameObject.SetActive(false);
        obstacles.Clear();
    }

    private void Update()
    {
        if (gameplay.IsPaused)
            return;

        float minX = gameCamera.transform.position.x;

        Obstacle outOfScreenObstacle = null;
        // Only the last qualifying obstacle in list order is removed per frame; others wait for
        // later frames.
        foreach (Obstacle obstacle in obstacles)
        {
            BoxCollider boxCollider = obstacle.GetComponent<BoxCollider>();
            tk2dSprite sprite = obstacle.GetComponent<tk2dSprite>();
            // With a tk2dSprite, the right edge is the position plus the bounds extents: x 10 with
            // extents 1.5 gives 11.5. Without one, it is the position plus twice the collider's
            // width.
            float rightX = obstacle.transform.position.x + (boxCollider.size.x * 2);
            if(sprite)
                rightX = obstacle.transform.position.x + sprite.GetBounds().extents.x;
            if (!obstacle.gameObject.activeSelf || rightX < minX)
            {
                outOfScreenObstacle = obstacle;
            }
        }

        if (outOfScreenObstacle)
        {
            // While riding the bondi, obstacles are removed without any credit.
            if (gameplay.CurrentPlayer.GetState() != Player.State.InBondi) 
            {
                if (outOfScreenObstacle.type == Obstacle.Type.Vehicle)
                {
                    Vehicle vehicle = outOfScreenObstacle.GetComponent<Vehicle>();
                    // An untouched vehicle counts as a jumped obstacle, and City vehicles also
                    // count as jumped cars.
                    if (!vehicle.HasBeenTouched)
                    {
                        Tracking.obstaclesSingle++;
                        Tracking.obstaclesGeneral++;
                        if(outOfScreenObstacle.location == Location.Type.City) {
                            Tracking.carsSingle++;
                        }
                    }
                }
                else if (outOfScreenObstacle.type == Obstacle.Type.Enemy)
                {
                    Enemy enemy = outOfScreenObstacle.GetComponent<Enemy>();
                    if (enemy.IsIntact)
                    {
                        Tracking.avoidEnemiesSingle++;
                    }
                }
                else if (outOfScreenObstacle.type == Obstacle.Type.Zombie)
                {
                    Zombie zombie = outOfScreenObstacle.GetComponent<Zombie>();
                    if (!zombie.isConverted())
                    {
                        Tracking.avoidZombiesSingle++;
                    }
                }
            }
            // Removal happens whatever the type, and whether or not anything was credited.
            RemoveObstacle(outOfScreenObstacle);
        }
    }

    public void TranslateAllPlatforms(float x, float y, float z) 
    {
        foreach (Obstacle obstacle in obstacles)
        {
            obstacle.transform.Translate(x, y, z);
        }
    }

    private void RemoveObstacle(Obstacle obstacle) 
    {
        obstacle.gameObject.SetActive(false);
        obstacles.Remove(obstacle);
    }
}
