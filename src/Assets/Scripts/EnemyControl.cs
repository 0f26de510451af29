/*
 * Drives a hopping enemy. Each frame it turns to face the player and counts tickCounter down, and
 * when the count reaches zero it plays effects, picks the next interval and leaps toward the
 * player with a physics force. Damage knocks the enemy back and delays its next hop. Die swaps the
 * enemy for a scaled ragdoll and destroys it.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour {

	private Transform player;
	private Vector3 forceDirection;

	private Animation anim;
	private float localScaleZ;

	public GameObject ragdoll;


	public float force = 10F;
	public int health = 1;

	[System.NonSerializedAttribute] public int tickCounter=0;
	public int tickerTime = 40;

	void Start () {
		if(GameObject.FindGameObjectWithTag("Player")){
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}

		forceDirection = new Vector3(1,1,0);

		if(GetComponentInChildren<Animation>() != null){
			anim = GetComponentInChildren<Animation>();
			localScaleZ = anim.transform.localScale.z;

		}
	}
	
	void Update () {
		if(Time.timeScale == 0 || player == null){
			return;
		}

		Rigidbody r = transform.GetComponent<Rigidbody>();

		// Rounding the horizontal part of the unit direction gives -1, 0 or 1, so the model is
		// mirrored only when that part is large enough to round away from zero.
		if(Mathf.RoundToInt(Vector3.Normalize(player.position - transform.position).x) != 0){

			anim.transform.localScale = new Vector3(anim.transform.localScale.x,anim.transform.localScale.y,localScaleZ *Mathf.RoundToInt(Vector3.Normalize(player.position - transform.position).x));
		}



		tickCounter--;

		// While the player is above, any count between 10 and 70 is cut to 10, so the next hop
		// comes sooner.
		if(tickCounter < 70 && tickCounter > 10){
			if(Vector3.Normalize(player.position - transform.position).y > 0){
				tickCounter=10;
			}
		}

		if(tickCounter <= 0){
			AudioSource.PlayClipAtPoint(player.GetComponent<PlayerControl>().sound[1],transform.position);

			if(transform.position.y < 0){
				transform.position = transform.position + Vector3.up * 20;
			}

			anim.Play("Up");


			if(anim.transform.Find("Dust") != null){
				anim.transform.Find("Dust").GetComponent<ParticleSystem>().Emit(30);
			}


			int m = 1;
			if(Vector3.Normalize(player.position - transform.position).y < 0){
				m=2;
			}
			// With tickerTime 40, a player above gives 36 to 44 frames and a player below gives 76
			// to 84, because the random spread uses the unscaled tickerTime.
			tickCounter = tickerTime*m + Mathf.RoundToInt(Random.Range(-0.1f,0.1f) *tickerTime);

			float xMove =Vector3.Normalize(player.position - transform.position).x;

			// When the player is almost straight below, a half-unit sideways step toward the
			// player's side replaces the near-zero horizontal part.
			if(Mathf.Round(xMove) == 0){
				if(Vector3.Normalize(player.position - transform.position).y < 0){
					xMove = 0.5f * Mathf.Sign((player.position - transform.position).x);
				}
			}

			Vector3 dir = new Vector3(forceDirection.x * xMove, 
			                         forceDirection.y * Mathf.Clamp(Vector3.Normalize(player.position - transform.position).y,0,1),
			                          forceDirection.z);

			// Clears horizontal and vertical speed but keeps z, so each hop starts from rest.
			r.velocity = new Vector3(0,0,r.velocity.z);

			r.AddForce(transform.TransformDirection(dir)*20 *force * Random.Range(0.8f,1.2f));

		}

	}

	public void Die(){
		Transform arm = anim.transform;

		if(arm.Find("Particles") != null){
			arm.Find("Particles").GetComponent<ParticleSystem>().Emit(30);
		}

		GameObject ragz = (GameObject)Instantiate(ragdoll,arm.position,ragdoll.transform.rotation);


		if((player.position - transform.position).x != 0){
			float mod = 1;
			if((player.position - transform.position).x < 0){
	            mod= -1;
	        }
	        float ragSize = 0.3f;
	        if(name.Substring(0,6) == "Enemy3"){
	        	ragSize = 0.5f;
	        }
	        ragz.transform.localScale = new Vector3(ragSize,ragSize,localScaleZ*mod);
		}
		ragz.GetComponent<Rigidbody>().AddForce(player.forward * Random.Range(10,50));


		// Moves the particle emitter under the ragdoll so it outlives the Destroy call that
		// follows.
		arm.Find("Particles").parent = ragz.transform;

		Destroy(gameObject);

	}

	public void Damage(int amt){
		Transform arm = anim.transform;

		if(arm.Find("Sparks") != null){
			arm.Find("Sparks").GetComponent<ParticleSystem>().Emit(30);
		}


		health -= amt;

		Rigidbody r = transform.GetComponent<Rigidbody>();

		// The push uses the raw offset to the player, not a unit vector, so it grows with
		// distance.
		r.AddForce((player.transform.position - transform.position)*10*force * Random.Range(0.8f,1.2f));
		tickCounter = tickerTime*2;

	}
}
