using UnityEngine;

public class Swing : MonoBehaviour {
    private float basic;
    private float offset;
    public float distance = 20;

    void Start()
    {
        basic = transform.localPosition.x;
    }

    void Update()
    {
        // Every 10 frames steps through five offsets of distance, then jumps back to the start.
        if (Time.frameCount % 10 == 0)
        {
            Vector3 pos = transform.localPosition;
            offset = Time.frameCount / 10 % 5 * distance;
            pos.x = basic + offset;
            transform.localPosition = pos;
        }
    }
}
