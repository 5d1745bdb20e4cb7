/*
 * Hides the difference between legacy Animation components and Animators behind one abstract API.
 * Create picks the backend, Animation first, then Animator, and fails with null when no state name
 * can be resolved. AnimOld forwards almost directly to an AnimationState. AnimNew rebuilds time,
 * length and wrap mode from Animator state info and clip info on layer 0. WrapAnimTime is shared
 * by both so that changing wrap mode keeps the playhead inside the clip.
 */
using UnityEngine;

namespace Beldero.Utils
{

	public abstract class AnimBasic
	{
		/// <summary>
		/// True when the caller gave a name; false when the name was taken from whatever the
		/// component was already playing.
		/// </summary>
		public bool anim_was_specified;
		public string anim_name;

		#region properties
		public abstract float length { get; }
		public abstract float speed { get; set; }
		public abstract float normalizedSpeed { get; set; }
		public abstract float time { get; set; }
		public abstract float normalizedTime { get; set; }
		public abstract WrapMode wrapMode { get; set; }
		public abstract AnimationClip clip { get; }

		public abstract Transform transform { get; }
		public abstract GameObject gameObject { get; }
		public abstract bool enabled { get; set; }

		/// <summary>
		/// Requires the object to be active in the hierarchy and the component enabled, not merely
		/// existing.
		/// </summary>
		public bool isActive {
			get {
				return gameObject != null && gameObject.activeInHierarchy && enabled;
			}
		}
		public abstract bool isPlaying { get; }

		#endregion

		public abstract void Play (float anim_speed, bool speed_is_time);
		public abstract void Stop ();
		public abstract void Update ();

		#region static

		/// <summary>
		/// Returns null for a null object, for an object with neither component, or when the chosen
		/// backend leaves anim_name empty because no matching state or clip was found.
		/// </summary>
		public static AnimBasic Create (GameObject obj, string anim_name)
		{
			if (obj == null)
			{
				Debug.LogError ("Attempt to get \"" + anim_name + "\" animation state of null object");
				return null;
			}

			Animation animation = obj.GetComponent<Animation> ();
			if (animation != null)
			{
				AnimOld result = new AnimOld (animation, anim_name);
				return string.IsNullOrEmpty (result.anim_name) ? null : result;
			}

			Animator animator = obj.GetComponent<Animator> ();
			if (animator != null)
			{
				AnimNew result = new AnimNew (animator, anim_name);
				return string.IsNullOrEmpty (result.anim_name) ? null : result;
			}

			if (Debug.isDebugBuild)
				Debug.LogError (string.Format ("anim {0}: object {1} has no Animation or Animator component!", anim_name, obj.name));

			return null;
		}

		/// <summary>
		/// Maps the raw time into [0, length] under the effective wrap mode. Default falls back to
		/// the clip's mode. Loop: length 2, time 5 gives 1, and time -0.5 gives 1.5. PingPong folds
		/// over twice the length: time 3 gives 4 - 3 = 1. Any other mode clamps.
		/// </summary>
		public float WrapAnimTime ()
		{
			float result = time;

			float length = this.length;
			WrapMode wrap_mode = wrapMode;
			if (wrap_mode == WrapMode.Default) {
				wrap_mode = clip.wrapMode;
			}

			switch (wrap_mode) {
			case WrapMode.Loop:
				result = result % length;
				if (result < 0)
					result += length;
				break;
			case WrapMode.PingPong:
				float length_twice = 2 * length;
				result = result % length_twice;
				if (result < 0)
					result += length_twice;
				if (result > length)
					result = length_twice - result;
				break;
			default:
				result = Mathf.Clamp (result, 0, length);
				break;
			}

			return result;
		}

		#endregion 

	}

	public class AnimOld : AnimBasic
	{

		public Animation animation;
		public AnimationState state;

		/// <summary>
		/// With no name given, it takes the first state that is currently playing. A name with no
		/// state is looked up in Resources under Animation/ and then Animations/, and the clip is
		/// added under that name. If both fail, anim_name is cleared so Create returns null.
		/// </summary>
		public AnimOld (Animation animation, string anim_name)
		{
			anim_was_specified = !string.IsNullOrEmpty (anim_name);
			if (!anim_was_specified) {
				// guess
				foreach (AnimationState state in animation) {
					if (animation.IsPlaying (state.name)) {
						anim_name = state.name;
						break;
					}
				}
			}
			this.anim_name = anim_name;

			this.animation = animation;
			if (!string.IsNullOrEmpty (anim_name)) {
				this.state = animation [anim_name];
				if (this.state == null) { // state not found, but Resources/Animation/name or Resources/Animations/name may exist
					var animation_clip = Resources.Load<AnimationClip> ("Animation/" + anim_name);
					if (!animation_clip) // Animation/name is not found
						animation_clip = Resources.Load<AnimationClip> ("Animations/" + anim_name);
					
					if (animation_clip) { // Animation/name or Animations/name found
						animation.AddClip (animation_clip, anim_name);
						this.state = animation [anim_name];
					}
				}
				if (this.state == null) // no state
					this.anim_name = "";
			}
		}

