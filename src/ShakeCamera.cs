using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    Vector3 position;              // initial local position
    
    public float positionShakeSpeed = 0.1f;   // how fast it shakes
    
    public Vector3 positionShakeRange = new Vector3(0.1f, 0.1f, 0.1f);  // the range it can shake in x,y,z
    
    // Use this for initialization
    void Start()
    {
        position = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {                                             
        if (positionShakeSpeed > 0)
        {
            transform.localPosition = position + Vector3.Scale(SmoothRandom.GetVector3(positionShakeSpeed), positionShakeRange);
        }
    }
}
