// Stand-in for Unity: Camera. Nothing is drawn; screen and world coordinates are the same (identity).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main => StandIn.Find<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
