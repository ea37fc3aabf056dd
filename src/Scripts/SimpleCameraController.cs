using UnityEngine;

public class SimpleCameraController : MonoBehaviour
{
    [Header("Movement Settings")]
    [Tooltip("How fast the camera moves")]
    public float moveSpeed = 20f;
    [Tooltip("How smooth the movement is. Higher = snappier, Lower = floatier")]
    public float movementSmoothing = 5f;
    [Tooltip("How far the camera can travel from its starting point")]
    public float maxDistanceFromStart = 50f;
    
    [Header("Zoom Settings")]
    [Tooltip("How many units to lower the camera when Space is held")]
    public float zoomAmount = 10f;
    [Tooltip("The X-axis rotation when fully zoomed out (normal view)")]
    public float normalAngle = 60f;
    [Tooltip("The X-axis rotation when fully zoomed in (close up view). Lower value = more horizontal.")]
    public float zoomedAngle = 40f;

    private Vector3 startPosition;
    private float initialHeight;
    private float targetHeight;
    private Vector3 targetPosition;
    private float targetXRotation;

    void Start()
    {
        startPosition = transform.position;
        initialHeight = transform.position.y;
        targetHeight = initialHeight;
        targetPosition = transform.position;
        // The Inspector value is overwritten by the camera's starting tilt.
        normalAngle = transform.eulerAngles.x;
        targetXRotation = normalAngle;
    }

    void Update()
    {
        // The target is set by input and zoom, clamped, and then followed. Clamping before
        // smoothing keeps the camera from heading past the limit.
        HandleInput();
        HandleZoom();
        ApplyPositionLimits();
        ApplySmoothing();
    }

    void HandleInput()
    {
        // Get raw input (WASD or Arrow keys)
        float horizontal = Input.GetAxisRaw("Horizontal");
        // Normalized below so diagonals are not faster. Movement follows world X/Z, whatever the
        // camera's yaw.
        float vertical = Input.GetAxisRaw("Vertical");
        
        // Calculate movement direction (ignoring height)
        Vector3 moveDirection = new Vector3(horizontal, 0, vertical).normalized;
        
        // Apply movement
        targetPosition += moveDirection * moveSpeed * Time.deltaTime;
    }

    void HandleZoom()
    {
        // Hold SPACE to lower the camera and tilt to a closer, more horizontal view
        if (Input.GetKey(KeyCode.Space))
        {
            targetHeight = initialHeight - zoomAmount;
            targetXRotation = zoomedAngle;
        }
        else
        {
            // Height is fixed relative to the start, not accumulated. The defaults hold at start
            // height minus 10 while Space is down.
            targetHeight = initialHeight;
            targetXRotation = normalAngle;
        }
        
        // Update target height
        targetPosition.y = targetHeight;
    }

    void ApplyPositionLimits()
    {
        // Calculate distance on XZ plane only (ignore Y)
        Vector3 currentPosXZ = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 startPosXZ = new Vector3(startPosition.x, 0, startPosition.z);
        Vector3 offset = currentPosXZ - startPosXZ;

        // If we've moved too far, clamp to the maximum allowed distance
        if (offset.magnitude > maxDistanceFromStart)
        {
            // The offset is scaled back onto the circle: (60, 0, 0) with the limit at 50 becomes
            // (50, 0, 0). Y is left as set by the zoom.
            offset = offset.normalized * maxDistanceFromStart;
            // Reconstruct position, keeping the required Y height
            targetPosition = new Vector3(
                startPosXZ.x + offset.x, 
                targetPosition.y, 
                startPosXZ.z + offset.z
            );
        }
    }

    void ApplySmoothing()
    {
        // Smoothly interpolate position and rotation
        float t = Time.deltaTime * movementSmoothing;
        // The factor depends on frame time: about 0.083 at 60 fps with smoothing 5. Lerp clamps it
        // to 1, so below 5 fps the camera snaps.
        transform.position = Vector3.Lerp(transform.position, targetPosition, t);
        
        // Smooth rotation for the zoom effect
        Quaternion targetRotation = Quaternion.Euler(targetXRotation, transform.eulerAngles.y, transform.eulerAngles.z);
        // Only the pitch changes. The current yaw and roll are kept.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, t);
    }
}
