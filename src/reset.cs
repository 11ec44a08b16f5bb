/*
 * Resets the rotation of the shape object and its axis object on a double click. The reset angle
 * is -90 degrees about x for 2d shapes and zero for others.
 */
using UnityEngine;

public class reset : MonoBehaviour
{
    [SerializeField] private GameObject axis;
    [SerializeField] private GameObject obj;
    private float doubleClickStart;

    private void OnMouseUp()
    {
        Debug.Log("click");
        // Two mouse releases within 0.3 seconds count as a double click. Setting the start to -1
        // afterwards keeps a third quick click from counting again.
        if ((Time.time - doubleClickStart) < 0.3f)
        {
            OnDoubleClick(true);
            doubleClickStart = -1;
        }
        else
        {
            doubleClickStart = Time.time;
        }
    }

    public void OnDoubleClick(bool a = false)
    {
        // Passing true resets at once. Otherwise this method keeps its own timing, so two calls
        // within 0.3 seconds reset.
        if (a || (Time.time - doubleClickStart < 0.30f))
        {
            if (shapeMaker.Instance.shape.shape == "2d")
            {
                obj.transform.eulerAngles = axis.transform.eulerAngles = new Vector3(-90, 0, 0);
            }
            else
            {
                obj.transform.eulerAngles = axis.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
        else
        {
            doubleClickStart = Time.time;
        }
    }
}
