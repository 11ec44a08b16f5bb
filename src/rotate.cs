/*
 * Rotates this object and the axis object together while the mouse drags over it. Horizontal
 * movement turns them about world up and vertical movement about world right.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class rotate : MonoBehaviour
{
    [SerializeField] 
    private float rotateSpeed = 20;
    [SerializeField] 
    private GameObject axis;

    private void OnMouseDrag()
    {
        // The mouse delta times rotateSpeed is converted to radians because this RotateAround
        // overload takes radians.
        float rotX = Input.GetAxis("Mouse X")*rotateSpeed*Mathf.Deg2Rad;
        float rotY = Input.GetAxis("Mouse Y")*rotateSpeed*Mathf.Deg2Rad;
        transform.RotateAround (Vector3.up, -rotX);
        transform.RotateAround (Vector3.right, rotY);
        axis.transform.RotateAround (Vector3.up, -rotX);
        axis.transform.RotateAround (Vector3.right, rotY);
    }
}
