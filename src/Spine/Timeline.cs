/*
 * Declares a timeline that applies itself to a skeleton between two times, can collect events, and
 * exposes a property id; the Event alias picks Spine.Event over UnityEngine.Event.
 */
using UnityEngine;


using Event = Spine.Event;

namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, bool setupPose, bool mixingOut);
		int PropertyId { get; }
	}
}
