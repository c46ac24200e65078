/*
 * Keeps a camera framed on a list of target transforms. Each LateUpdate it smooth-damps toward the
 * targets' center and eases the field of view according to how far apart they are on the x axis.
 * Init adds the player's and the enemy's seats and asks for a one-time tilt. The victory and loss
 * methods drop one target and narrow the zoom so the camera settles on the target that remains.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MultipleTargetCamera : MonoBehaviour
{
    public List<Transform> targets;
    public Vector3 offset;
    [HideInInspector] public float smoothTime = 0.4f;
    public float minZoom = 65f;
    public float XZoom = 75f;
    public float maxZoom = 50f;
    public float zoomLimiter = 40f;
    private float victoryZoom = 25f;

    private Vector3 velocity;
    private Camera cam;
    private int rotationState = 1;

    private void Start()
    {
        cam = GetComponent<Camera>();
        // Screens with an aspect ratio between 0.4 and 0.5 use XZoom as the widest field of view.
        if (Camera.main.aspect < 0.5f && Camera.main.aspect > 0.4f)
        {
            minZoom = XZoom;
        }
    }

    public void Init()
    {
        targets.Add(GameController.inst.levelManager.player.seat.transform);
        targets.Add(GameController.inst.levelManager.enemy.seat.transform);
        // The camera follows slowly at first, then tracks the seats more tightly after 0.8 s.
        DOVirtual.DelayedCall(0.8f, () => { smoothTime = 0.1f; });
        rotationState = 0;
    }

    private void LateUpdate()
    {
        if (targets.Count == 0)
        {
            return;
        }

        // A rotationState of 0 starts a single 0.3 s tween to a 15 degree tilt. RotateCam then
        // sets the state to 1 so the tween does not restart every frame.
        if (rotationState == 0) this.RotateCam();
        Move();
        Zoom();
    }

    private void RotateCam()
    {
        cam.transform.DORotate(new Vector3(15, 0, 0), 0.3f);
        rotationState = 1;
    }

    private void Zoom()
    {
        // Mathf.Lerp clamps t to 0..1. With the defaults, a spread of 20 gives 50 + 15 × 0.5 =
        // 57.5, and any spread of 40 or more gives minZoom.
        float newZoom = Mathf.Lerp(maxZoom, minZoom, GetGreatestDistance() / zoomLimiter);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, newZoom, Time.deltaTime);
    }

    private void Move()
    {
        Vector3 centerPoint = GetCenterPoint();
        // The center's y becomes the world z, and the height is 0 plus the offset.
        Vector3 newPosition = new Vector3(centerPoint.x, 0f, centerPoint.y) + offset;
        transform.position = Vector3.SmoothDamp(transform.position, newPosition, ref velocity, smoothTime);
    }

    public void VictoryZoom()
    {
        Debug.Log("VictoryZoom");
        smoothTime = 0.4f;
        // When the list was empty before Init, index 1 holds the enemy seat, so the player stays
        // framed.
        if (targets.Count > 1) targets.RemoveAt(1);
        maxZoom = victoryZoom;
        offset.y = 16;
        gameObject.transform.DORotate(new Vector3(15, -40, 0), 1f);
        offset.x = 57;
    }

    public void VictoryFallZoom()
    {
        Debug.Log("VictoryFallZoom");
        smoothTime = 0.4f;
        targets.RemoveAt(1);
        maxZoom = victoryZoom;
    }

    public void LossFallZoom()
    {
        Debug.Log("LossFallZoom");
        smoothTime = 0.4f;
        // When the list was empty before Init, index 0 is the player seat, so the enemy becomes
        // the only focus.
        targets.RemoveAt(0);
        maxZoom = victoryZoom;
    }

    private float GetGreatestDistance()
    {
        var bounds = new Bounds(targets[0].position, Vector3.zero);
        for (int i = 0; i < targets.Count; i++)
        {
            bounds.Encapsulate(targets[i].position);
        }

        // Only the x extent counts, so spread in y or z does not change the zoom.
        return bounds.size.x;
    }

    private Vector3 GetCenterPoint()
    {
        if (targets.Count == 1)
        {
            return targets[0].position;
        }

        var bounds = new Bounds(targets[0].position, Vector3.zero);
        for (int i = 0; i < targets.Count; i++)
        {
            bounds.Encapsulate(targets[i].position);
        }

        return bounds.center;
    }
}
