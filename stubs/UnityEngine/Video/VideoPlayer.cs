// Stand-in for UnityEngine.Video.VideoPlayer: the game only holds a reference to one, so it has no members.
namespace UnityEngine.Video {
	public sealed class VideoPlayer : Behaviour { }
}
