using UnityEngine;

public class GameObjectRotate : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Scaling by deltaTime gives 100 degrees per second at any frame rate.
	    transform.Rotate(Vector3.up, Time.deltaTime * 100);
	}
}
