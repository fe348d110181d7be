/*
 * Base for pickups dropped into the level. On start it enables the water or terrain collider set
 * to match the player's vehicle, tosses the item upward and may attach a star trail. Each frame it
 * checks whether a magnet skill, read once at start, should pull the item in; once caught, the
 * item glides to the player with rising speed. Touching a collider on the Player layer spawns the
 * pick-up effects, runs the subclass's OnPlayerPickItem and destroys the item.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
	public bool trailParticles;
	public bool pickUpEffect;
	public bool pickUpParticles;

	public Rigidbody2D rigidBody;
	public Transform terrainCollider;
	public Transform waterCollider;
	public Transform shadow;
	public TerrainFollower terrainFollower;
	public TerrainCircleCollider terrainCircleCollider;
	public WaterFollower waterFollower;

	protected Mambo _player;
	private bool  _isMagnetEquipped;
    private bool  _isCaughtByMagnet;
    private float _elapsedMagnet; 
    public  bool  isAffectedByMagnet = true;

	protected virtual void Start()
	{
		_player = Mambo.GetPlayer();

		// Water vehicles get the water collider and follower and no shadow; every other navigation
		// gets the terrain set. The followers are optional, hence the null checks.
		if (_player.vehicle.navigation == MamboVehicle.Navigation.Water)
		{
			terrainCollider.gameObject.SetActive(false);
			waterCollider.gameObject.SetActive(true);
			shadow.gameObject.SetActive(false);

			if (terrainFollower != null) { terrainFollower.enabled = false; }
			if (terrainCircleCollider != null) { terrainCircleCollider.enabled = false; }
			if (waterFollower != null) { waterFollower.enabled = true; }
		}
		else
		{
			terrainCollider.gameObject.SetActive(true);
			waterCollider.gameObject.SetActive(false);
			shadow.gameObject.SetActive(true);

			if (terrainFollower != null) { terrainFollower.enabled = true; }
			if (terrainCircleCollider != null) { terrainCircleCollider.enabled = true; }
			if (waterFollower != null) { waterFollower.enabled = false; }
		}

		// Subclasses that call base.Start() first can replace this launch velocity, as ItemCoin
		// does.
		rigidBody.velocity = Vector2.up * 8f;

		if (trailParticles)
		{
			Transform particles = Instantiate(SfxManager.instance.particlesStar);
			particles.SetParent(transform, false);
			particles.localPosition = Vector3.zero;
		}

        // Read only here, so equipping the magnet after the item spawns does not affect it.
        if (isAffectedByMagnet) 
            _isMagnetEquipped = _player.body.IsSkillEquipped(SkillData.Type.Magnet);
        else
            _isMagnetEquipped = false;

    }

    protected void Update()
    {
        if (isAffectedByMagnet && !_isCaughtByMagnet && _isMagnetEquipped)
        {
            // 25 is the squared pull radius, 5 units, compared without a square root.
            float distanceSqr = ((Vector2)(_player.transform.position - transform.position)).sqrMagnitude;
            if (distanceSqr <= 25f)
            {
                _isCaughtByMagnet = true;
                // Physics is frozen so only the MoveTowards below moves the item.
                waterCollider.gameObject.SetActive(false);
                if (waterFollower != null) { waterFollower.enabled = false; }
                terrainCollider.gameObject.SetActive(false);
                if (terrainFollower != null) { terrainFollower.enabled = false; }
                rigidBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
                _elapsedMagnet = 0f;
            }
        }

        if(_isCaughtByMagnet)
        {
            // The step is the time since capture times 4 per frame. For example, 0.5 s after
            // capture each frame moves up to 2 units, so the pull speeds up and depends on frame
            // rate.
            transform.position = Vector2.MoveTowards(transform.position, _player.transform.position, _elapsedMagnet * 4);
            _elapsedMagnet    += Time.deltaTime;
        }
    }

	protected void InstantiateEffects()
	{
		if (pickUpEffect)
		{
			Transform halo = Instantiate(SfxManager.instance.sfxHaloPick);
			halo.position = this.transform.position;
			
			Transform sparks = Instantiate(SfxManager.instance.sfxPickCoin);
			sparks.position = this.transform.position;
		}
		
		if (pickUpParticles)
		{
			Transform particles = Instantiate(SfxManager.instance.particlesPickUp);
			particles.position = this.transform.position;
		}
	}

	protected abstract void OnPlayerPickItem();

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			// Effects are spawned at the item's position before the destroy, so they outlive the
			// item.
			InstantiateEffects();
			OnPlayerPickItem();
			
			Destroy(this.gameObject);
		}
	}
}
