/*
 * Separates standard entries from incremental ones, using the fixed integer values zero and one.
 */
namespace UnityEngine.SocialPlatforms
{
	internal enum GPGACType
	{
		Type_Standard = 0,
		Type_Incremental = 1
	}
}
