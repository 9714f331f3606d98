using UnityEngine;

// the center of the repeating (wrap-around) world
public class RepeatObject : MonoBehaviour
{
    public static RepeatObject center;
    // per axis; 0 means that axis does not repeat
    public Vector3 size;

    void Awake() => center = this;

    public static Vector3 GetVirtualPos(Vector3 centerPos, Vector3 pos) => centerPos + Wrap(pos - centerPos);

    public static Vector3 GetNext(Vector3 current, Vector3 target, float speed)
    {
        if (!center) return current + (target - current) * speed;
        return GetVirtualPos(center.transform.position, current + Wrap(target - current) * speed);
    }

    // each repeating axis within half a size
    static Vector3 Wrap(Vector3 offset) =>
        new Vector3(Wrap(offset.x, center.size.x), Wrap(offset.y, center.size.y), Wrap(offset.z, center.size.z));

    static float Wrap(float offset, float size) => size == 0 ? offset : offset - size * Mathf.Round(offset / size);
}
