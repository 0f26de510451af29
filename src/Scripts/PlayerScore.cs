using UnityEngine;

public class PlayerScore : MonoBehaviour
{

[System.NonSerialized]
public float currentScore = 0; //total amount of money from all death
[System.NonSerialized]
public float roundScore = 0; //total amount of money from this death
public float baseReward = 10; //rewar base amount for this round
public float comboTimer = 3;
[System.NonSerialized]
public float multiplier = 1;
public GUISkin mySkin;

private float mTimer = 3;

void Start() {

	currentScore = GameObject.Find("Canvas").GetComponent<Manager>().currentScore;
	baseReward = 10 + GameObject.Find("Canvas").GetComponent<Manager>().level * 10;
}

void Update () {
	if(multiplier > 1) { mTimer -= Time.deltaTime; } //if not on combo, do start combo, else if combo, do run combo

	if(mTimer <= 0)
	{
		EndCombo();
	}

	

}

public void GetPoints(int mult)
{
	var total = baseReward * mult; //add basereward times the enemy value

	currentScore += total * multiplier; //add money
	MakeScore(Mathf.RoundToInt(total * multiplier));
	roundScore += total * multiplier; //add round money

	multiplier = multiplier * 2; //combo multiplier
	mTimer = comboTimer;

	transform.Find("Human Model").GetComponent<AudioSource>().pitch = 0.9f + multiplier/10; //change pitch of killing for each multiple of combo
	transform.Find("Human Model").GetComponent<AudioSource>().Play();

}

public void EndCombo()
{
	multiplier = 1; //end multiplier and reset timer
	mTimer = comboTimer;
	
	AudioSource.PlayClipAtPoint(GetComponent<PlayerControl>().sound[6], transform.position); //combo end sound
}

void OnGUI()
{
	var lBox = new GUIStyle();
	lBox.fontSize = 20;
	lBox.fontStyle = FontStyle.BoldAndItalic;
	lBox.normal.textColor = Color.white; //combo label

	GUIStyle lBoxDropShadow = new GUIStyle();
	lBoxDropShadow.normal.textColor = Color.black; //combo label shadow
	lBoxDropShadow.fontSize = mySkin.label.fontSize;

	GUILayout.BeginArea(new Rect(10, 10, Screen.width, Screen.height)); //start of single label

		GUILayout.BeginVertical();
			GUILayout.Label("Money: $" + currentScore, lBox); //current money

				if(multiplier != 1)
				{
				GUI.skin = mySkin;
				GUILayout.Label("X" + multiplier + " COMBO!"); //if on combo, show combo number
				}

		GUILayout.EndVertical();

	GUILayout.EndArea(); //end of single label

	if(plusScore != 0 && scoreObj != null)
{
GUI.skin = mySkin;
	Vector3 screenPos = Camera.main.WorldToScreenPoint(scoreObj.position);
	Rect size = new Rect(0, 0, Screen.width, Screen.height);
		size.x = screenPos.x - Screen.width/2;
		size.y = Screen.height - screenPos.y - size.height/2;

GUI.skin.label.alignment = TextAnchor.MiddleCenter;
lBoxDropShadow.alignment = TextAnchor.MiddleCenter;
lBoxDropShadow.fontSize = mySkin.label.fontSize;

GUI.Label(new Rect(size.x + 2, size.y + 2, size.width, size.height), "$" + plusScore, lBoxDropShadow);
GUI.Label(size, "$" + plusScore); //score

GUI.skin.label.alignment = TextAnchor.UpperLeft;
}

}

private int plusScore = 0;
private Transform scoreObj;
private void MakeScore(int amt)
{

plusScore = amt;

if(amt > 0)
{

var obj = (GameObject)Instantiate (Resources.Load("ScoreObj"), transform.position, Quaternion.identity);
obj.GetComponent<Rigidbody>().AddForce((Vector3.up + Vector3.right * Random.Range(-1,2)) * 200);
scoreObj = obj.transform;
		
}

}

}
