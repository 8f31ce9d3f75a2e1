/*
 * Cross-fades this object's Animation to a death clip when a collider tagged Target or Player
 * enters its trigger.
 */
using UnityEngine;

public class soldiers : MonoBehaviour
{
    Animation anim;
    void Start()
    {
        anim = GetComponent<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	private void OnTriggerEnter(Collider col)
	{
        if (col.gameObject.tag == "Target" || col.gameObject.tag == "Player")
        {
            anim.CrossFade("Rifle_Death_03"); 
        }
	}
}
