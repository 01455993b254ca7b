/*
 * Defines an obstacle that starts as a zombie and can turn into a person. ConvertToPeople plays a
 * trigger animation and sound, and when the clip completes, TriggerCompleted swaps the zombie for
 * the person figure. Reset brings the zombie back, and isConverted reports whether the person
 * figure is showing.
 */
using UnityEngine;

public class Zombie : Obstacle {
	public AudioClip soundConvert;
	
	private SkeletonAnimation person;
	private SkeletonAnimation zombie;
	private tk2dSpriteAnimator conversion;
	
	protected override void Awake() {
		base.Awake();
		
		type = Type.Zombie;
		
		// Needs children named Person, Zombie and Conversion.
		person = transform.FindChild("Person").GetComponent<SkeletonAnimation>();
		zombie = transform.FindChild("Zombie").GetComponent<SkeletonAnimation>();
		conversion = transform.FindChild("Conversion").GetComponent<tk2dSpriteAnimator>();
		
		person.gameObject.SetActive(false);
		conversion.gameObject.SetActive(false);
		
		person.transform.localPosition = Vector3.zero;
	}
	
	public override void Reset() {
		base.Reset();
		
		zombie.gameObject.SetActive(true);
		person.gameObject.SetActive(false);
	}
	
	public void ConvertToPeople() {
		conversion.gameObject.SetActive(true);
		conversion.Play("trigger");
		// Assigning, not adding, replaces any earlier completion handler.
		conversion.AnimationCompleted = TriggerCompleted;
		
		SoundUtils.Play(soundConvert);
	}
	
	private void TriggerCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		conversion.gameObject.SetActive(false);
		zombie.gameObject.SetActive(false);
		person.gameObject.SetActive(true);
	}
	
	public bool isConverted() {
		return person.gameObject.activeSelf;
	}
}
