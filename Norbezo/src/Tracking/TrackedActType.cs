/*
 * Byte-backed kinds of tracked act; trailing comments give their values.
 */
namespace Norbezo.Tracking
{
    public enum TrackedActType : byte
	{
		Touch,				// 0
		Swipe,				// 1
        Internal      // 2
	}
}
