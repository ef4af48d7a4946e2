using UnityEngine;
using UnityEngine.Animations;


public class CameraController : MonoBehaviour
{
    
    public GameObject cam;
    public Transform player;

    public float camSpeed=1f;

    public RotationConstraint rotConstraint;
    public bool inheritRotation;

    float initAngle,p;
    Quaternion rot;

    void Start()
    {
        p = 0;
        initAngle = transform.rotation.eulerAngles.x; // Initial rotation given in the Editor.
    }

    void Update()
    {
        if (player == null )
        {
            PlayerController tmp= FindObjectOfType<PlayerController>();
            if (tmp!=null)
            {
                player=tmp.GetComponent<Transform>();
            }
        }
        else
        {
            if (p != 1)
            {
                p += Time.deltaTime*camSpeed; // Fraction of time delta since last Update() renders
            }
            if (p > 1)
            { // For some reason, p exceeds 1, base.
                p = 1f;
            }
            transform.position = Vector3.Lerp(transform.position, player.transform.position, p); // Smooth lerp of the camera position to the player for full coverage of the scene
        }
        
    }

    public void SlowFollow()
    {
        p = 0;
    }
}
