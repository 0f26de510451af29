using UnityEngine;

public class DestroyAfterSec : MonoBehaviour
{

public float seconds = 5; //time until the object is destroyed, once enabled
private float timeAlive = 0;

void Update () {
	timeAlive += Time.deltaTime;

	if(timeAlive >= seconds)
	{
		Destroy(gameObject);
	}
}
}
