/*
 * Runs one pooled miner's work cycle. A timer counts up to period, and on each cycle the unit
 * traces a line to its target on the Core layer and plays hit effects. It then adds
 * hashingRate/1000 to the score, unless the spawner uses the combined miner and it is active.
 * Units with movesToAttack lunge to the hit point for a quarter of a period instead of firing
 * attack particles. UnitSpawner writes period and hashingRate on each upgrade.
 */
using UnityEngine;

public class UnitStat : MonoBehaviour {

	//Ouside Parameters
	public UnitSpawner spawner;
	public float period;
	public double hashingRate;
	public double miningRate;
	public bool movesToAttack;
	Vector3 positionBeforeAttacking, sparksPositionBeforeAttacking;
	bool isAttacking;
	public Vector3 attackParticlesSource;

	//Particles
	public string particlesPrefab = "Sparks";
	public string attackPrefab = "Thunder Attack";
	public bool drawParticles = true;

	//Private
	public float timer; //For the miner stat.
	float attackMovementTimer;
	bool hit;
	RaycastHit hitInfo;
	GameObject sparks;
	Component mesh;
	ParticleSystem attackParticles;

	// Use this for initialization
	void Start ()
	{
		// A random starting phase spreads the units so they do not all score on the same frame.
		timer = Random.Range(0f,period);
		sparks = (GameObject)Instantiate(Resources.Load("Prefabs/"+particlesPrefab));
		// The prefab's local scale is saved and restored because reparenting keeps the world
		// scale, which would change the local scale.
		Vector3 sparksScale = sparks.transform.localScale;
		sparks.transform.parent = this.transform;
		sparks.transform.localScale = sparksScale;

		if(!movesToAttack)
		{
			attackParticles = ((GameObject)Instantiate(Resources.Load("Prefabs/"+attackPrefab))).GetComponent<ParticleSystem>();
			attackParticles.transform.parent = this.transform;
			attackParticles.transform.localPosition = attackParticlesSource;
			attackParticles.transform.localRotation = Quaternion.identity;
			attackParticles.transform.localScale = Vector3.one;
		}

		if(!drawParticles)
		{
			// Hidden units check once a second and switch themselves off while the combined miner
			// is active.
			InvokeRepeating("DisableIfNeeded", 1f, 1f);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// The frame that fires adds no deltaTime, and the timer resets to 0, so any time past
		// period is dropped.
		if(timer >= period)
		{
			//Mining
			miningRate = hashingRate/1000.0;
			//Particles
			//Make contact with target.
			hit = Physics.Linecast(transform.position,
			                       GetComponent<UnitMovement>().target.position, out hitInfo, 1 << LayerMask.NameToLayer("Core"));
			// The linecast only hits colliders on the Core layer. On a miss there are no effects
			// and no lunge, but the score below is still added.
			if(hit)
			{
				// The sparks mark the hit point even when they are not drawn, because a lunge starts there.
				sparks.transform.position = hitInfo.point;
				//Particles when hitting the core.
				if(drawParticles && spawner.controller.drawParticles){
					//Look at the shooter (this.transform).
					Vector3 direction = transform.position - sparks.transform.position; //Align the z-axis.
					sparks.transform.rotation = Quaternion.LookRotation(direction);
					sparks.GetComponent<ParticleSystem>().Play();
				}

				if(movesToAttack){
					isAttacking = true;
					moveToAttack(isAttacking);
				}
				else{
					if(drawParticles && spawner.controller.drawParticles)
					{
						attackParticles.transform.localPosition = attackParticlesSource; //Restart position after moving.
						attackParticles.Play();
					}
				}
			}
			// When this spawner uses the combined miner and it is active, scoring is left to the
			// combined miner.
			if(!spawner.combinedMiner.active || !spawner.usesCombinedMiner)
			{
				spawner.controller.UpdateScore(miningRate);
			}
			timer = 0;
		}
		else
		{
			timer += Time.deltaTime;
		}

		if(movesToAttack)
		{
			// The lunge lasts until the timer passes a quarter of period, for example 0.5 s for a
			// period of 2.
			if(timer >= period/4.0f && isAttacking){
				isAttacking = false;
				moveToAttack(isAttacking);
			}
		}
	}

	void moveToAttack(bool attack){
		if(attack){
			positionBeforeAttacking = transform.position;
			sparksPositionBeforeAttacking = sparks.transform.position;

			float zSize = GetComponent<Collider>().bounds.size.z / 1.9f;

			// Moves the unit and the sparks away from the world origin, along the direction of the
			// hit point, by about half the collider depth. The earlier positions are stored for
			// the return.
			Vector3 newPosition = sparks.transform.position + sparks.transform.position.normalized * zSize;
			transform.position = newPosition;
			sparks.transform.position = newPosition;
		}
		else{
			transform.position = positionBeforeAttacking;
			sparks.transform.position = sparksPositionBeforeAttacking;
		}
		// Movement is paused during the lunge so it cannot pull the unit away before its position
		// is restored.
		GetComponent<UnitMovement>().enabled = !attack;
	}

	void DisableIfNeeded()
	{
		if(spawner.combinedMiner.active)
		{
			gameObject.SetActive(false);
		}
	}
}
