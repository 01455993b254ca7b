/*
 * Gives the unlocked, revealed and hidden states fixed integer values, zero through two.
 */
namespace UnityEngine.SocialPlatforms
{
	internal enum GPGACState
	{
		State_Unlocked = 0,
		State_Revealed = 1,
		State_Hidden = 2
	}
}
