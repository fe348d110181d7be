// Stands in for spine-unity (namespace Spine.Unity: SkeletonAnimation and the Bone, Slot and
// PointAttachment extensions). Plain stand-in of a renderer, written from the game's calls
// (EnemyBossDroid*): the component keeps the animation name (in a serialized field, so a copy made by
// Instantiate starts it as it wakes), loop and time scale it is given and
// advances the animation's track time by Time.deltaTime * timeScale each frame; the extensions read and
// write bone positions in skeleton space (the component's local space) and keep slot colours.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public Skeleton skeleton = new Skeleton();
		public AnimationState state = new AnimationState();
		/// <summary>Whether an animation set through AnimationName repeats.</summary>
		public bool loop;
		public float timeScale = 1f;
		[SerializeField] string _animationName;

		/// <summary>
		/// The animation playing on track 0 (null when none). Setting another name starts it from the
		/// beginning with the current loop; setting the same name leaves it playing.
		/// </summary>
		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry != null ? entry.Animation.Name : null;
			}
			set
			{
				if (value == AnimationName)
				{
					return;
				}
				_animationName = value;
				if (string.IsNullOrEmpty(value))
				{
					state.ClearTrack(0);
				}
				else
				{
					state.SetAnimation(0, value, loop);
				}
			}
		}

		void Awake()
		{
			if (!string.IsNullOrEmpty(_animationName))
			{
				state.SetAnimation(0, _animationName, loop);
			}
		}

		void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}

	public static class SkeletonExtensions
	{
		public static Vector2 GetLocalPosition(this Bone bone)
		{
			return new Vector2(bone.X, bone.Y);
		}

		public static void SetPosition(this Bone bone, Vector2 position)
		{
			bone.X = position.x;
			bone.Y = position.y;
		}

		/// <summary>Bones have no parent here, so skeleton space is the bone's local space.</summary>
		public static void SetPositionSkeletonSpace(this Bone bone, Vector2 skeletonSpacePosition)
		{
			SetPosition(bone, skeletonSpacePosition);
		}

		/// <summary>The bone's position in world space, given the skeleton's transform.</summary>
		public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform)
		{
			return spineGameObjectTransform.TransformPoint(new Vector3(bone.X, bone.Y, 0f));
		}

		/// <summary>The point's position in world space, given the bone it hangs from and the skeleton's transform.</summary>
		public static Vector3 GetWorldPosition(this PointAttachment attachment, Bone bone, Transform spineGameObjectTransform)
		{
			float x;
			float y;
			attachment.ComputeWorldPosition(bone, out x, out y);
			return spineGameObjectTransform.TransformPoint(new Vector3(x, y, 0f));
		}

		public static void SetColor(this Slot slot, Color color)
		{
			slot.R = color.r;
			slot.G = color.g;
			slot.B = color.b;
			slot.A = color.a;
		}
	}
}
