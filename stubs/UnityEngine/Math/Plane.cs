// Stand-in for UnityEngine's Plane (Unity engine, not available here): the plane dot(normal, p) + distance = 0.
using System.Globalization;

namespace UnityEngine
{
    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = Vector3.Normalize(inNormal);
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        // enter is the distance along the ray; false for a parallel ray or a crossing behind the origin.
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString() =>
            "(normal:" + m_Normal.ToString() + ", distance:" + m_Distance.ToString("F1", CultureInfo.InvariantCulture) + ")";
    }
}
