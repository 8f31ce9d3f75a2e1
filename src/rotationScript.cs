using UnityEngine;

public class rotationScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The spin step per frame grows with HeliScript.speed.
        transform.Rotate(0, 0, Time.deltaTime + 10f + HeliScript.speed * 3);

    }
}
