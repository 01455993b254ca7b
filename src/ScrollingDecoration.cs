/*
 * Scrolls a decoration sprite by a share of the camera's horizontal velocity and moves it ahead
 * once it has fallen fully behind the camera's x. It can swap in a random sprite on each move and
 * pin itself to the top of the screen. It reads camera, gameplay and transition state every frame
 * and keeps its starting position for the two Reset overloads.
 */
using UnityEngine;

public class ScrollingDecoration : MonoBehaviour {

    public float speedPercentaje = 1;
    public bool isLoopToScreenEdge;
    public bool isAttachedToTop;
	public string[] randomSpriteNames;
    public GameCamera gameCamera;
    public Gameplay gameplay;
    public Transition transition;

    private tk2dSprite sprite;
    private Vector3 originalPosition;

    void Awake()
    {
        originalPosition = transform.position;
        sprite = gameObject.GetComponent<tk2dSprite>();
    }

    private void Update()
    {
        if(gameplay.IsPaused)
            return;
        sprite.transform.Translate(gameCamera.VelocityX * speedPercentaje * Time.deltaTime, 0, 0);

        // This is the sprite's right edge, its center plus half its bounds width; the sprite moves
        // ahead only once this edge is left of the camera's x.
        float spriteRightX = sprite.transform.position.x + sprite.GetBounds().extents.x;
        if (spriteRightX < gameCamera.transform.position.x)
        {
            bool isTransitionActive = transition.IsActive && transition.isInScreen();
            if (!isTransitionActive)
            {
                float screenSizeX = gameCamera.GetScreenSize().width;
                if (isLoopToScreenEdge)
                {
                    // Puts the sprite's left edge exactly at camera x plus screen width: camera x
                    // 50, width 10 and half-width 2 give x 62.
                    float newPosition = gameCamera.transform.position.x + screenSizeX + sprite.GetBounds().extents.x;
                    Vector3 position = transform.position;
                    position.x = newPosition;
                    transform.position = position;
                }
                else
                {
                    transform.Translate(screenSizeX * 2, 0, 0);
                }

				if(randomSpriteNames.Length > 0) {
					string fileName = randomSpriteNames[Random.Range(0,randomSpriteNames.Length)];
					sprite.SetSprite(sprite.GetSpriteIdByName(fileName));
				}

            }
        }

        if (isAttachedToTop)
        {
            Vector3 position = transform.position;
            // Keeps the sprite's top edge at the screen height by subtracting half its height from
            // its center.
            position.y = gameCamera.GetScreenSize().height - sprite.GetBounds().extents.y;
            transform.position = position;
        }
    }

    public void Reset(Vector3 position)
    {
        // Keeps the original y and z and offsets only x.
        Vector3 copy = originalPosition;
        copy.x += position.x;
        transform.position = copy;
    }

    public void Reset() {
        transform.position = originalPosition;
    }
}
