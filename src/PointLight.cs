using UnityEngine;

public class PointLight : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // The left and right arrows turn it 100 degrees per second in opposite directions.
            // Holding both cancels out.
            transform.Rotate(0, Time.deltaTime * 100, 0);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.Rotate(0, Time.deltaTime * -100, 0);
        }
    }
}
