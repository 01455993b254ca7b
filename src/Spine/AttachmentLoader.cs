/*
 * Defines a factory that creates an attachment of a given type and name for a skin.
 */
using System;

namespace Spine
{
	public interface AttachmentLoader
	{
		Attachment NewAttachment (Skin skin, AttachmentType type, String name);
	}
}
