using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Player controller: swings on "Button A", resolves hits against enemies, applies timed powerups
/// and drives the tutorial messages drawn in OnGUI.
/// </summary>
public class PlayerControl : MonoBehaviour
{

public bool lethal = true;
public bool resetForce = true;
private float cooldownDrop = 0.2f;

public bool tutorial = false;
private float tutorialTimer;
[System.NonSerialized]
public string msg;

[System.NonSerialized]
public int weaponType = 1; //1:sword, 2:big sword, 3:quick sword
public int health = 2;

private bool powered = false;
private bool shield = false;

public float cooldown = 1;
private float cooldownTime;

[System.NonSerialized]
public int damage = 1;
[System.NonSerialized]
public float launch = 500;

[System.NonSerialized]
public Vector3 forceDirection = new Vector3(2f,1.2f,0);
private Vector3 forceCache;

private Color myColor = Color.white;

private bool swinging = false;
private bool floored = false;
private float swingTime;
private int AttackType = 1;

private Animation anim;
private PlayerScore pscore;
private float scoreCache;

public AudioClip[] sound; //attack,block,hit,death,kill

private float localScaleZ;

void Start ()
{
	forceCache = forceDirection;


	if (GetComponentInChildren<Animation>() != null)
	{
		anim = GetComponentInChildren<Animation>();
		localScaleZ = anim.transform.localScale.z;

		myColor =  anim.transform.Find("Cube").GetComponent<Renderer>().material.color;
	}

	pscore = GetComponent<PlayerScore>(); //gets PlayerScore from the calling object

	if(tutorial == true) 
	{ 
	msg = "Welcome to Edo Arena, use left and right buttons to swing your weapon."; 
	}
}


void Update () 
{


// While paused, return before reading input so no swing can start.
if(Time.timeScale == 0) 
{ 
return;
}


if(tutorial == true && tutorialTimer >= 0) 
{
tutorialTimer += Time.deltaTime;

}

// The timer counts up from 0 and is set to -1 after firing, so this spawn happens once per
// tutorial.
if(tutorial == true && tutorialTimer > 10) 
	{ 
		msg = "These warriors want your palace. Slay them to earn money.";
		 Instantiate(GetComponent<SpawnOffscreen>().enemies[0], anim.transform.forward * -6 + Vector3.up, Quaternion.identity);
		tutorialTimer = -1; 

	}

var rigid = transform.GetComponent<Rigidbody>();



	// cooldownTime keeps falling below zero without a clamp; only whether it is <= 0 matters.
	cooldownTime = cooldownTime - Time.deltaTime;

	//Sets child tagged character to original color.

        if(cooldownTime <= 0 && anim.transform.Find("Cube").GetComponent<Renderer>().material.color != myColor) 
        { 
        anim.transform.Find("Cube").GetComponent<Renderer>().material.color = myColor;
        if(shield == true)
        {
        anim.transform.Find("Cube").GetComponent<Renderer>().material.color = Color.blue;
        }

        }

Color d = anim.transform.Find("Cube").GetComponent<Renderer>().material.color;

	if(Input.GetButtonDown("Button A") && cooldownTime <= 0) //if user presses the left button
	{   
		scoreCache = pscore.currentScore;
		cooldownTime = cooldown;
		
		// The halved colour marks the cooldown; the check above restores it, or shield blue, once
		// cooldownTime reaches 0.
		anim.transform.Find("Cube").GetComponent<Renderer>().material.color = new Color(d.r/2,d.g/2,d.b/2); 
		
		AudioSource.PlayClipAtPoint(sound[0], transform.position);
		swinging = true;
		// Swing duration always uses Attack11's length, whatever AttackType is picked below.
		swingTime = anim["Attack11"].length + 0.3f;
		// Random.Range with ints excludes the top value, so weaponType 2 gives 21 or 22.
		AttackType = weaponType*10 + Random.Range(1,3);



			anim.Play("Attack" + AttackType); //plays the Attack1(1...3) animation

			// The axis sign mirrors the model; at 0 the previous facing is kept.
			if(Input.GetAxisRaw("Button A") != 0)
			{
			anim.transform.localScale = new Vector3(anim.transform.localScale.x, anim.transform.localScale.y, localScaleZ * Input.GetAxisRaw("Button A")); //mirror swords
			}


			if(GetComponentInChildren<TrailRenderer>() != null) //weapon trail appearance
			{
			GetComponentInChildren<TrailRenderer>().startWidth = 0.5f; GetComponentInChildren<TrailRenderer>().endWidth = 0.5f; GetComponentInChildren<TrailRenderer>().time = 0.5f;
			}

			if(anim.transform.Find("Dust") != null) //dust cloud on attack
			{ 
				anim.transform.Find("Dust").GetComponent<ParticleSystem>().Emit(30);
			}

			// Horizontal push follows the pressed side; with axis 0 the push is straight up.
			var direction = new Vector3(forceDirection.x * Input.GetAxisRaw("Button A"), forceDirection.y,forceDirection.z); //launch direction

			if(resetForce == true) 
			{ 
				// Zeroes horizontal speed and limits vertical speed to 3 times forceDirection.y
				// either way, e.g. 3.6 with the default 1.2. The Jump powerup doubles this limit.
				rigid.velocity = new Vector3(0, Mathf.Clamp(rigid.velocity.y, forceDirection.y * -3, forceDirection.y * 3), rigid.velocity.z); 
			}
			//if user is being launched, stops the launch and swings as requested

			rigid.AddForce(transform.TransformDirection(direction) * 200);
		
	}

    if(anim.IsPlaying("Attack" + AttackType) && anim["Attack" + AttackType].normalizedTime > 0.9f) //if weapon swinging animation is ending, play looping form
    {
	anim.Play("Alt" + AttackType);
	}



	if(swinging) //if the user is swinging, subtract from swing duration
	{   
		swingTime -= Time.deltaTime;
	}

	else
		{ 
			// Shrinks by 20% per frame, so fade time depends on frame rate; snapped to 0 once at
			// or below 0.01.
			if(GetComponentInChildren<TrailRenderer>().endWidth > 0.01f) { GetComponentInChildren<TrailRenderer>().endWidth *= 0.8f; } //disapate remains of weapon trail

			else { if(GetComponentInChildren<TrailRenderer>().endWidth != 0) { GetComponentInChildren<TrailRenderer>().endWidth = 0; GetComponentInChildren<TrailRenderer>().time = 0; }}

		}


	// After a swing ends this runs every frame, but the combo check needs swinging still true, so
	// it runs once per swing.
	if(swingTime <= 0) //if the user is not swinging, reset
	{

		// scoreCache is taken at swing start; an unchanged score means nothing was killed during
		// the swing.
		if(scoreCache == pscore.currentScore && swinging == true && pscore.multiplier != 1) { pscore.EndCombo(); } //if the user didn't hit an enemy, end combo

		swinging = false;

		if(GetComponentInChildren<TrailRenderer>() != null) { GetComponentInChildren<TrailRenderer>().startWidth = 0; } //weapon trail appearance;

	} 



}

void OnTriggerEnter(Collider other) 
{

	if(other.transform.tag == "Powerup")
	{
		if(powered == false)
		{
		// This drops the first 7 characters and ActivatePowerup drops "(Clone)", leaving only the
		// type name to compare. Names under 14 characters would throw.
		StartCoroutine(ActivatePowerup(other.transform.name.Substring(7))); //delete the first 7 letters of the picked up powerup's Name
		// Blocks stacking; ActivatePowerup clears the flag after 6 seconds.
		powered = true;
		Destroy(other.gameObject);
		}
	}

	}

void OnCollisionEnter(Collision collision)
{

if(collision.collider.transform.tag == "Enemy" ) //if colliding with an enemy
{  

	if(swinging)//preventing exploits
	{ 
	if(tutorial == true) 
	{ 
	msg = "Use money to upgrade your palace/weapons after death.\nBuild the ultimate palace."; 
	this.GetComponent<SpawnOffscreen>().ebaseLimit = 2;
	tutorial = false;
	}

		Launch(collision.collider.transform, launch, Vector3.up, lethal); //launch the user into the air if hitting an enemy while swinging

		// With cooldown 1 and 0.8 left, the wait drops to 0.16.
		cooldownTime = cooldownTime * cooldownDrop; //Lessen the swing cooldown time (smart swinging)
	
	}

	else

	{

		Launch(collision.collider.transform, 600, collision.transform.forward * collision.transform.localScale.z + Vector3.up, false); //hit the user backwards a small amount if not swinging

		collision.rigidbody.AddForce((collision.transform.position - transform.position) * 400); //knock back enemies


		collision.transform.GetComponent<EnemyControl>().tickCounter = collision.transform.GetComponent<EnemyControl>().tickerTime * 3; //make enemy quicker next time it hits user

		Damage(1); //damage the user


	}
}

	

}

void OnCollisionStay(Collision collisionInfo)
{


	// Exact equality with Vector3.up, so only a perfectly flat contact counts as landing. floored
	// keeps Idle from restarting each frame until OnCollisionExit.
	if(collisionInfo.contacts[0].normal == Vector3.up && collisionInfo.collider.transform.tag == "Floor" && floored == false)
	{

		anim.Play("Idle" + weaponType);
		floored = true;
	}

	if((collisionInfo.contacts[0].normal != Vector3.up && collisionInfo.collider.transform.tag == "Floor"))
	{
		// Applied every physics step while touching a wall or ceiling.
		Launch(collisionInfo.transform, 100, collisionInfo.contacts[0].normal, false); //when hit ceiling or wall, launch downwards away a little.
	}

	if(collisionInfo.collider.transform.tag == "Enemy" && swinging == false) //when hit by enemy when not swinging, hit back harder.
	{
		collisionInfo.transform.GetComponent<Rigidbody>().AddForce(300 * (collisionInfo.transform.position - transform.position));

	}

}

void OnCollisionExit(Collision collisionInfo)
{

	if(collisionInfo.collider.transform.tag == "Floor")
	{
		floored = false;
	}

}

IEnumerator ActivatePowerup(string type)
{

	// Uses sound[5], so the array needs six clips.
	AudioSource.PlayClipAtPoint(sound[5], transform.position);

	var cacheHP = health;
	var cacheSpeed = cooldown;
	var cacheForce = forceDirection;
	
	
	type = type.Substring(0, type.Length - 7); //delete '(Clone)' from the name

	if(type == "Speed")
	{
		// A cooldown of 1 becomes about 0.33.
		cooldown = cooldown / 3;
		Camera.main.GetComponent<Fisheye>().enabled = true;
		Camera.main.GetComponent<VignetteAndChromaticAberration>().enabled = true;

		}

	if(type == "Jump")
	{

		// The default (2, 1.2, 0) becomes (4, 2.4, 0).
		forceDirection = forceDirection * 2;
		Camera.main.GetComponent<Fisheye>().enabled = true;
		Camera.main.GetComponent<VignetteAndChromaticAberration>().enabled = true;

		}

	if(type == "Shield")
	{
		health ++;
		anim.transform.Find("Cube").GetComponent<Renderer>().material.color = Color.blue;
		shield = true;
		
									
	}


	anim.transform.Find("PowerupP").GetComponent<ParticleSystem>().Emit(30);
	yield return new WaitForSeconds(6);
	// Cleared for every powerup type, not only Shield.
	shield = false;
	cooldown = cacheSpeed;
	forceDirection = cacheForce;

	// Health only drops back if still above its pre-powerup value: 2 becomes 3 with Shield, a hit
	// takes it back to 2, and it stays 2 at expiry.
	if(cacheHP < health) { health = cacheHP; anim.transform.Find("Cube").GetComponent<Renderer>().material.color = myColor; }


	Camera.main.GetComponent<Fisheye>().enabled = false;
	Camera.main.GetComponent<VignetteAndChromaticAberration>().enabled = false;


		powered = false;
}

void Launch(Transform enemy, float force, Vector3 dir, bool kill)
{
	var rigid = transform.GetComponent<Rigidbody>();

	rigid.AddForce(dir * force);

	int killScore = 1;
	if(kill == true && enemy != null)
	{
	// The sixth character of the enemy's name must be a digit, or int.Parse throws.
	killScore = int.Parse(enemy.name[5].ToString());
	// The kill sound plays whenever kill is set, even when the enemy only takes damage.
	AudioSource.PlayClipAtPoint(sound[4], transform.position);
	}

	if(kill == true && enemy.GetComponent<EnemyControl>().health <= 1) //if Can kill enemies and enemy is low health, kill enemy
	{

		enemy.GetComponent<EnemyControl>().Die();
		pscore.GetPoints(killScore);


	}

	else if(kill == true  && enemy != null && enemy.GetComponent<EnemyControl>().health > 1) //if Can kill enemies and enemy is high health, hit enemy by inflicted damage
	{

		enemy.GetComponent<EnemyControl>().Damage(damage);

		
	}

}

/// <summary>
/// Hurts the player; in tutorial only an amount of 10 is subtracted. Every call still ends the
/// combo and drops the shield.
/// </summary>
public void Damage(int amt)
{

	if(tutorial == true) {}

	else
	{
	if(health != 10) { health -= amt; } //if not dying from time, take away damage
	}

	if(amt == 10) { health -= amt; } //if dying form time
	
	AudioSource.PlayClipAtPoint(sound[2], transform.position);
	anim.Play("Hit");
	pscore.EndCombo(); //ends combo if hit

		anim.transform.Find("Cube").GetComponent<Renderer>().material.color = myColor;
		shield = false;

		if(anim.transform.Find("Particles") != null && health != 10) { //shards of pieces of player's character
			anim.transform.Find("Particles").GetComponent<ParticleSystem>().Emit(30);
		}

	if(health <= 0)
	{ 
		AudioSource.PlayClipAtPoint(sound[3], transform.position);

		Camera.main.GetComponent<Fisheye>().enabled = false;
		Camera.main.GetComponent<VignetteAndChromaticAberration>().enabled = false;

		if(anim.transform.Find("Particles") != null) {
			anim.transform.Find("Particles").GetComponent<ParticleSystem>().Emit(60);
		}

		// Stored before pscore is disabled below, so the next player can continue the score.
		GameObject.Find("Canvas").GetComponent<Manager>().currentScore = pscore.currentScore; //saves to the Canvas UI object so it can retransfer the game to the new instantiated player

		// Detached so the camera no longer moves with this object.
		Camera.main.transform.parent = null;

		StartCoroutine(GameObject.Find("Canvas").GetComponent<Manager>().ResetCam(3)); //waits for effects and sounds to end
		GetComponent<AudioSource>().Stop();

		GetComponentInChildren<TrailRenderer>().endWidth = 0;  GetComponentInChildren<TrailRenderer>().time = 0;

		// The trigger collider stops physical contact, and the disabled behaviours stop input
		// handling and spawning.
		GetComponent<BoxCollider>().isTrigger = true;
		enabled = false;
		GetComponent<SpawnOffscreen>().enabled = false;
		GetComponent<DestroyAfterSec>().enabled = true;

		pscore.enabled = false;

	}



}

void OnGUI()
{

	if(tutorial == true || msg != null) 
{
	var style = new GUIStyle();

	style.fontStyle = FontStyle.Bold;
	style.fontSize = 16;
	style.normal.textColor = Color.black;
	style.alignment = TextAnchor.MiddleCenter;
		// The message is drawn in a 100-pixel band along the bottom of the screen.
		GUI.Label(new Rect(0, Screen.height - 100, Screen.width, 100), msg, style);
	
}


}
}
