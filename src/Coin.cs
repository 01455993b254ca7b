/*
 * Animates a collectible coin and, while the player has a magnet powerup, pulls it toward the
 * player's collider center; Reset returns it hidden to its starting local position.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public AudioClip sound;

	tk2dSpriteAnimator animator;
	Vector3 originalPosition;

	bool isMovingToPlayer;
	public Gameplay gameplay;
	public GameCamera gameCamera;
	
	void Awake()
	{
		animator = GetComponent<tk2dSpriteAnimator>();
		originalPosition = transform.localPosition;
		isMovingToPlayer = false;
	}
	
	void Update()
	{
		if (gameplay.IsPaused) return;

		Player player = gameplay.CurrentPlayer;
		Vector3 playerCenter = player.collider.bounds.center;

		if (player.PowerupActive && player.PowerupActive.type == Powerup.Type.Magnet)
		{
			// Once within half a screen width, the coin keeps homing even if the magnet ends,
			// until Reset.
			if (Vector3.Distance(playerCenter, transform.position) < gameCamera.GetScreenSize().width/2)
			{
				isMovingToPlayer = true;
			}
		}

		if (isMovingToPlayer)
		{
			Vector3 direction = (playerCenter - transform.position);
			direction.z = 0;
			// Moves at 700 units per second in the x-y plane only.
			transform.position = transform.position + (direction.normalized * 700 * Time.deltaTime);
		}
	}
	
	public void Reset()
	{
		isMovingToPlayer = false;
		transform.localPosition = originalPosition;
		gameObject.SetActive(false);
	}

	public void CheckDoubleCoins()
	{
		animator.Play(Settings.isDoubleCoins() ? "idle_special" : "idle");
		// Clears any explode callback so an idle coin is not hidden when its clip ends.
		animator.AnimationCompleted = null;
	}

	public void Disappear()
	{
		animator.Play("explode");
		animator.AnimationCompleted = OnExplodeComplete;
		SoundUtils.Play (sound);
	}

	public void PlayIdle()
	{
		animator.Play("idle");
		animator.AnimationCompleted = null;
	}

	private void OnExplodeComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
}
