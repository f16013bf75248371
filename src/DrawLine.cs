/*
 * The map line between the current node and the next. MainUI sets startPos and endPos; every frame
 * the line sits at their midpoint, as long as the distance between them and turned to point from
 * one to the other.
 */
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;
    public float width = 4;

    void Update()
    {
        Vector3 dir = endPos - startPos;
        RectTransform rt = (RectTransform)transform;
        rt.position = (startPos + endPos) / 2;
        rt.sizeDelta = new Vector2(dir.magnitude, width);
        rt.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
    }
}
