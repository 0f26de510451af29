/*
 * Steers a parented camera. Update picks a world point to look at: the parent's position, or its
 * midpoint with the nearest enemy in range. LateUpdate then slides the camera smoothly so that
 * point sits at the screen centre. The target field carries this choice from one callback to the
 * other, and with no parent the camera does not move.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	
	public bool findEnemies = true;
	public float distance = 6f;
	private Vector3 target = Vector3.zero;
	public float dampTime = 0.3f;

	private Vector3 velocity = Vector3.zero;

	public float zOffset = -10f;

	void Start ()
	{
	}





	void Update(){

		if(transform.parent == null){			
			target = Vector3.zero;

			return;

		}


		GameObject[] enemies = null;
		if(findEnemies){
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
		}


		if(enemies != null){
			
			GameObject closestEnemy = null;
			// Starting above the range limit means any enemy that passes the range check is closer
			// than this initial value.
			float closestDistance = distance * 2;

			foreach(GameObject e in enemies){
		
				if(Vector3.Distance(e.transform.position,transform.parent.position) < distance){
					if(closestEnemy == null || Vector3.Distance(e.transform.position,transform.parent.position) < closestDistance){
						
						closestEnemy = e;
						closestDistance = Vector3.Distance(e.transform.position,transform.parent.position);
					}
				
				}
				
			}


			if(closestEnemy != null){
				target = (closestEnemy.transform.position+transform.parent.position)/2f;

			}else{
				target = transform.parent.position;
			}







		}

		



	}

	void LateUpdate () {
	
		

		if(transform.parent != null){
			Vector3 point = GetComponent<Camera>().WorldToViewportPoint(target);
			// Projects the screen centre back into the world at the target's depth, and the
			// difference is how far the camera must shift; for example, a target at (3,0,0) with
			// the centre at (1,0,0) gives (2,0,0).
			Vector3 delta = target - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));

			Vector3 destination = transform.position + delta;

			transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
		}

    }

}