		#region properties

		override public float length {
			get {
				return state.length;
			}
		}

		override public float speed {
			get {
				return state.speed;
			}
			set {
				state.speed = value;
			}
		}

		override public float normalizedSpeed {
			get {
				return state.normalizedSpeed;
			}
			set {
				state.normalizedSpeed = value;
			}
		}

		override public float time {
			get {
				return state.time;
			}
			set {
				state.time = value;
			}
		}

		override public float normalizedTime {
			get {
				return state.normalizedTime;
			}
			set {
				state.normalizedTime = value;
			}
		}

		override public WrapMode wrapMode {
			get {
				return state.wrapMode;
			}
			// The position is wrapped under the old mode before switching. A looped time of 5 on a
			// 2 s clip becomes 1 rather than being clamped to 2 under Once.
			set {
				float time = WrapAnimTime ();

				state.wrapMode = value;
				this.time = time;
			}
		}

		override public AnimationClip clip {
			get {
				return state.clip;
			}
		}

		override public Transform transform {
			get {
				return animation.transform;
			}
		}

		override public GameObject gameObject {
			get {
				return animation.gameObject;
			}
		}

		override public bool enabled {
			get {
				return animation.enabled;
			}
			set {
				animation.enabled = value;
			}
		}

		override public bool isPlaying {
			get {
				return animation.isPlaying;
			}
		}

		#endregion

		/// <summary>
		/// With speed_is_time, the caller passes the reciprocal of the wanted duration, and
		/// multiplying by length yields the playback speed. A negative speed starts from the end so
		/// the clip runs backwards over its whole length. StopAll stops the component's other
		/// states.
		/// </summary>
		override public void Play (float anim_speed, bool speed_is_time)
		{
			if (speed_is_time)
			{
				anim_speed *= length;
			}

			speed = anim_speed;
			if (anim_speed < 0)
				time = length;
			animation.Play (anim_name, PlayMode.StopAll);
		}

		override public void Stop ()
		{
			animation.Stop (anim_name);
		}

		/// <summary>
		/// Sample applies the current state to the object immediately, without waiting for the next
		/// frame.
		/// </summary>
		override public void Update ()
		{
			animation.Sample ();
		}
	}

	/// <summary>
	/// Works only on layer 0 and identifies the state by the full path "Base Layer.&lt;name&gt;",
	/// so the state must sit directly in the base layer under the clip's name.
	/// </summary>
	public class AnimNew : AnimBasic
	{
		
		public Animator animator;
		/// <summary>
		/// Cached snapshot that length reads. It is refreshed only by Asi(), which the constructor,
		/// normalizedTime, isPlaying and Play call.
		/// </summary>
		public AnimatorStateInfo asi;
		private int _hash;
		private AnimationClip _clip;
		/// <summary>
		/// Holds the wrap mode when no clip is resolved, and is reapplied to the clip on each Play.
		/// </summary>
		private WrapMode _wrap_mode;

		public AnimNew (Animator animator, string anim_name)
		{
			anim_was_specified = !string.IsNullOrEmpty (anim_name);
			if (!anim_was_specified)
			{
				// With no name given, it takes the first clip currently playing on layer 0 and
				// uses its name.
				var clip_infos = animator.GetCurrentAnimatorClipInfo (0);
				if (clip_infos.Length != 0)
				{
					var clip = clip_infos [0].clip;
					if (clip != null)
						anim_name = clip.name;
				}
			}
			this.anim_name = anim_name;

			this.animator = animator;
			_hash = Animator.StringToHash ("Base Layer." + anim_name);
			Asi ();
			Clip ();
			if (_clip != null) {
				_wrap_mode = _clip.wrapMode;
			}
		}

		#region properties
		override public float length { 
			get { 
				return asi.length;
			}
		}

		override public float speed { 
			get { 
				return animator.speed;
			}
			set { 
				animator.speed = value;
			}
		}

