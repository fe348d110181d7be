/*
 * Airbus boss that, after 3 s, repeats a cycle while it has health. Each cycle waits 5 to 8 s,
 * swings the ramp open to 60 degrees, fires three barrel bursts 2 to 3.5 s apart, then closes the
 * ramp. The machine gun stops auto-firing while the ramp is open and resumes once it has closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBossAirbus : Enemy
{
    [Header("Boss Airbus")]
    public Transform ramp;
    public EnemyWeaponSource weaponBarrel;
    public EnemyWeaponSource weaponMachineGun;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(RampCoroutine());
    }

    void OnDisable()
    {
        // Stops every coroutine this component started, including the nested ramp and barrel
        // coroutines.
        StopAllCoroutines();
    }

    IEnumerator RampCoroutine()
    {
        yield return new WaitForSeconds(3f);

        // Health is checked only between cycles, so a cycle in progress always runs to its end.
        while (healthBar.health > 0)
        {
            yield return StartCoroutine(OpenRampCoroutine());
            yield return StartCoroutine(ThrowBarrelCoroutine());
            yield return StartCoroutine(CloseRampCoroutine());
        }
    }

    IEnumerator OpenRampCoroutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 8f));

        float rampRotation = ramp.rotation.eulerAngles.z;
        // At 20 degrees per second, opening from 0 to 60 takes about 3 s; closing takes the same.
        while (rampRotation < 60f)
        {
            rampRotation = Mathf.MoveTowardsAngle(rampRotation, 60f, Time.deltaTime * 20f);
            ramp.rotation = Quaternion.Euler(0, 0, rampRotation);
            yield return null;
        }

        weaponMachineGun.canAutoFire = false;
        yield return null;

        
    }

    IEnumerator ThrowBarrelCoroutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));

        for (int i = 0; i < 3; i++)
        {
            weaponBarrel.FireOneBurst(false);

            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3.5f));
        }
    }

    IEnumerator CloseRampCoroutine()
    {
        float rampRotation = ramp.rotation.eulerAngles.z;
        while (rampRotation > 0f)
        {
            rampRotation = Mathf.MoveTowardsAngle(rampRotation, 0f, Time.deltaTime * 20f);
            ramp.rotation = Quaternion.Euler(0, 0, rampRotation);
            yield return null;
        }

        weaponMachineGun.canAutoFire = true;
        yield return null;
    }
}
