/*
 * Jump phase of the droid boss, run as steps in OnStateUpdate. The droid walks 2.5 units forward,
 * switches to the one-shot jumping animation, then drifts back with the terrain to half a unit
 * behind its starting x. It launches with a computed velocity and fires one burst straight down
 * near the top of the rise. When the front foot is back on the ground, the state sets the "back"
 * trigger.
 */
using UnityEngine;

public class EnemyBossDroidJump : StateMachineBehaviour
{
    private EnemyBossDroid _droid;
    private float _positionForwardTargetX;
    private float _positionJumpTargetX;
    private bool _movingForward;
    private bool _canBulletTime;
    private bool _canFire;
    private bool _onAir;
    private const float _gravity = 10.0f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid = animator.GetComponent<EnemyBossDroid>();
        _positionJumpTargetX = _droid.transform.position.x - 0.5f;
        _positionForwardTargetX = _droid.transform.position.x + 2.5f;
        _movingForward = true;
        _canBulletTime = true;
        _canFire = true;
        _onAir = false;
        _droid.WarnJump();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_movingForward)
        {
            Vector3 pos = _droid.transform.position;
            pos.x = Mathf.MoveTowards(pos.x, _positionForwardTargetX, Time.deltaTime * 2.0f);
            _droid.transform.position = pos;
            _movingForward = pos.x < _positionForwardTargetX;
        }
        else if (!_droid.skeletonAnimation.AnimationName.Equals("jumping"))
        {
            _droid.skeletonAnimation.loop = false;
            _droid.skeletonAnimation.timeScale = 1.0f;
            _droid.skeletonAnimation.AnimationName = "jumping";
        }
        else
        {
            if (_onAir)
            {
                if (_droid.droidRigidBody2D.velocity.y > 0.0f)
                {
                    // Fires only late in the rise, once vertical speed falls below 2.5. The
                    // droid's Update overwrites the downward vector again next frame.
                    if (_droid.droidRigidBody2D.velocity.y < 2.5f && _canFire)
                    {
                        _droid.weaponSourceMachineGun.autoTargetVector = Vector2.down;
                        _droid.weaponSourceMachineGun.FireOneBurst(false);
                        _canFire = false;
                    }
                }
                if (_droid.droidRigidBody2D.velocity.y <= 1.0f)
                {
                    float terrainHeight = Terrain2D.GetTerrain2D().GetHeight(_droid.footFrontNode.position.x);
                    if (Mathf.Abs(_droid.footFrontNode.position.y - terrainHeight) < 0.5f)
                    {
                        animator.SetTrigger("back");
                    }
                }
            }
            else
            {
                if (!GameManager.instance.IsBulletTimeEnabled() && _canBulletTime)
                {
                    // Bullet time starts only once, half a unit before launch, which is when the
                    // droid is back at its starting x.
                    if (_droid.transform.position.x <= _positionJumpTargetX + 0.5f)
                    {
                        GameManager.instance.EnableBulletTime(1.5f, true);
                        _canBulletTime = false;
                    }
                }
                if (_droid.transform.position.x <= _positionJumpTargetX)
                {
                    Instantiate<Transform>(SfxManager.instance.compositeTerrainExplosionDustBig, _droid.transform.position, Quaternion.identity);
                    _droid.droidRigidBody2D.velocity = CalcJumpLinearVelocity();
                    _onAir = true;
                }
                else
                {
                    Vector3 pos = _droid.transform.position;
                    // Needs a positive terrain speed; at zero the droid never reaches the launch
                    // point.
                    pos.x -= Terrain2D.GetTerrain2D().terrainSpeed * Time.deltaTime;
                    _droid.transform.position = pos;
                }
            }
        }
    }

    private Vector2 CalcJumpLinearVelocity()
    {
        Vector2 target = new Vector2(CameraExtension.GetOrtographicSizeWidth(GameCamera.instance.GetCamera()) * 2.0f + 2.0f, _droid.transform.position.y);

        // The apex sits at y 11, halfway to a landing x two units past twice the camera width. The
        // droid must be below y 11, or the square root yields zero or NaN.
        Vector2 trajectoryHeight = new Vector2((_droid.transform.position.x + target.x) * 0.5f, 11.0f);
        Vector2 displacementY = trajectoryHeight - (Vector2) _droid.transform.position;
        float gravity = -Physics2D.gravity.y * _droid.droidRigidBody2D.gravityScale;
        float timeToImpactX = Mathf.Sqrt(2.0f * displacementY.y / gravity);   //In that time, target must be reached on X
        // Vertical speed g·t reaches the apex in t, and horizontal speed covers half the distance
        // in t, so by symmetry the landing x comes at 2t. Example: from (6, 1) with width 8,
        // gravity 9.81 and scale 1, the apex is (12, 11), t ≈ 1.43 s and velocity ≈ (4.2, 14.0).
        return new Vector2(displacementY.x / timeToImpactX, timeToImpactX * gravity);
    }
}
