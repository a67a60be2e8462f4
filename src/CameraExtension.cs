using UnityEngine;

public static class CameraExtension
{
    /// <summary>
    /// The world rect an orthographic camera sees, from its bottom-left corner.
    /// </summary>
    public static Rect GetSize(this Camera camera)
    {
        float height = camera.orthographicSize * 2f;
        float width = height * camera.aspect;
        Vector2 center = camera.transform.position;
        return new Rect(center.x - width * 0.5f, center.y - height * 0.5f, width, height);
    }

    /// <summary>
    /// Whether the point lies in the camera's view.
    /// </summary>
    public static bool Intersects(this Camera camera, Vector2 point)
    {
        return camera.GetSize().Contains(point);
    }

    /// <summary>
    /// Whether any part of the circle lies in the camera's view.
    /// </summary>
    public static bool Intersects(this Camera camera, Vector2 center, float radius)
    {
        var rect = camera.GetSize();
        var closest = new Vector2(Mathf.Clamp(center.x, rect.xMin, rect.xMax), Mathf.Clamp(center.y, rect.yMin, rect.yMax));
        return (closest - center).sqrMagnitude <= radius * radius;
    }
}
