/*
 * Drives the owner's character through a CharacterController. Each frame it applies gravity, reads
 * the grounded flag, then moves and turns relative to the main camera's yaw. Non-owners skip
 * Update, and only the owner's free-look camera gets raised priority. Input is read only while
 * grounded, so the last direction carries on in the air. walkBlend eases toward 0 or 1 depending
 * on whether there is movement input.
 */
using Unity.Netcode;
using UnityEngine;
using Cinemachine;


[RequireComponent(typeof(CharacterController))]
public class PlayerScript : NetworkBehaviour
{

    //player 
    [SerializeField] CinemachineFreeLook myCamera;
    /// <summary>
    /// Downward acceleration in units per second squared.
    /// </summary>
    public float gravity = -15f;
    public float verticalVelocity;

    Transform cam;
    float speed;

    float horizontal;
    float vertical;

 

    float characterSpeed = 6;
    float turnSmoothness = 0.1f;

    //animation variables
    float walkValue;
    float walkBlend;

    

    bool isGrounded;
    bool isClimbing;


    CharacterController player;

    //movement 

    float camY;
    float targetangle;
    float turnSmoothVelocity;
    RaycastHit hit;

    Vector3 moveDir;
    Vector3 directionNotPressed;


    private void OnEnable()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
    }
    private void Start()
    {
        if (IsOwner)
            myCamera.Priority = 100; 
        player = GetComponent<CharacterController>();

    }
    private void Update()
    {
        if (!IsOwner)
        { 
            return; 
        }

        JumpAndGravity(); //we have to handle the gravity constanty (must be first method to be called)
        GroundCheck();
        
        Move();
        
    }
 

    void RotateDirection(Vector3 direction, float camY)
    {
        // Atan2(x, z) gives the input's angle from forward in degrees; for example, input (1,0,0)
        // gives 90. Adding the camera yaw makes "forward" mean the camera's facing.
        targetangle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + camY;
        // SmoothDampAngle eases the yaw toward the target over roughly turnSmoothness seconds and
        // takes the short way around 360.
        float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetangle, ref turnSmoothVelocity, turnSmoothness);
        transform.rotation = Quaternion.Euler(0, angle, 0);
        // moveDir follows the smoothed angle, not the target, so the walk path curves during a
        // turn.
        moveDir = Quaternion.Euler(0, angle, 0) * Vector3.forward;
    }

    void JumpAndGravity()
    {
        if (isClimbing)
            return;
        if(isGrounded && verticalVelocity <0)
        {
            // A small negative value while grounded keeps the controller pressed onto the ground,
            // so the next isGrounded read stays true.
            verticalVelocity = -2f;
        }
        // Uses Euler integration. With gravity -15 at 60 fps, velocity drops by 0.25 each frame.
        verticalVelocity += gravity * Time.deltaTime;
        player.Move(new Vector3(0, verticalVelocity,0)*Time.deltaTime);

    }

    void GroundCheck()
    {
        // Reads the result of the gravity Move made this frame. JumpAndGravity therefore sees the
        // previous frame's value.
        isGrounded = player.isGrounded; 
    }
    void Move()
    {
      

        if (isClimbing)
            return;


        if (isGrounded) 
        {
            horizontal = Input.GetAxisRaw("Horizontal");
            vertical = Input.GetAxisRaw("Vertical");
        }
    

        // Normalizing keeps diagonals at unit length; for example, (1,0,1) becomes about
        // (0.707,0,0.707).
        Vector3 direction = new Vector3(horizontal, 0, vertical).normalized;

        if (direction.magnitude > 0.1f)
        {
            
                walkValue = 1;
          
          
            
            
            camY = cam.eulerAngles.y; 
            RotateDirection(direction, camY);


                speed = characterSpeed;
          

            // to chose direction based on pressed buttons 
            directionNotPressed = new Vector3(horizontal, 0, vertical).normalized;

            player.Move(moveDir.normalized * speed * Time.deltaTime);

        }
        else
        {
            walkValue = 0;
         

            
            // With no input, the character keeps turning toward the last pressed direction using
            // the last stored camera yaw, so it finishes its turn instead of stopping
            // mid-rotation.
            RotateDirection(directionNotPressed, camY);


            speed = 0;
        }


        if (walkBlend != walkValue)
        {
            // A lerp factor of deltaTime*10 closes about a sixth of the gap per frame at 60 fps.
            // The snaps below let the inequality above end the easing.
            walkBlend = Mathf.Lerp(walkBlend, walkValue, Time.deltaTime * 10);

            if (walkBlend < 0.01f)
                walkBlend = 0;
            if (walkBlend > 0.99f)
                walkBlend = 1;
        }
    }
}
