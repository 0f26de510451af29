using UnityEngine;

/// <summary>
/// Spawns enemies and powerups on a circle around this object at fixed intervals, capped by counts
/// of tagged objects in the scene.
/// </summary>
public class SpawnOffscreen : MonoBehaviour
{

public float enemySpawnTime = 5.0f; //time needed to wait for new spawn attemp
public float enemySpawnDist = 10.0f; //distance from user
public int enemySpawnLimit = 5;
private float eSpawnTimeLeft;
[System.NonSerialized]
public int ebaseLimit; //base enemy limit

private int enemyCount = 0;
public GameObject[] enemies; //enemy prefab list

private GameObject[] spawnedEnemies;


public float powerSpawnTime = 5.0f; //time needed to wait for new spawn attemp
public float powerSpawnDist = 10.0f; //distance from user
public int powerSpawnLimit = 5;
private float pSpawnTimeLeft;
public GameObject[] powerups; //powerups prefab list

private GameObject[] spawnedPowerups;
private int powerCount = 0;


void Start () {
// Base cap for the round; PlayerControl lowers it to 2 when the tutorial ends.
ebaseLimit = enemySpawnLimit; //sets base for round
}

void Update () {

// The cap grows by one per 100 of roundScore, e.g. 300 adds 3.
var diff = Mathf.Round(GetComponent<PlayerScore>().roundScore/100); //adds to base after 100 dollars accumulated (10 kills on high combo)
enemySpawnLimit = ebaseLimit + Mathf.RoundToInt(diff);


eSpawnTimeLeft-= Time.deltaTime;  //enemy spawn time


if(enemies != null) //issue if .prefab isn't put into the inspector fields
{
	if(eSpawnTimeLeft <= 0) //if spawn time is met
	{
		// Reset even when the cap is reached, so the next attempt waits a full interval.
		eSpawnTimeLeft = enemySpawnTime;

		var angle = Random.Range(0,2*Mathf.PI);//random angle
		var point = new Vector3(Mathf.Sin(angle),Mathf.Cos(angle),0); //random starting 2d vector - 2d game
		  point *= enemySpawnDist; //distance from center
		  point = transform.position + point; //spawning location relative to player
		  // x is kept, so the point moves straight up to 20 above the player.
		  if(point.y < 0) {point = new Vector3(point.x,transform.position.y + 20,0);} //if trying to spawn through floor, spawn above user

		// Counts every Enemy-tagged object, not only ones spawned here.
		spawnedEnemies = GameObject.FindGameObjectsWithTag("Enemy"); //count enemies about to attack
		enemyCount = spawnedEnemies.Length;

		// Hard enemy odds are 1 in max(2, round(8/diff)): diff 1 gives 1/8 and diff 4 gives 1/2.
		// The boss roll only happens if that fails. Once diff is above 0, enemies needs three
		// entries.
		if(enemyCount < enemySpawnLimit) //only spawn if not reached the limit
		{	if(diff <= 0) 
			{ Instantiate(enemies[0], point, Quaternion.identity); } //first round easy

			else if(Random.Range(0,Mathf.Max(2,Mathf.RoundToInt(8/(diff)))) == 0) //0,8 chance to spawn a hard enemy after big combo
			{ Instantiate(enemies[1], point, Quaternion.identity); }

			else if(Random.Range(0,Mathf.Max(2,Mathf.RoundToInt(15/(diff)))) == 0) //0,15 chance to spawn a boss after big combo
			{ Instantiate(enemies[2], point, Quaternion.identity); }
			else

			{ Instantiate(enemies[0], point, Quaternion.identity); } //normal enemy to start
		}
	}

}

pSpawnTimeLeft-= Time.deltaTime; //powerup spawn time

if(powerups != null)
{
	if(pSpawnTimeLeft <= 0) //if spawn time is met
	{
		pSpawnTimeLeft = powerSpawnTime;

		var angle2 = Random.Range(0,2*Mathf.PI);//random angle
		var point2 = new Vector3(Mathf.Sin(angle2),Mathf.Cos(angle2),0); //random starting 2d vector
		  point2 = point2 * powerSpawnDist; //distance from center
		  point2 = transform.position + point2; //spawning location relative to player
		  if(point2.y < 0) {point2 = new Vector3(point2.x,transform.position.y + 15,0);} //if trying to spawn through floor, spawn above user

		spawnedPowerups = GameObject.FindGameObjectsWithTag("Powerup"); //count powerups on the field
		powerCount = spawnedPowerups.Length;

		if(powerCount < powerSpawnLimit) //only spawn if not reached the limit
		{
			// Each powerup prefab is equally likely.
			Instantiate(powerups[Random.Range(0, powerups.Length)], point2, Quaternion.identity); //spawn a random powerup
		}
	}

}

}
}
