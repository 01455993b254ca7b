/*
 * Drives a side-scrolling runner character. Each frame, Update eases the horizontal velocity
 * toward Speed, adds gravity or jump deceleration according to a State machine, and moves the
 * transform. Trigger contacts decide what each touch does: landing on platforms and vehicles,
 * being blocked from the side, stomping or being hurt by enemies, and collecting zombies, coins
 * and power-ups. SetState runs each state's entry effects, and the Spine Complete callback turns
 * one-shot animations back into looping ones. A child PlayerFallCollider reports whether ground
 * lies below, and the active Powerup is timed in Update and faded out by a coroutine.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Stop means blocked by a wall while grounded. In InBondi the object is deactivated, and
	/// trigger handling, jumping and the off-screen check all ignore the player.
	/// </summary>
	public enum State { Run, Fall, Jump, Stop, Died, InBondi }

	public Settings.Character character;
	public AudioClip soundHurt;
	public AudioClip soundHit;
	public AudioClip soundJump;
	public AudioClip soundDoubleJump;
	public AudioClip soundDieFall;
	public AudioClip soundDieStuck;
	public AudioClip soundDieHurt;
	public GameCamera gameCamera;
	public Gameplay gameplay;
	public Tutorial tutorial;

	/// <summary>
	/// Starts as Run, the enum's default value, until Reset sets Fall.
	/// </summary>
	private State state;

	/// <summary>
	/// The trigger that last blocked the player from the side. It is cleared only by exiting that
	/// same collider or by Reset. While it is set, a landing becomes Stop, and Fall or Jump zero
	/// the horizontal speed.
	/// </summary>
	private Collider wallCollider;
	private BoxCollider boxCollider;
	private SkeletonAnimation skeletonAnimation;
	private HUD hud;
	private PlayerFallCollider fallCollider;
	private Powerup powerup;
	private tk2dSpriteAnimator damage;

	private Vector3 originalPosition;
	/// <summary>
	/// Position before this frame's move. OnTriggerEnter uses the difference to tell rising from
	/// falling, and GetMovedDistance reports the x step.
	/// </summary>
	private Vector3 previousPosition;

	private bool doubleJumpAvailable;
	private bool isCollidingFloor;
	/// <summary>
	/// Seconds left after an external Translate during which the floor raycast is skipped. It
	/// counts down in Update, and the raycast runs only once it is negative.
	/// </summary>
	private float justTranslatedTimer;
	private float powerupTimer;
	private bool isPowerupFadingOut;
	/// <summary>
	/// The running overlay fade-out, kept so that a new hit can stop it before fading in again.
	/// </summary>
	private IEnumerator damageFadeOut;

	/// <summary>
	/// Gravity applies in Fall, Stop and Died while off the floor, and jumpDeceleration is the
	/// weaker pull while rising. With the defaults, a jump started at 100 rises for 100 / 30 ≈ 3.3
	/// s unless StopJump cuts it short.
	/// </summary>
	public float gravity = -90;
	public float jumpDeceleration = -30;
	public float jumpInit = 100;

	/// <summary>
	/// The target horizontal speed. Start overwrites it with the current difficulty setting.
	/// </summary>
	private float speed = 300;
	private Vector3 velocity = Vector3.zero;

	public float Speed { get { return this.speed; } set { this.speed = value; } }
	public Powerup PowerupActive { get { return powerup; } }

	public Vector3 PreviousPosition { get { return previousPosition; } set { previousPosition = value; } }

	void Awake()
	{
        boxCollider 		= GetComponent<BoxCollider>();
		skeletonAnimation 	= GetComponent<SkeletonAnimation>();
		fallCollider 		= GetComponentInChildren<PlayerFallCollider>();
        hud                 = FindObjectOfType(typeof(HUD)) as HUD;
		// The hurt overlay is the animator on a child named Damage.
		damage				= transform.FindChild("Damage").GetComponent<tk2dSpriteAnimator>();
	}

	// Use this for initialization
	void Start()
	{
		damage.gameObject.SetActive(false);
		skeletonAnimation.state.Complete += Complete;
		velocity.x = this.speed;
		// Places the player at a quarter of the screen width and 30% of its height, keeping z. For
		// a 1024x768 screen this gives (256, 230.4). Reset returns the player to this spot.
		transform.position = previousPosition = originalPosition = new Vector3(gameCamera.GetScreenSize().width * 0.25f, gameCamera.GetScreenSize().height * 0.3f, transform.position.z);
		// Only the object whose character matches the selected one stays active.
		gameObject.SetActive(character == Settings.characterSelected);
		this.Speed = gameplay.GetCurrentDifficultSetting().speed;
	}

	public void Reset()
	{
        gameObject.SetActive(true);

		// The fall sensor is not cleared while in the main menu.
		if (gameplay.GetState() != Gameplay.State.MainMenu)
		{
			fallCollider.Reset();
		}
		velocity.y = 0;
		transform.position = previousPosition = originalPosition;
		isCollidingFloor = false;
		doubleJumpAvailable = false;
		this.wallCollider = null;
		this.powerup = null;
		// The Complete handler is attached again after Initialize, matching the subscription in
		// Start.
		skeletonAnimation.Initialize();
		skeletonAnimation.state.Complete += Complete;
		skeletonAnimation.animationName = "fall";
		skeletonAnimation.loop = true;
		skeletonAnimation.timeScale = 1;
		this.SetState(State.Fall);
	}

	void OnTriggerEnter(Collider other)
	{
		if (GetState() == State.InBondi)
		{
			return;
		}

		if (other.tag == "Platform" || other.tag == "Vehicle" || other.tag == "Enemy")
		{
			// Classifies the overlap. yDifference is how far the other's top is above the player's
			// bottom, and xDifference is how far the player's right edge is past the other's left
			// edge. Under 20% of the box in y counts as landing on top, and under 20% in x counts
			// as a side hit. Deep in both while not rising also counts as a landing. For example,
			// a box 100 high overlapping a platform top by 15 lands (15 < 20).
			Vector3 differencePosition = transform.position - previousPosition;
			float yDifference = other.bounds.max.y - boxCollider.bounds.min.y;
			float xDifference = boxCollider.bounds.max.x - other.bounds.min.x;
			bool yLowerThan20 = yDifference < boxCollider.size.y * 0.2f;
			bool xLowerThan20 = xDifference < boxCollider.size.x * 0.2f;
			bool isDeepAndFalling = !yLowerThan20 && !xLowerThan20 && differencePosition.y <= 0;

			if (yLowerThan20 || isDeepAndFalling)
			{
                if (other.tag == "Enemy")
                {
                    Enemy enemy = other.GetComponent<Enemy>();
                    // Stomp: the forced jump sets the upward speed and arms the double jump.
                    // StopJump then switches straight to Fall, so the bounce decays under full
                    // gravity. Forced jumps are not counted in Tracking.
                    if (enemy.IsIntact && differencePosition.y <= 0)
                    {
                        doubleJumpAvailable = false;
                        Jump(true);
                        StopJump();
                        enemy.Die(true);
                    }
                }
                else
                {
                    // Lifts the player by the overlap so its bottom rests on the other's top.
                    transform.Translate(0, yDifference, 0);
                    velocity.y = 0;
                    this.isCollidingFloor = true;

                    // Landing while a wall still blocks makes the player stop against it. A dead
                    // player only loses horizontal speed.
                    if (this.wallCollider != null)
                    {
                        if (GetState() == State.Died)
                        {
                            velocity.x = 0;
                        }
                        else
                        {
                            this.SetState(State.Stop);
                        }
                    }
                    else if (GetState() != State.Stop && GetState() != State.Died)
                    {
                        this.SetState(State.Run);

                        // A landing deeper than 10% of the box height plays a one-shot stumble,
                        // for example 15 on a 100-high box. Complete later returns it to run.
                        if (yDifference > boxCollider.size.y * 0.1f)
                        {
                            skeletonAnimation.animationName = "stumble";
                            skeletonAnimation.loop = false;
                            skeletonAnimation.timeScale = 1;
                        }
                    }
                }
			}
			else if (xLowerThan20)
			{
				if (other.tag == "Enemy" && state != State.Died)
				{
					// With Invincible active, the enemy dies and the player takes no damage.
					bool invincibleActive = (powerup && powerup.type == Powerup.Type.Invincible);
					Enemy enemy = other.GetComponent<Enemy>();
					if (invincibleActive)
					{
						enemy.Die(false);
					}
					else
					{
                        StartCoroutine(Hurt());
                        gameplay.Hp -= enemy.hurtHP;
						Tracking.hitEnemiesSingle++;

						enemy.Attack();

                        SoundUtils.Play(soundHit);

						// When Hp reads zero after the hit, speed becomes 0, so Update eases
						// velocity.x down to zero while the die animation plays once.
						if (gameplay.Hp == 0)
						{
							skeletonAnimation.animationName = "die";
							skeletonAnimation.loop = false;
							skeletonAnimation.timeScale = 1;
							speed = 0;
							
							SoundUtils.Play(soundDieHurt);
		                    Tracking.dieLifeGeneral++;

							SetState(State.Died);
						}
						else
						{
							SoundUtils.Play(soundHurt);

							skeletonAnimation.animationName = "stumble";
							skeletonAnimation.loop = false;
							skeletonAnimation.timeScale = 1;
							// Stops a pending fade-out of the overlay before fading it in again.
							if (damageFadeOut != null) StopCoroutine(damageFadeOut);
							// The overlay fades in over 0.25 s, and HideDamage is invoked just as
							// that fade-in ends.
							StartCoroutine(FadeInSprite(damage.GetComponent<tk2dSprite>(), 0.25f));
							Invoke("HideDamage", 0.25f);
						}
					}
				}
				else
				{
                    // Side hit against a platform or vehicle: the player is pushed back out by the
                    // overlap and the collider is remembered as the wall. A jumping player stays
                    // in Jump, where Update zeroes its horizontal speed while the wall is set.
                    transform.Translate(-xDifference, 0, 0);

					if (state == State.Died)
					{
						velocity.x = 0;
					}
					else if (state != State.Jump)
					{
						SetState(State.Stop);
					}

					this.wallCollider = other;
				}
			}

            // Vehicles are marked touched whatever the outcome. The Vehicle component may sit on
            // the collider itself or on its parent.
            if (other.tag == "Vehicle")
            {
                Vehicle vehicle = other.GetComponent<Vehicle>();
                if (vehicle)
                {
                    vehicle.HasBeenTouched = true;
                }
                else
                {
                    Vehicle vehicleInParent = other.transform.parent.GetComponent<Vehicle>();
                    if (vehicleInParent)
                    {
                        vehicleInParent.HasBeenTouched = true;
                    }
                }
            }
		}
		else if (other.tag == "Zombie")
		{
			// Counts the zombie, zeroes Tracking.distanceZombiesCurrent, checks the tutorial's
			// Zombie step and converts the zombie.
			Settings.zombies++;
			Tracking.zombiesSingle++;
			Tracking.distanceZombiesCurrent = 0;

			this.tutorial.CheckStep(Tutorial.Step.Zombie);
			other.GetComponent<Zombie>().ConvertToPeople();
		}
		else if (other.tag == "Coin" && GetState() != State.Died)
		{
			other.GetComponent<Coin>().Disappear();
                
			// With double coins, each pickup adds 2 to the coin count and to both tracking totals.
			int num = (Settings.isDoubleCoins()) ? 2 : 1;
            this.gameplay.CoinsCount += num;
            Tracking.coinsSingle += num;
            Tracking.coinsGeneral += num;
			Tracking.distanceCoinsCurrent = 0;
		}
		else if (other.tag == "Powerup" && GetState() != State.Died)
		{
			// A new power-up replaces any active one: its fade-out stops and the old one is released.
			if (this.powerup)
			{
				StopCoroutine("FadeOutPowerupEffect");
				this.isPowerupFadingOut = false;
				this.powerup.SetState(Powerup.State.Inactive);
			}
			this.powerup = other.GetComponent<Powerup>();
			this.powerup.SetState(Powerup.State.Active);
			// The timer restarts so the new power-up gets its full duration. A Life power-up adds
			// HP right away in ApplyPowerup.
			this.powerupTimer = 0;
			this.ApplyPowerup();
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Only leaving the remembered wall clears it. Other exits do not affect the blocking.
		if (other == wallCollider)
		{
			this.wallCollider = null;
		}
	}

	/// <summary>
	/// Deactivation (off screen, boarding the bus) ends the running coroutines, so what their ends
	/// would do is done here: the power-up fading out is released and the blink is switched off.
	/// </summary>
	void OnDisable()
	{
		if (this.isPowerupFadingOut)
		{
			if (this.powerup) this.powerup.SetState(Powerup.State.Inactive);
			this.powerup = null;
			this.isPowerupFadingOut = false;
		}
		renderer.sharedMaterial.SetFloat("doBlink", 0f);
	}

	/// <summary>
	/// Blinks twice, with the shader flag on for 0.1 s and off for 0.1 s each time, 0.4 s in total.
	/// sharedMaterial sets the flag on the material shared by every renderer using it.
	/// </summary>
	IEnumerator Hurt()
	{
		int max = 2;
		for (int i = 0 ; i < max ; i++)
		{
            renderer.sharedMaterial.SetFloat("doBlink", 1f);
			yield return new WaitForSeconds(0.1f);
            renderer.sharedMaterial.SetFloat("doBlink", 0f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (gameplay.IsPaused)
		{
			return;
		}

		float sVelocity = 0;
		// Eases horizontal velocity toward speed with a 0.15 s smoothing time. The states below
		// may then override it.
		velocity.x = Mathf.SmoothDamp(velocity.x, this.speed, ref sVelocity, 0.15f);

		switch (state)
		{
			case State.Stop:
				velocity.x = 0;
	
				// Gravity applies only off the floor. When nothing is below and the run animation
				// shows, the player starts falling.
				if (!isCollidingFloor)
				{
					velocity.y += gravity * Time.deltaTime; 
				}
				if (!fallCollider.IsColliding() && skeletonAnimation.animationName == "run")
				{
					this.SetState(State.Fall);
				}
				break;

			case State.Run:
				if (skeletonAnimation.animationName == "run")
				{
					// Run playback scales with speed: 1.75x at full speed and 0.75x from rest.
					skeletonAnimation.timeScale = (velocity.x / speed) + 0.75f;
				}
				if (!isCollidingFloor)
				{
					this.SetState(State.Fall);
				}
				break;

			case State.Fall:
				velocity.y += gravity * Time.deltaTime;
				// If the run animation is still showing while airborne over nothing, it is swapped
				// for the looping fall animation.
				if (!fallCollider.IsColliding() && skeletonAnimation.animationName == "run")
				{
					skeletonAnimation.animationName = "fall";
					skeletonAnimation.loop = true;
					skeletonAnimation.timeScale = 1;
				}
				if (wallCollider)
				{
					velocity.x = 0;
				}
				break;

			case State.Jump:
				velocity.y += jumpDeceleration * Time.deltaTime;

				if (wallCollider)
				{
					velocity.x = 0;
				}
				// When velocity.y turns negative, the top of the jump is reached, so the state
				// becomes Fall and the tutorial's MaxJump step is checked.
				if (velocity.y < 0)
				{
					this.SetState(State.Fall);
                    tutorial.CheckStep(Tutorial.Step.MaxJump);
				}
				break;

			case State.Died:
				if (!isCollidingFloor)
				{
					velocity.y += gravity * Time.deltaTime; 
				}
				break;
		}

		if (this.isCollidingFloor && this.justTranslatedTimer < 0)
		{
			// Floor check: two rays start just below the bottom corners of the box, using center
			// and size at half scale, and are cast along +z for 1000 units. If neither hits
			// anything, the floor is lost. For example, a box 100 high centered at y 0 puts the
			// rays at y -26.
			float originY = transform.position.y + boxCollider.center.y * 0.5f - (boxCollider.size.y * 0.5f) / 2;
			float originRightX = transform.position.x + boxCollider.center.x * 0.5f + (boxCollider.size.x * 0.5f) / 2;
			float originLeftX = transform.position.x + boxCollider.center.x * 0.5f - (boxCollider.size.x * 0.5f) / 2;
			float underY = boxCollider.size.y * 0.01f;

			Vector3 originLeft = new Vector3(originLeftX, originY - underY, 0);
			Vector3 originRight = new Vector3(originRightX, originY - underY, 0);
			bool leftCollides = Physics.Raycast(originLeft, Vector3.forward, 1000);
			bool rightCollides = Physics.Raycast(originRight, Vector3.forward, 1000);

			if (!leftCollides && !rightCollides)
			{
				this.isCollidingFloor = false;
			}
		}

		if (this.justTranslatedTimer >= 0)
		{
			this.justTranslatedTimer -= Time.deltaTime;
		}

		// During debriefing the player keeps no vertical motion.
		if (gameplay.GetState() == Gameplay.State.Debriefing)
		{
			velocity.y = 0;
		}
		
		// The position is captured before the move, so after this line the transform minus
		// previousPosition is this frame's step.
		this.PreviousPosition = transform.position;
		transform.position += (velocity * Time.deltaTime);

		if (this.powerup)
		{
			this.powerupTimer += Time.deltaTime;

			if (this.powerup.effect)
			{
				// The score multiplier effect follows the HUD's x2 marker at 0.1 lower z. Other
				// effects follow the player's box center at 0.1 higher z.
				if (this.powerup.type == Powerup.Type.ScoreMultiplier)
				{
					this.powerup.effect.transform.position = new Vector3(hud.x2Effect.position.x, hud.x2Effect.position.y, hud.x2Effect.position.z - 0.1f);
				}
				else
				{
					this.powerup.effect.transform.position = new Vector3(boxCollider.bounds.center.x, boxCollider.bounds.center.y, transform.position.z + 0.1f);
				}
			}

			// Ends the power-up when its duration runs out or the player dies. With an effect
			// sprite it fades over 0.3 s and the coroutine releases it; without one it is released
			// at once. isPowerupFadingOut keeps the fade from being restarted every frame.
			if (this.powerupTimer > this.powerup.GetTime() || GetState() == Player.State.Died)
			{
				if (!this.isPowerupFadingOut)
				{
					this.powerupTimer = 0;
					if (this.powerup.effect)
					{
						StartCoroutine("FadeOutPowerupEffect", 0.3f);
					}
					else
					{
						this.powerup.SetState(Powerup.State.Inactive);
						this.powerup = null;
					}
				}
			}
		}
	}

	#region Powerup

	/// <summary>
	/// Only Life has an immediate effect here. The other types are timed in Update, and Invincible
	/// is read in OnTriggerEnter.
	/// </summary>
	private void ApplyPowerup()
	{
		switch (this.powerup.type)
		{
			case Powerup.Type.Life:
				gameplay.Hp += this.powerup.GetLifeAmount();
				break;
			default:
				break;
		}
	}

	#endregion

	#region Others

	/// <summary>
	/// Entry effects run only on an actual change; setting the current state again does nothing.
	/// Run clears the double jump and plays land at 3x after a fall. Fall leaves a jump animation
	/// for Complete to replace. Jump sets the upward speed and picks doublejump if it is armed.
	/// Stop shows run at 0.1x and drops any upward speed.
	/// </summary>
	public void SetState(State newState)
	{
		if (newState == state)
		{
			return;
		}
		state = newState;

		switch (state)
		{
			case State.Run:
				doubleJumpAvailable = false;
                if (skeletonAnimation.animationName == "fall")
                {
                    skeletonAnimation.animationName = "land";
                    skeletonAnimation.loop = false;
                    skeletonAnimation.timeScale = 3;
                }
                else
                {
                    skeletonAnimation.animationName = "run";
                    skeletonAnimation.loop = true;
                }
				break;
			case State.Fall:
				if (!fallCollider.IsColliding() && skeletonAnimation.animationName != "jump" && skeletonAnimation.animationName != "doublejump")
				{
					skeletonAnimation.animationName = "fall";
					skeletonAnimation.loop = true;
					skeletonAnimation.timeScale = 1;
				}
				break;
			case State.Jump:
				skeletonAnimation.animationName = (doubleJumpAvailable) ? "doublejump" : "jump";
				skeletonAnimation.loop = false;
				skeletonAnimation.timeScale = 1;
				doubleJumpAvailable = false;
				isCollidingFloor = false;
				velocity.y = jumpInit;
				break;
			case State.Stop:
				skeletonAnimation.animationName = "run";
				skeletonAnimation.loop = true;
				skeletonAnimation.timeScale = 0.1f;
				doubleJumpAvailable = false;
				if (velocity.y > 0)
				{
					velocity.y = 0;
				}
				break;
			case State.InBondi:
				velocity.y = 0;
				gameObject.SetActive(false);
				fallCollider.Reset();
				break;
		}
	}

	public State GetState()
	{
		return this.state;
	}

	/// <summary>
	/// A first jump needs floor contact, the run animation or force, and it arms the double jump
	/// afterwards. Otherwise the armed double jump is used.
	/// </summary>
	public void Jump(bool force = false)
	{
		if (GetState() == State.Died || GetState() == State.InBondi)
		{
			return;
		}

		if (skeletonAnimation.animationName == "run" || isCollidingFloor || force)
		{
			this.SetState(State.Jump);
			doubleJumpAvailable = true;

			SoundUtils.Play(soundJump);

			tutorial.CheckStep(Tutorial.Step.Jump);

			if (!force)
			{
	            Tracking.jumpsSingle++;
	            Tracking.jumpsGeneral++;
			}
		}
		else if (doubleJumpAvailable)
		{
			this.SetState(State.Jump);

			SoundUtils.Play(soundDoubleJump);

			tutorial.CheckStep(Tutorial.Step.DoubleJump);
		}
	}

	/// <summary>
	/// Ends the rise early by switching to Fall, which keeps the current upward speed but applies
	/// full gravity.
	/// </summary>
	public void StopJump()
	{
		if (GetState() == State.Jump)
		{
			this.SetState(State.Fall);
		}
	}

	/// <summary>
	/// Spine completion callback. A finished jump or doublejump hands over to the looping fall,
	/// except in InBondi, and a finished land or stumble returns to the looping run.
	/// </summary>
	void Complete(object sender, CompleteArgs e)
	{
		if (skeletonAnimation.animationName == "jump" || skeletonAnimation.animationName == "doublejump")
		{
            if (state == State.InBondi)
            {
                return;
            }
			skeletonAnimation.animationName = "fall";
			skeletonAnimation.loop = true;
			skeletonAnimation.timeScale = 1;
		}
		else if (skeletonAnimation.animationName == "land" || skeletonAnimation.animationName == "stumble")
		{
			skeletonAnimation.animationName = "run";
			skeletonAnimation.loop = true;
		}
	}

	/// <summary>
	/// The player is lost when its box top is below the camera's y, or when its right edge plus
	/// half its width is behind the camera's x. A fall takes priority for the sound and counter. On
	/// a loss the power-up is released and the object is deactivated, which triggers OnDisable.
	/// </summary>
	public bool ImOutOfScreen()
	{
		if (GetState() == State.InBondi)
		{
			return false;
		}

		bool isBelowScreen = boxCollider.bounds.max.y < gameCamera.transform.position.y;
		bool isLeftBehind = boxCollider.bounds.max.x + boxCollider.size.x * 0.5f < gameCamera.transform.position.x;

		if (isBelowScreen)
		{
			SoundUtils.Play(soundDieFall);

            Tracking.dieFallGeneral++;
		}
		else if (isLeftBehind)
		{
			SoundUtils.Play(soundDieStuck);
            
            Tracking.dieStuckGeneral++;
		}

		bool result = isLeftBehind || isBelowScreen;

		if (result)
		{
			if (this.powerup)
			{
				this.powerup.SetState(Powerup.State.Inactive);
				this.powerup = null;
			}

			this.gameObject.SetActive(false);
		}

		return result;
	}

	/// <summary>
	/// The x step of the last Update move. Translate shifts previousPosition too, so external
	/// shifts do not count.
	/// </summary>
	public float GetMovedDistance()
	{
		return transform.position.x - previousPosition.x;
	}

	/// <summary>
	/// Moves the player and previousPosition.x together and pauses the floor raycast for 0.5 s.
	/// </summary>
	public void Translate(float x, float y, float z)
	{
		transform.Translate(x, y, z);
		previousPosition.x += x;
		this.justTranslatedTimer = 0.5f;
	}

	void HideDamage()
	{
		// Stored so that a later hit can stop this fade-out.
		damageFadeOut = FadeOutSprite(damage.GetComponent<tk2dSprite>(), 1f);
		StartCoroutine(damageFadeOut);
	}

	/// <summary>
	/// Started by name so that StopCoroutine(string) can end it. Alpha goes from 0.75 to 0, then
	/// the power-up is released. At 0.3 s and 60 fps, t grows by about 0.056 per frame, which is
	/// about 18 frames.
	/// </summary>
	IEnumerator FadeOutPowerupEffect(float time)
	{
		float t = 0f;
		this.isPowerupFadingOut = true;

		while (t < 1)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / time;
			float alpha = Mathf.Lerp (0.75f, 0f, t);
			this.powerup.effect.color = new Color (this.powerup.effect.color.r, this.powerup.effect.color.g, this.powerup.effect.color.b, alpha);
		}

		this.powerup.SetState(Powerup.State.Inactive);
		this.powerup = null;
		this.isPowerupFadingOut = false;
	}

	/// <summary>
	/// Activates the sprite and raises its alpha from 0 to 1 over time seconds, one step after each
	/// frame.
	/// </summary>
	IEnumerator FadeInSprite(tk2dSprite sprite, float time)
	{
		float t = 0f;
		sprite.gameObject.SetActive(true);
		sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 0f);

		while (t < 1)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / time;
			float alpha = Mathf.Lerp (0f, 1f, t);
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}

	/// <summary>
	/// Lowers alpha from 1 to 0 and leaves the sprite object active.
	/// </summary>
	IEnumerator FadeOutSprite(tk2dSprite sprite, float time)
	{
		float t = 0f;

		while (t < 1)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / time;
			float alpha = Mathf.Lerp (1f, 0f, t);
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}

    #endregion
}
