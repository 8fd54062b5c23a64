// Stand-in for the spine-unity runtime (not its code): only the names that BuddyAnim uses.
using UnityEngine;

namespace Spine
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;
    }

    public class AnimationState
    {
    }

    public class EventData
    {
        public string Name { get; }
    }

    public class Event
    {
        public EventData Data { get; }
    }
}
