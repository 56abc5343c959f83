// Stand-in for UnityEngine's Camera (the Unity engine isn't here): written from the game's calls, a plain perspective model on Screen.width/height.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool useOcclusionCulling { get; set; } = true;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var c in Live()) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera[] allCameras => Live().ToArray();

        static List<Camera> Live()
        {
            cameras.RemoveAll(c => !c);
            return cameras.FindAll(c => (object)c.gameObject != null && c.isActiveAndEnabled);
        }

        // Half extents of the view at depth 1 (perspective) or of the view volume (orthographic).
        Vector2 Half() => orthographic ? new Vector2(orthographicSize * aspect, orthographicSize)
            : new Vector2(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect, Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = Half();
            float k = orthographic || Mathf.Abs(l.z) < 1e-6f ? 1f : 1f / l.z;
            return new Vector3((l.x * k / h.x + 1f) * 0.5f, (l.y * k / h.y + 1f) * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = Half();
            float k = orthographic ? 1f : position.z;
            return transform.position + transform.rotation * new Vector3((position.x * 2f - 1f) * h.x * k, (position.y * 2f - 1f) * h.y * k, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
    }
}
