/*
 * Boss that starts hidden at y -10 and can be targeted only while the top of its gun collider is
 * above the water line. The two static offsets are shared with the emerge state. Destroying it
 * stops bullet time when GameManager.instance is not null.
 */
using UnityEngine;

public class EnemyBossKillerWhale : Enemy
{
    [Header("Boss Killer Whale")]
    public static float emergeWaterOffset = -0.4f;
    public static float inmmerseOffset = -4.0f;
    public EnemyWeaponSource weaponSource;
    public Collider2D gunCollider;
    public SpriteRenderer headSpriteRenderer;
    public Sprite[] headSprites;
    public AudioClip audioClipRoar;

    void Awake()
    {
        transform.position = new Vector3(0.0f, -10.0f, 0.0f);
        canBeTargeted = false;
    }

    void Update()
    {
        canBeTargeted = gunCollider.bounds.max.y > Water2D.GetWater2D().waterHeight;
    }

    protected override void OnDestroy()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.StopBulletTime();
        }
        base.OnDestroy();
    }
}
