/*
 * Runs a collectable power-up through the Inactive, Visible and Active states. Spawn places it
 * just past the right screen edge, halfway between the nearest platform top and the screen height,
 * and makes it Visible. While Visible it is pushed ahead whenever it overlaps level objects, and
 * it goes Inactive once its right edge passes the camera. The Player makes it Active on pickup,
 * which plays disappear, counts the grab and fades in the effect. The Player then reads GetTime
 * and GetLifeAmount by store level and sets it Inactive when done.
 */
using UnityEngine;
using System.Collections;

public class Powerup : MonoBehaviour
{
	public enum Type { Life, Magnet, Invincible, ScoreMultiplier, None }
	public enum State { Inactive, Visible, Active }

	public Type type;
	/// <summary>
	/// Per-level values indexed by the store item's Level. The times are seconds, compared with the
	/// Player's accumulated timer.
	/// </summary>
	public float[] time;
	public int[] lifeAmount;

	public tk2dSprite effect;
	public AudioClip sound;

    private State state;

	public GameCamera gameCamera;
	public Gameplay gameplay;
	public PlatformManager platformManager;

    private tk2dSpriteAnimator animator;
    private tk2dSprite sprite;
    private StoreItem storeItem;
    private BoxCollider boxCollider;
    /// <summary>
    /// Count of overlapping level objects, never below zero, reset when made Visible.
    /// </summary>
    private int collision;

    void Awake()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        sprite = GetComponent<tk2dSprite>();
        boxCollider = GetComponent<BoxCollider>();
    }

	// Use this for initialization
	void Start()
	{
        gameObject.SetActive(false);
        // The store item is looked up by the enum name, for example "Magnet".
        storeItem = Settings.GetStoreItem(type.ToString());
		if (this.effect)
		{
			this.effect.gameObject.SetActive(false);
		}
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Platform" || other.tag == "Vehicle" || other.tag == "Zombie" || other.tag == "Coin" || other.tag == "Enemy")
        {
            collision++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Platform" || other.tag == "Vehicle" || other.tag == "Zombie" || other.tag == "Coin" || other.tag == "Enemy")
        {
            collision = Mathf.Max(collision - 1, 0);
        }
    }

	// Update is called once per frame
	void Update()
	{
		if (gameplay.IsPaused)
		{
			return;
		}

        switch (state)
        {
            case State.Visible:
                if (collision > 0)
                {
                    // While it overlaps something, it is moved one box width past the right screen
                    // edge.
                    transform.position = new Vector3(gameCamera.transform.position.x + gameCamera.GetScreenSize().width + boxCollider.size.x, transform.position.y, transform.position.z);
                }

                if (transform.position.x + sprite.GetBounds().extents.x < gameCamera.transform.position.x)
                {
                    SetState(State.Inactive);
                }
                break;
        }
	}

    public void Reset()
    {
        this.SetState(State.Inactive);
    }

	public void Spawn()
	{
		Vector3 position = new Vector3 (gameCamera.transform.position.x + gameCamera.GetScreenSize().width + boxCollider.size.x, 0, transform.position.z);
		Platform platform = platformManager.getNearestPlatform (position);
		float platformTop = platform.collider.bounds.max.y;
		// For example, a platform top of 200 and a screen height of 768 give y = 484.
		position.y = Mathf.Lerp (platformTop, gameCamera.GetScreenSize().height, 0.5f);
		transform.position = position;
		this.SetState (State.Visible);
	}

	public State GetState()
	{
		return this.state;
	}

    public void SetState(State newState)
    {
		this.state = newState;
        switch (state)
        {
			case State.Visible:
                collision = 0;
				gameObject.SetActive(true);
                animator.Play("idle");
                // Clears the pickup's disappear handler so that it no longer deactivates this
                // object.
                animator.AnimationCompleted = null;
				break;
			case State.Inactive:
                // While disappear is still playing, the object stays active and
                // OnCompleteDisappear deactivates it. The effect sprite is hidden only on this
                // immediate path.
                if (!animator.IsPlaying("disappear"))
                {
                    gameObject.SetActive(false);
                    if (this.effect)
                    {
                        this.effect.gameObject.SetActive(false);
                    }
                }
				break;
			case State.Active:
                animator.Play("disappear");
                animator.AnimationCompleted = OnCompleteDisappear;
                SoundUtils.Play(sound);

                Tracking.powerupsGrabbedSingle++;
                if (type == Powerup.Type.Invincible)
                {
                    Tracking.grabInvincibleSingle++;
                }
                else if (type == Powerup.Type.Magnet)
                {
                    Tracking.grabMagnetSingle++;
                }
                else if (type == Powerup.Type.ScoreMultiplier)
                {
                    Tracking.grabScoreMultiplierSingle++;
                }
                else if (type == Powerup.Type.Life)
                {
                    Tracking.grabLifeSingle++;
                }

                if (this.effect)
                {
                    this.effect.color = new Color (this.effect.color.r, this.effect.color.g, this.effect.color.b, 0);
                    StartCoroutine(this.FadeInEffect(0.3f));
                }
				break;
        }
    }

    private void OnCompleteDisappear(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        gameObject.SetActive(false);
    }

	public float GetTime()
	{
		// An empty time array gives 0, so the Player ends the power-up on the first frame.
		if (this.time.Length > 0)
		{
			return this.time[storeItem.Level];
		}

		return 0;
	}

	public float GetLifeAmount()
	{
		return this.lifeAmount[storeItem.Level];
	}

    /// <summary>
    /// Fades the effect from alpha 0 to 0.75, the value Player's fade-out starts from.
    /// </summary>
    IEnumerator FadeInEffect(float time)
    {
		float t = 0f;
        this.effect.gameObject.SetActive(true);

		while (t < 1)
        {
            yield return new WaitForEndOfFrame();
			t += Time.deltaTime / time;
			float alpha = Mathf.Lerp(0f, 0.75f, t);
            this.effect.color = new Color (this.effect.color.r, this.effect.color.g, this.effect.color.b, alpha);
		}
    }
}
