/*
 * Runs the iron armor's flying state on every animator frame. It takes the first shootable entry
 * in the player's target list and turns a gun angle toward it. The body sprite comes from that
 * angle, or from vertical speed when there is no target. It fires when the gun is lined up and the
 * cooldown has passed, moves between three heights above the water on swipes, and updates
 * horizontal auto speed. OnStateEnter must run before any update, because it snaps the player to
 * the Mid height and marks the height tween as finished. The sprite section picked early in
 * OnStateUpdate also chooses the gun offset used for firing.
 */
using UnityEngine;

public class MamboStateIronArmorFly : MamboStateIronArmorMachineBehaviour
{
    /// <summary>
    /// The three heights that GetTargetYWithLevel maps to water height plus 1, 4 and 7.
    /// </summary>
    public enum FlyingLevel
    {
        Bottom,
        Mid,
        Top
    }

    /// <summary>
    /// Matches _targetLevel only once a height tween completes. While they differ, a new swipe is
    /// accepted only after 0.25 s of the tween has passed.
    /// </summary>
    private FlyingLevel _currentLevel;
    private FlyingLevel _targetLevel;
    /// <summary>
    /// Seconds into the current height tween. A value equal to _changeHeightDuration means no tween
    /// is running.
    /// </summary>
    private float _elapsedTarget;

    /// <summary>
    /// Player y when the current tween began. It is the fixed start point of the Lerp, so the tween
    /// does not compound frame by frame.
    /// </summary>
    private float _heightChangeStartPos;
    private const float _changeHeightDuration = 1f;

    /// <summary>
    /// Gun angle in degrees, kept in [0, 360). It turns toward the target angle at a capped rate
    /// instead of snapping.
    /// </summary>
    private float _angle;
    private float _lastFireTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _currentLevel = FlyingLevel.Mid;
        _targetLevel = _currentLevel;
        // Starting at the full duration makes OnStateUpdate skip the tween branch, so the y set
        // just below is kept.
        _elapsedTarget = _changeHeightDuration;
        Vector3 position = _player.transform.position;
        position.y = GetTargetYWithLevel(_currentLevel);
        _player.transform.position = position;

        _angle = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        float localAngle = 0f;
        Enemy nearestEnemy = null;
        // Picks the first entry in list order that is non-null and can be shot. Distance is never
        // compared, and with no such entry localAngle stays 0, so the gun drifts back to pointing
        // right.
        for (int i = 0; i < _player.shootingTargets.Count; i++)
        {
            Enemy enemy = _player.shootingTargets[i];
            if (enemy != null && enemy.CanBeShot())
            {
                nearestEnemy = enemy;
                Vector2 playerPosition = _player.transform.position;
                // The player's right axis rotated by its z angle, so the target angle is measured
                // relative to the player's facing rather than world right.
                Vector2 playerRight = Vector2.right.Rotate(_player.transform.eulerAngles.z);
                Vector2 direction = (Vector2)nearestEnemy.transform.position + nearestEnemy.targetOffset - playerPosition;
                localAngle = Vector2Extension.Angle360(playerRight, direction);
                break;
            }
        }

        // Brings the angle into [0, 360): -30 becomes 330, and 360 becomes 0 through the modulo
        // below.
        if (localAngle < 0f)
        {
            localAngle = localAngle + 360f;
        }

        localAngle = localAngle % 360f;

        // In bullet time the gun turns four times as far per unit of Time.deltaTime.
        float bulletTimeRotationFactor = GameManager.instance.IsBulletTimeEnabled() ? 4f : 1f;
        // MoveTowardsAngle takes the short way round. From 350 toward 10 it passes through 360
        // instead of sweeping back through 180, and the normalization below wraps the result to
        // 0–10.
        _angle = Mathf.MoveTowardsAngle(_angle, localAngle, Time.deltaTime * _vehicle.gunRotationSpeed * bulletTimeRotationFactor);

        if (_angle < 0f)
        {
            _angle = _angle + 360f;
        }

        _angle = _angle % 360f;

        int spriteIndex = 0;

