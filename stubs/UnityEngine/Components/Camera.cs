// Plain stand-in for the Unity engine: Camera. Nothing is rendered. A pinhole (perspective) or orthographic
// model over the whole screen (Screen.width x Screen.height), looking along the transform's forward:
// perspective rays start at the camera position, orthographic ones on the camera's plane.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // The enabled camera on an active object tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>();
                foreach (var c in all) if (c.CompareTag("MainCamera")) return c;
                return all.Length > 0 ? all[0] : null;
            }
        }

        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // Screen point -> (x, y) on the plane one unit in front of the camera (perspective) or half-extents (orthographic).
        Vector2 Local(Vector3 screen)
        {
            float nx = Screen.width > 0 ? screen.x / Screen.width * 2f - 1f : 0f, ny = Screen.height > 0 ? screen.y / Screen.height * 2f - 1f : 0f;
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(nx * h * Aspect, ny * h);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var l = Local(position);
            var t = transform;
            if (orthographic) return new Ray(t.position + t.rotation * new Vector3(l.x, l.y, 0f), t.forward);
            return new Ray(t.position, t.rotation * new Vector3(l.x, l.y, 1f));
        }
    }
}
