using System;

/// <summary>
/// Flags that define which tile flipping flags are supported
/// </summary>
[Flags]
public enum tk2dTileFlags
{
	None = 0,
	/// <summary>
	/// Bits 24 to 26; combine with bitwise OR, test with bitwise AND.
	/// </summary>
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