        // Fly sprites are used only with no target and the gun within 1 degree above 0. Because
        // _angle is already in [0, 360), 359.5 goes to the aiming branch.
        if (nearestEnemy == null && Mathf.Abs(_angle) < 1f)
        {
            // Pointing right: Fly sprites
            if (_vehicle.velocity.y > 2f)
            {
                // Vertical speed picks the frame. Above 2 gives the second up frame and between 1
                // and 2 the first, mirrored below -2 and -1 for the down frames. Anything in
                // between shows the idle sprite.
                _vehicle.bodySpriteRenderer.sprite = _vehicle.flyUpSprites[1];
            }
            else if (_vehicle.velocity.y > 1f)
            {
                _vehicle.bodySpriteRenderer.sprite = _vehicle.flyUpSprites[0];
            }
            else if (_vehicle.velocity.y < -2f)
            {
                _vehicle.bodySpriteRenderer.sprite = _vehicle.flyDownSprites[1];
            }
            else if (_vehicle.velocity.y < -1f)
            {
                _vehicle.bodySpriteRenderer.sprite = _vehicle.flyDownSprites[0];
            }
            else
            {
                _vehicle.bodySpriteRenderer.sprite = _vehicle.idleSprite;
            }
        }
        else
        {
            // Aiming sprite
            float sectionSize = 360f / _vehicle.aimingSprites.Length;
            // Shifting by half a section centres each sprite on its direction. With 8 sprites
            // sectionSize is 45: 350 shifts to 12.5 and gives index 0, while 50 shifts to 72.5 and
            // gives index 1.
            float shiftedAngle = _angle + sectionSize * 0.5f;
            shiftedAngle %= 360f;
            if (shiftedAngle < 0f)
            {
                shiftedAngle += 360f;
            }
            spriteIndex = Mathf.FloorToInt(shiftedAngle / sectionSize);
            _vehicle.bodySpriteRenderer.sprite = _vehicle.aimingSprites[spriteIndex];
        }

        // fireRate is the minimum number of seconds between shots. In bullet time it is quartered,
        // so 0.2 s becomes 0.05 s.
        float bulletTimeFireRateFactor = GameManager.instance.IsBulletTimeEnabled() ? 0.25f : 1f;
        float fireRate = _vehicle.fireRate * bulletTimeFireRateFactor;
        // Firing needs a target, the gun within 5 degrees of the target angle and the interval
        // elapsed. Only then is _lastFireTime reset.
        bool fire = nearestEnemy != null && Mathf.Abs(_angle - localAngle) < 5f && Time.time - _lastFireTime >= fireRate;
        if (fire)
        {
            _lastFireTime = Time.time;

            // Random spread centred on the target angle. A dispersion of 10 gives an offset in
            // [-5, 5].
            float angleOffset = Random.Range(-_vehicle.fireAngleDispersion * 0.5f, _vehicle.fireAngleDispersion * 0.5f);
            float angle = localAngle + angleOffset;
            // A target always routes sprite selection through the aiming branch, so spriteIndex
            // here is an aiming section. gunOffsets therefore needs an entry for every aiming
            // sprite.
            Vector3 position = _player.transform.position + (Vector3)_vehicle.gunOffsets[spriteIndex];
            Quaternion rotation = Quaternion.Euler(0f, 0f, -angle);

            Gun gun = Instantiate<Gun>(_vehicle.gunPrefab);
            gun.transform.position = position;
            gun.transform.rotation = rotation;
            gun.enemyGun = false;
            // Shot strength comes from the stage's enemy health multiplier evaluated at the
            // stage's dpsRequired value.
            gun.firePower = GameManager.instance.stage.GetEnemyHealthMultiplier(GameManager.instance.stage.dpsRequired);
            // The travel direction is read back from the gun's final rotation, and the target
            // point is placed one unit along it.
            Vector2 fireDirection = Vector2Extension.Rotate(Vector2.right, gun.transform.rotation.eulerAngles.z);
            gun.targetPosition = (Vector2)gun.transform.position + fireDirection;

            Transform sfxBurstInstance = Instantiate<Transform>(_vehicle.sfxBurstPrefab);
            sfxBurstInstance.transform.position = position;
            sfxBurstInstance.transform.rotation = rotation;
            // The burst effect is parented to the player so it moves with it. The lighting effect
            // below stays where it was spawned.
            sfxBurstInstance.SetParent(_player.transform);

            Transform sfxInstance = Instantiate<Transform>(SfxManager.instance.sfxGunLightingBlue);
            sfxInstance.position = position;
            sfxInstance.rotation = rotation;

            AudioManager.PlayOneShotPitched(_vehicle.audioClipOnGunFire);
        }

