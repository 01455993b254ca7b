/*
 * Lets an object report whether it uses a given sprite collection and rebuild itself when asked.
 */
namespace tk2dRuntime
{
	#pragma warning disable 108
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
	#pragma warning restore 108
}