		/// <summary>
		/// Derived from the Animator's global speed, for example speed 1 on a 4 s state gives 0.25
		/// per second. Setting it changes the speed of the whole Animator.
		/// </summary>
		override public float normalizedSpeed { 
			get { 
				return speed / length;
			}
			set { 
				speed = value * length;
			}
		}

		/// <summary>
		/// Seconds are converted through normalizedTime, so setting time restarts the state at
		/// value / length.
		/// </summary>
		override public float time { 
			get { 
				return normalizedTime * length;
			}
			set { 
				normalizedTime = value / length;
			}
		}

		override public float normalizedTime { 
			get { 
				return Asi ().normalizedTime;
			}
			// Playing the state at the given normalized offset is how the position is moved.
			set { 
				animator.Play (_hash, 0, value);
			}
		}

		override public WrapMode wrapMode { 
			get {
				if (clip == null)
					return _wrap_mode;

				return clip.wrapMode;
			}
			// Writes into the clip asset itself, after wrapping the time under the old mode as in
			// AnimOld.
			set {
				if (clip == null)
				{
					_wrap_mode = value;
					return;
				}

				float time = WrapAnimTime ();

				clip.wrapMode = value;
				_wrap_mode = value;

				this.time = time;
			}
		}

		override public AnimationClip clip { 
			get { 
				return _clip;
			}
		}

		override public Transform transform { 
			get { 
				return animator.transform;
			}
		}

		override public GameObject gameObject { 
			get { 
				return animator.gameObject;
			}
		}

		override public bool enabled { 
			get { 
				return animator.enabled;
			}
			set { 
				animator.enabled = value;
			}
		}
		override public bool isPlaying { 
			get { 

				Asi ();

				// Not playing if neither the current nor the next state matches the name.
				// Otherwise it is still playing while forward time is below 1 or backward time is
				// above 0.
				if (!asi.IsName(anim_name)) 
				{
					return false;
				} 
				else 
				{
					if (speed >= 0) 
						return asi.normalizedTime < 1 ? true : false;
					else 
						return asi.normalizedTime > 0 ? true : false;
				}
			}
		}

		#endregion

		/// <summary>
		/// Prefers the current state when its hash matches and otherwise takes the next state, the
		/// target of a running transition.
		/// </summary>
		private AnimatorStateInfo Asi (){
			var asiC = animatorStateInfoC;
			asi = asiC.fullPathHash == _hash ? asiC : animatorStateInfoN;
			return asi;
		}

		private AnimationClip GetClip(AnimatorClipInfo[] ai) {
			return ai.Length == 0 ? null : ai[0].clip;
		}

		/// <summary>
		/// Same choice as Asi, matching by clip name. The next clip info may be empty, which gives
		/// null.
		/// </summary>
		private AnimationClip Clip () {
			var clipC = clipClipInfoC;
			_clip = (clipC != null && clipC.name == anim_name) ? clipC : clipClipInfoN;
			return _clip;
		}


		private AnimatorStateInfo animatorStateInfoC
		{
			get { return animator.GetCurrentAnimatorStateInfo (0); }
		}

		private AnimatorStateInfo animatorStateInfoN
		{
			get { return animator.GetNextAnimatorStateInfo (0); }
		}

		private AnimationClip clipClipInfoC {
			get { return GetClip(animator.GetCurrentAnimatorClipInfo (0)); }
		}

		private AnimationClip clipClipInfoN {
			get { return GetClip(animator.GetNextAnimatorClipInfo (0)); }
		}

		/// <summary>
		/// Update(0) makes the Animator enter the state at once, so the following Asi and Clip
		/// calls see it. On failure it returns before touching speed or wrap mode.
		/// </summary>
		public override void Play (float anim_speed, bool speed_is_time)
		{
			try {
				animator.Play (anim_name, 0, 0);
				animator.Update (0f);
			} catch {
				if (Debug.isDebugBuild)
					Debug.LogError ("Animation state '" + anim_name + "' not found (object: '" + animator.name + "')");
				return;
			}

			Asi ();
			Clip ();
			// Pushes the stored wrap mode onto the freshly resolved clip, wrapping the time with
			// it.
			wrapMode = _wrap_mode;

			if (speed_is_time) {
				anim_speed *= length;
			}

			speed = anim_speed;
			if (anim_speed < 0)
				time = length;
		}

		/// <summary>
		/// Freezes at the current position instead of resetting, and since speed is Animator-wide
		/// it halts every layer.
		/// </summary>
		public override void Stop ()
		{
			animator.speed = 0f;
		}

		public override void Update ()
		{
			animator.Update (0);
		}
	}
}
