/*
 * Zeppelin boss that descends over 3 s from height 16 to 8 above the terrain's minimum height. It
 * starts at 80% of the camera's orthographic width. When the descent ends, it starts bobbing,
 * sideways patrol, machine-gun fire and submarine spawning. OnDestroyByHits stops the firing and
 * submarine coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyBossZeppelin : Enemy
{
    public EnemyWeaponSource machineGunLeft;
    public EnemyWeaponSource machineGunRight;

    [Space, Header("Zeppelin")]
    public float maxSpeed = 3f;
    public float acceleration = 1f;
    public float marginX = 2f;

    float _velocityX = 0f;
    bool _right = true;
    Coroutine _firingCoroutine;
    Coroutine _submarinesCoroutine;

    protected override void Start()
    {
        base.Start();

        float duration = 3f;
        float height = 16f;
        float py = Terrain2D.GetTerrain2D().terrainMinHeight + 8;
        float width = CameraExtension.GetOrtographicSizeWidth(Camera.main) * 0.8f;
        float sign = 1;

        transform.position = new Vector3(width * sign, height);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMoveY(py, duration).SetEase(Ease.OutCubic));
        seq.AppendCallback(StartMovement);
        seq.AppendCallback(StartFiring);
    }

    protected override void OnDestroyByHits()
    {
        base.OnDestroyByHits();
        if (_firingCoroutine != null)
            StopCoroutine(_firingCoroutine);
        if (_submarinesCoroutine != null)
            StopCoroutine(_submarinesCoroutine);
    }

    void StartFiring()
    {
        _firingCoroutine = StartCoroutine(FiringMachineGun());
        _submarinesCoroutine = StartCoroutine(SpawnSubmarines());
    }

    IEnumerator FiringMachineGun()
    {
        float machineGunElapsed = 0f;
        while (true)
        {
            // The burst rate is read every frame from the left gun's data and also paces the right
            // gun.
            float burstRate = machineGunLeft.weaponData.GetBurstRate();

            machineGunElapsed += Time.deltaTime;

            if (machineGunElapsed >= burstRate)
            {
                float width = machineGunRight.transform.position.x - machineGunLeft.transform.position.x;
                float playerX = _player.transform.position.x;

                machineGunElapsed = 0f;
                // Width is the gap between the guns. Example: guns at x 0 and 4 with the player at
                // 6, so only the right gun fires; with the player at 2, both guns fire.
                if (playerX <= machineGunLeft.transform.position.x || Mathf.Abs(playerX - machineGunLeft.transform.position.x) <= width)
                {
                    // A negative elapsed value adds the burst's firing time to the wait. When both
                    // guns fire, the right gun's value overwrites the left's.
                    machineGunElapsed = -machineGunLeft.FireOneBurst(true); //burst rate - total firing time
                }

                if (playerX >= machineGunRight.transform.position.x || Mathf.Abs(playerX - machineGunRight.transform.position.x) <= width)
                {
                    machineGunElapsed = -machineGunRight.FireOneBurst(true);
                }
            }
            yield return null;
        }
    }

    IEnumerator SpawnSubmarines()
    {
        yield return new WaitForSeconds(3f);

        while (true)
        {
            float waitTime = Random.Range(6f, 11f);
            yield return new WaitForSeconds(waitTime);
            if (healthBar.health <= 0)
            {
                break;
            }

            // More submarines as health falls: 2 at full health, 3 at half, 4 at zero.
            int numSubmarines = Mathf.RoundToInt(Mathf.Lerp(2f, 4f, 1 - healthBar.GetHealthPercentage()));

            for (int i = 0; i < numSubmarines; i++)
            {
                EnemyManager.instance.InstantiateEnemy(Enemy.Type.SubmarineRocket, null);
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    void StartMovement()
    {
        StartCoroutine("Movement");
    }

    IEnumerator Movement()
    {
        // Bobs 0.25 up and back every 4 s, forever; only Y is tweened, so the X movement below
        // does not conflict.
        Tweener moveUp = transform.DOMoveY(transform.position.y + 0.25f, 2f);
        Tweener moveDown = transform.DOMoveY(transform.position.y, 2f);
        Sequence seq = DOTween.Sequence();
        seq.Append(moveUp);
        seq.Append(moveDown);
        seq.SetLoops(-1);

        while (true)
        {
            yield return null;

            // The patrol runs between x = marginX and x = full camera width minus marginX.
            float cameraWidth = Camera.main.orthographicSize * 2f * Camera.main.aspect;

            if (_right)
            {
                if (transform.position.x > cameraWidth - marginX)
                {
                    // Past a bound, speed is multiplied by 0.9 every frame until it is at most
                    // 0.1, then direction flips. From 3, that takes 33 frames, so braking time
                    // depends on frame rate.
                    if (_velocityX > 0.1f)
                    {
                        _velocityX *= 0.9f;
                    }

                    else
                    {
                        _right = false;
                    }
                }
                else
                {
                    // Accelerates by acceleration per second, capped at maxSpeed.
                    _velocityX = Mathf.Min(_velocityX + Time.deltaTime * acceleration, maxSpeed);
                }

            }
            else
            {
                if (transform.position.x < marginX)
                {
                    if (_velocityX < -0.1f)
                    {
                        _velocityX *= 0.9f;
                    }

                    else
                    {
                        _right = true;
                    }
                }
                else
                {
                    _velocityX = Mathf.Max(_velocityX - Time.deltaTime * acceleration, -maxSpeed);
                }
            }
            transform.position += Vector3.right * _velocityX * Time.deltaTime;
        }
    }
}
