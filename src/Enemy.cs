/*
 * Drives an enemy's Spine animation and death effect on top of Obstacle. Die and Attack both mark
 * it as no longer intact until Reset, which rebuilds the skeleton, hooks the completion handler
 * and restarts a looping idle.
 */
using UnityEngine;

public class Enemy: Obstacle
{
	public AudioClip soundDie;
	public EnemyType enemyType;
	
	public enum EnemyType
	{
		FireWorm,
		Plant,
		Octopus,
		SpyBoT,
		Jelly,
		Beaver,
		Worm
	}

	SkeletonAnimation skeleton;
	tk2dSpriteAnimator dieEffect;

	public int hurtHP = 20;

	bool isIntact = true;

	protected override void Awake()
	{
		base.Awake ();

		type = Type.Enemy;
		skeleton = GetComponent<SkeletonAnimation>();
		dieEffect = transform.FindChild("DieEffect").GetComponent<tk2dSpriteAnimator>();
		dieEffect.gameObject.SetActive(false);
	}
	
	public void Die(bool track = true)
	{
		isIntact = false;

		if (track)
		{
			// Every tracked death counts toward both kill totals; only Jelly, Worm, SpyBoT and
			// Plant also have their own counter.
			Tracking.killsSingle++;
			Tracking.killsGeneral ++;
			
			if (enemyType == EnemyType.Jelly)
			{
				Tracking.killEnemiesJellySingle ++;
			}
			else if (enemyType == EnemyType.Worm)
			{
				Tracking.killEnemiesWormSingle ++;
			}
			else if (enemyType == EnemyType.SpyBoT)
			{
				Tracking.killEnemiesSpyBotSingle ++;
			}
			
			else if (enemyType == EnemyType.Plant)
			{
				Tracking.killEnemiesPlantSingle ++;
			}
		}

		skeleton.animationName = "die";
		skeleton.loop = false;
		skeleton.timeScale = 2f;

		dieEffect.gameObject.SetActive(true);
		dieEffect.Play("trigger");
		// The effect object is hidden again when its clip ends.
		dieEffect.AnimationCompleted = DieEffectComplete;
		SoundUtils.Play (soundDie);
	}
	
	public void Attack()
	{
		isIntact = false;
		skeleton.animationName = "attack";
		skeleton.loop = false;
		skeleton.timeScale = 3f;
	}
	
	public override void Reset ()
	{
		base.Reset ();
		isIntact = true;
		skeleton.Initialize ();
		skeleton.state.Complete += Complete;
		skeleton.animationName = "idle";
		skeleton.loop = true;
		// Random.Range with ints excludes 50, so idle speed ranges from 0.8 to 1.29.
		skeleton.timeScale = 0.8f + Random.Range(0,50) * 0.01f;
	}

	void Complete (object sender, Spine.CompleteArgs e)
	{
		
		// Only a finished attack returns to a looping idle; a finished die clip is left as is.
		if (skeleton.animationName == "attack")
		{
			skeleton.animationName = "idle";
			skeleton.loop = true;
			skeleton.timeScale = 1f;
		}
	}

	void DieEffectComplete (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		dieEffect.gameObject.SetActive(false);
	}

	public bool IsIntact
	{
		get
		{
			return isIntact;
		}
	}
}
