/*
 * Every tenth frame sets x to its starting value plus 0 to 4 distance steps, e.g. 20, 40, 60, 80,
 * then back to 0.
 */
using UnityEngine;

public class Swing : MonoBehaviour {
    private float startX;
    private float offset;
    public float distance = 20;

    void Start()
    {
        startX = transform.localPosition.x;
    }

    void Update()
    {
        if (Time.frameCount % 10 == 0)
        {
            Vector3 pos = transform.localPosition;
            offset = Time.frameCount / 10 % 5 * distance;
            pos.x = startX + offset;
            transform.localPosition = pos;
        }
    }
}