        // Swipes are read when idle, or once 0.25 s of a tween have passed so a move can be
        // redirected. Each new tween starts from the current y.
        if (_targetLevel == _currentLevel || _elapsedTarget > 0.25f)
        {
            // Steps are counted from _targetLevel, not _currentLevel, so mid-tween swipes chain
            // from where the player is heading. A swipe up at Top, or down at Bottom, changes
            // nothing.
            if (ScreenTouchManager.instance.UseSwipeUp())
            {
                if (_targetLevel == FlyingLevel.Mid)
                {
                    _targetLevel = FlyingLevel.Top;
                    _elapsedTarget = 0f;
                    _heightChangeStartPos = _player.transform.position.y;
                    AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipChangeHeight);
                }
                else if (_targetLevel == FlyingLevel.Bottom)
                {
                    _targetLevel = FlyingLevel.Mid;
                    _elapsedTarget = 0f;
                    _heightChangeStartPos = _player.transform.position.y;
                    AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipChangeHeight);
                }
            }
            else if (ScreenTouchManager.instance.UseSwipeDown())
            {
                if (_targetLevel == FlyingLevel.Top)
                {
                    _targetLevel = FlyingLevel.Mid;
                    _elapsedTarget = 0f;
                    _heightChangeStartPos = _player.transform.position.y;
                    AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipChangeHeight);
                }
                else if (_targetLevel == FlyingLevel.Mid)
                {
                    _targetLevel = FlyingLevel.Bottom;
                    _elapsedTarget = 0f;
                    _heightChangeStartPos = _player.transform.position.y;
                    AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipChangeHeight);
                }
            }
        }

        // With no tween running, the current y is written back unchanged.
        float targetY = _player.transform.position.y;
        if (_elapsedTarget < _changeHeightDuration)
        {
            // The Min clamp makes _elapsedTarget land exactly on the duration, so the equality
            // check below reliably ends the tween.
            _elapsedTarget = Mathf.Min(_elapsedTarget + Time.deltaTime, _changeHeightDuration);
            // Exponential ease-out puts most of the height change early in the one-second tween.
            float percentage = Easing.Exponential.Out(_elapsedTarget / _changeHeightDuration);

            float desiredY = GetTargetYWithLevel(_targetLevel);
            targetY = Mathf.Lerp(_heightChangeStartPos, desiredY, percentage);

            if (_elapsedTarget == _changeHeightDuration)
            {
                _currentLevel = _targetLevel;
            }
        }

        UpdateVelocityX();

        Vector3 myPosition = _player.transform.position;
        myPosition.y = targetY;
        _player.transform.position = myPosition;
    }

    private float GetTargetYWithLevel(FlyingLevel level)
    {
        // Heights are read from the current water height on every call, so the levels follow the
        // water.
        float waterHeight = Water2D.GetWater2D().waterHeight;

        switch (level)
        {
            case FlyingLevel.Bottom:
                return waterHeight + 1f;
            case FlyingLevel.Top:
                return waterHeight + 7f;
            default:
                return waterHeight + 4f;
        }
    }

    private void UpdateVelocityX()
    {
        // Touching adds acceleration per second; otherwise decceleration is added. Speed is set to
        // 0 only when x approximately equals the bound it is moving toward, and is then clamped to
        // the vehicle's min and max.
        float velocityX = _vehicle.autoMovementVelocityX;
        if (ScreenTouchManager.instance.IsTouchingScreen())
        {
            velocityX += Time.deltaTime * _vehicle.acceleration;
        }
        else
        {
            velocityX += Time.deltaTime * _vehicle.decceleration;
        }

        if (velocityX > 0f && Mathf.Approximately(_player.transform.position.x, _vehicle.maxPositionX))
        {
            velocityX = 0f;
        }
        else if (velocityX < 0f && Mathf.Approximately(_player.transform.position.x, _vehicle.minPositionX))
        {
            velocityX = 0f;
        }

        velocityX = Mathf.Clamp(velocityX, _vehicle.autoMovementMinVelocityX, _vehicle.autoMovementMaxVelocityX);
        _vehicle.autoMovementVelocityX = velocityX;
    }
}
