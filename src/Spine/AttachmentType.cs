/*
 * Lists the three attachment kinds, with lowercase names, that a loader can be asked to create.
 */
namespace Spine
{
	public enum AttachmentType
	{
		region,
		regionsequence,
		boundingbox
	}
}
