/*
 * Walking boss whose Spine skeleton drives its weapons. Start caches the bones, slots and point
 * attachments it needs. Each frame, Update paces the walk cycle to the terrain scroll, plays
 * footsteps and dust, and moves the foot nodes and both weapon sources to the current bone
 * positions. Animator state behaviours call AimToPosition to steer the arm constraints, and
 * WarnAttack or WarnJump to blink a warning slot.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EnemyBossDroid : Enemy
{
    [Header("Boss droid")]
    public SkeletonAnimation skeletonAnimation;
    public Transform footFrontNode;
    public Transform footBackNode;
    public AudioSource footFrontAudioSource;
    public AudioSource footBackAudioSource;
    public Rigidbody2D droidRigidBody2D;
    public EnemyWeaponSourceFixedDouble weaponSourceMachineGun;
    public EnemyWeaponSourceFixed weaponSourceMortar;
    public HorizontalStayMovement horizontalStayMovement;
    private PointAttachment _weaponSourceFrontPointAttachment;
    private PointAttachment _weaponSourceBackPointAttachment;
    private Bone _footFrontBone;
    private Bone _footBackBone;
    private Bone _armFrontBone;
    private Bone _armFrontBoneConstraint;
    private Bone _armBackBoneConstraint;
    private Bone _handFrontBone;
    private Bone _handBackBone;
    private Slot _warningAttackSlot;
    private Slot _warningJumpSlot;
    private float _armFrontBoneConstraintDistance;
    private float _lastWalkingAnimationPercentage = 1.0f;
    private Coroutine _warningAttackCoroutine;
    private Coroutine _warningJumpCoroutine;

    protected override void Start()
    {
        base.Start();

        _footFrontBone = skeletonAnimation.skeleton.FindBone("footFront");
        _footBackBone = skeletonAnimation.skeleton.FindBone("footBack");
        // The cast throws if the attachment found is not a PointAttachment.
        _weaponSourceFrontPointAttachment = (PointAttachment) skeletonAnimation.skeleton.GetAttachment("weaponSourceFront", "weaponSourceFront");
        _weaponSourceBackPointAttachment = (PointAttachment) skeletonAnimation.skeleton.GetAttachment("weaponSourceBack", "weaponSourceBack");
        _armFrontBone = skeletonAnimation.skeleton.FindBone("armFront");
        _armFrontBoneConstraint = skeletonAnimation.skeleton.FindBone("constraintArmFront");
        _armBackBoneConstraint = skeletonAnimation.skeleton.FindBone("constraintArmBack");
        _handFrontBone = skeletonAnimation.skeleton.FindBone("handFront");
        _handBackBone = skeletonAnimation.skeleton.FindBone("handBack");
        _warningAttackSlot = skeletonAnimation.skeleton.FindSlot("warningAttack");
        _warningJumpSlot = skeletonAnimation.skeleton.FindSlot("warningJump");

        // Both warning slots start fully transparent, so they show only while a warning coroutine
        // blinks them.
        _warningJumpSlot.SetColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));
        _warningAttackSlot.SetColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));

        // Rest reach of the front arm, measured before any aiming; AimToPosition keeps the
        // constraint at 1.1 times this distance from the arm bone.
        _armFrontBoneConstraintDistance = (_armFrontBoneConstraint.GetLocalPosition() - _armFrontBone.GetLocalPosition()).magnitude;

        footFrontAudioSource.Stop();
        footBackAudioSource.Stop();
    }

    void OnDisable()
    {
        if (_warningAttackCoroutine != null) StopCoroutine(_warningAttackCoroutine);
        if (_warningJumpCoroutine != null) StopCoroutine(_warningJumpCoroutine);
    }

    public void WarnAttack()
    {
        _warningAttackCoroutine = StartCoroutine(WarningSlotCoroutine(_warningAttackSlot, 0.6f, 3));
    }

    public void WarnJump()
    {
        _warningJumpCoroutine = StartCoroutine(WarningSlotCoroutine(_warningJumpSlot, 1.5f, 3));
    }

    private IEnumerator WarningSlotCoroutine(Slot slot, float duration, int numWarnings)
    {
        // Each blink is a triangle wave. For WarnAttack, 0.6 s over 3 blinks gives 0.2 s loops,
        // with alpha rising from 0 to 1 in 0.1 s and falling back in 0.1 s.
        float loopDuration = duration / numWarnings;
        float halfLoopDuration = loopDuration * 0.5f;
        for (int i = 0; i < numWarnings; ++i)
        {
            float elapsed = 0.0f;
            while (elapsed < loopDuration)
            {
                elapsed = Mathf.Min(elapsed + Time.deltaTime, loopDuration);
                float alpha;
                if (elapsed <= halfLoopDuration)
                {
                    alpha = (elapsed / halfLoopDuration);
                }
                else
                {
                    alpha = (loopDuration - elapsed) / halfLoopDuration;
                }

                slot.SetColor(new Color(1.0f, 1.0f, 1.0f, alpha));

                yield return null;
            }
        }

        slot.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
    }

    void Update()
    {
        //Control walking rate according to terrain speed
        if (skeletonAnimation.AnimationName.Equals("walking"))
        {
            float animationDuration = skeletonAnimation.state.GetCurrent(0).Animation.Duration;
            // Track time modulo the clip length gives the position inside the current cycle, from
            // 0 to 1 after the division.
            float animationTrackTime = skeletonAnimation.state.GetCurrent(0).TrackTime % animationDuration;
            float animationPercentage = animationTrackTime / animationDuration;
            // A quarter of the terrain speed, so a terrain speed of 4 plays the walk at normal
            // rate.
            skeletonAnimation.timeScale = Terrain2D.GetTerrain2D().terrainSpeed * 0.25f;

            //Play land sfx and build FX effect
            if (skeletonAnimation.timeScale > 0.0f)
            {
                // A drop in the cycle fraction means the loop wrapped, which is when the front
                // foot lands. The starting value 1.0 makes the first walking frame count as a
                // landing.
                if (_lastWalkingAnimationPercentage > animationPercentage)
                {
                    footFrontAudioSource.Stop();
                    footFrontAudioSource.Play();
                    Instantiate<Transform>(SfxManager.instance.sfxLanding, footFrontNode.position + Vector3.up * 0.5f, Quaternion.identity);
                }
                // The back foot lands when the cycle crosses its halfway point.
                if (_lastWalkingAnimationPercentage < 0.5f && animationPercentage >= 0.5f)
                {
                    footBackAudioSource.Stop();
                    footBackAudioSource.Play();
                    Instantiate<Transform>(SfxManager.instance.sfxLanding, footBackNode.position + Vector3.up * 0.5f, Quaternion.identity);
                }
                _lastWalkingAnimationPercentage = animationPercentage;
            }

            // Stretches the clip to one real-time cycle: a 2 s cycle at time scale 0.5 takes 4 s,
            // so a 1 s clip gets pitch 0.25. At time scale 0, pitch becomes 0.
            footFrontAudioSource.pitch = footFrontAudioSource.clip.length / (animationDuration / skeletonAnimation.timeScale);
        }

        //Locate EnemyWeaponSource according to attach points
        footFrontNode.position = _footFrontBone.GetWorldPosition(skeletonAnimation.transform);
        footBackNode.position = _footBackBone.GetWorldPosition(skeletonAnimation.transform);
        // Source positions are stored in the weapon's local space, taken from the point
        // attachments on each hand bone.
        weaponSourceMachineGun.sourcePosition1 = weaponSourceMachineGun.transform.InverseTransformPoint(_weaponSourceFrontPointAttachment.GetWorldPosition(_handFrontBone, skeletonAnimation.transform));
        weaponSourceMachineGun.sourcePosition2 = weaponSourceMachineGun.transform.InverseTransformPoint(_weaponSourceBackPointAttachment.GetWorldPosition(_handBackBone, skeletonAnimation.transform));
        weaponSourceMachineGun.autoTargetVector = Vector2.right.Rotate(_handFrontBone.LocalToWorldRotation(0.0f));
        weaponSourceMortar.sourcePosition = weaponSourceMachineGun.sourcePosition1;
        weaponSourceMortar.autoTargetVector = weaponSourceMachineGun.autoTargetVector;
    }

    public void AimToPosition(Vector2 position, bool bothHands = true)
    {
        Vector2 targetPosition = position - (Vector2)skeletonAnimation.transform.position;
        Vector2 armPosition = _armFrontBoneConstraint.GetLocalPosition();
        // The constraint is moved straight to the target here only to measure its direction from
        // the arm bone. The saved armPosition is where the real move below starts.
        _armFrontBoneConstraint.SetPositionSkeletonSpace(targetPosition);
        Vector2 direction = (_armFrontBoneConstraint.GetLocalPosition() - _armFrontBone.GetLocalPosition()).normalized;
        // Whatever the target distance, the goal point sits 1.1 times the rest reach from the arm
        // bone along that direction.
        Vector2 armConstraint = _armFrontBone.GetLocalPosition() + direction * _armFrontBoneConstraintDistance * 1.1f;
        // Moves toward that goal at no more than 5 units per second, so the aim turns smoothly
        // rather than snapping.
        Vector2 newArmPosition = Vector2.MoveTowards(armPosition, armConstraint, 5.0f * Time.deltaTime);
        _armFrontBoneConstraint.SetPosition(newArmPosition);

        if (bothHands)
        {
            // The back arm moves toward the target itself, with no reach clamp, at the same 5
            // units per second.
            _armBackBoneConstraint.SetPosition(Vector2.MoveTowards(_armBackBoneConstraint.GetLocalPosition(), targetPosition, 5.0f * Time.deltaTime));
        }
    }
}
