/*
 * A timeline is applied to a skeleton between lastTime and time, given a list for fired events and
 * an alpha value.
 */
using System.Collections.Generic;

namespace Spine
{
	public interface Timeline
	{
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);
	}
}
