/*
 * Pushes its own Rigidbody along its local up axis by force each time it collides with an object
 * tagged targetTag.
 */
using UnityEngine;

public class BounceCollide : MonoBehaviour {
	
	public string targetTag = "Enemy";
	
	public float force = 100f;

	void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.transform.tag == targetTag){
			Launch ();
		}
	}

	void Launch(){

		Rigidbody r = transform.GetComponent<Rigidbody>();

		r.AddForce(transform.up * force);


	}

}
