// Stands in for the Spine runtime (namespace Spine: Skeleton, Bone, Slot, PointAttachment,
// AnimationState, TrackEntry, Animation). Plain stand-in of a renderer, written from the game's calls
// (EnemyBossDroid*): it keeps the animation, loop, time scale, bone positions and slot colours it is
// given and draws nothing. The skeleton data (bones, slots, attachments, animations) lives in art files
// that are not here: each bone, slot, attachment or animation is made at rest (at the origin, no
// rotation, an animation 1 s long) the first time it is asked for, and kept from then on.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		private readonly Dictionary<string, Bone> _bones = new Dictionary<string, Bone>();
		private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
		private readonly Dictionary<string, Attachment> _attachments = new Dictionary<string, Attachment>();

		public Bone FindBone(string boneName)
		{
			Bone bone;
			if (!_bones.TryGetValue(boneName, out bone))
			{
				bone = new Bone(boneName);
				_bones[boneName] = bone;
			}
			return bone;
		}

		public Slot FindSlot(string slotName)
		{
			Slot slot;
			if (!_slots.TryGetValue(slotName, out slot))
			{
				slot = new Slot(slotName);
				_slots[slotName] = slot;
			}
			return slot;
		}

		/// <summary>The named attachment of the named slot (the game only asks for point attachments).</summary>
		public Attachment GetAttachment(string slotName, string attachmentName)
		{
			string key = slotName + "/" + attachmentName;
			Attachment attachment;
			if (!_attachments.TryGetValue(key, out attachment))
			{
				attachment = new PointAttachment(attachmentName);
				_attachments[key] = attachment;
			}
			return attachment;
		}
	}

	/// <summary>
	/// A bone of the skeleton. Bones here have no parent, so the local position and rotation are also
	/// the skeleton-space ones.
	/// </summary>
	public class Bone
	{
		public Bone(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public float X { get; set; }
		public float Y { get; set; }
		/// <summary>Degrees, counter-clockwise.</summary>
		public float Rotation { get; set; }

		/// <summary>A rotation given in this bone's space, in skeleton space.</summary>
		public float LocalToWorldRotation(float localRotation)
		{
			return Rotation + localRotation;
		}
	}

	public class Slot
	{
		public Slot(string name)
		{
			Name = name;
			R = G = B = A = 1f;
		}

		public string Name { get; private set; }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }
	}

	public abstract class Attachment
	{
		protected Attachment(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>A point placed in a bone's space.</summary>
	public class PointAttachment : Attachment
	{
		public PointAttachment(string name) : base(name)
		{
		}

		public float X { get; set; }
		public float Y { get; set; }

		/// <summary>The point in skeleton space, given the bone it hangs from.</summary>
		internal void ComputeWorldPosition(Bone bone, out float worldX, out float worldY)
		{
			double radians = bone.Rotation * Math.PI / 180.0;
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			worldX = bone.X + X * cos - Y * sin;
			worldY = bone.Y + X * sin + Y * cos;
		}
	}

	public class Animation
	{
		public Animation(string name)
		{
			Name = name;
			Duration = 1f;
		}

		public string Name { get; private set; }
		/// <summary>Seconds one play of the animation lasts.</summary>
		public float Duration { get; set; }
	}

	/// <summary>An animation playing on a track.</summary>
	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; internal set; }
		/// <summary>Seconds played since the animation was set; keeps growing across loops.</summary>
		public float TrackTime { get; set; }
	}

	public class AnimationState
	{
		private readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();
		private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		/// <summary>The entry playing on the track; null when nothing is set on it.</summary>
		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return _tracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		internal TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation;
			if (!_animations.TryGetValue(animationName, out animation))
			{
				animation = new Animation(animationName);
				_animations[animationName] = animation;
			}
			TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop };
			_tracks[trackIndex] = entry;
			return entry;
		}

		internal void ClearTrack(int trackIndex)
		{
			_tracks.Remove(trackIndex);
		}

		/// <summary>Moves every track on by the seconds given.</summary>
		internal void Update(float delta)
		{
			foreach (TrackEntry entry in _tracks.Values)
			{
				entry.TrackTime += delta;
			}
		}
	}
}
