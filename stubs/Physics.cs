// Stand-in for the Unity engine (UnityEngine), which no registry serves: its physics, reduced to
// axis-aligned boxes, with only the members that the game's scripts and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box of size, centred on its object's position.</summary>
    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal float[] Min => Corner(-0.5f);
        internal float[] Max => Corner(0.5f);

        float[] Corner(float side) => Physics.Axes(transform.position + size * side);
    }

    public struct RaycastHit
    {
        public BoxCollider collider;
    }

    /// <summary>A bit for each layer.</summary>
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };

        internal static IEnumerable<BoxCollider> Boxes() =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<BoxCollider>());

        /// <summary>The nearest box within maxDistance along the ray, none that the ray starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float[] from = Axes(origin), along = Axes(direction);
            float nearest = maxDistance;
            foreach (BoxCollider box in Boxes())
            {
                float[] min = box.Min, max = box.Max;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (along[axis] == 0)
                    {
                        if (from[axis] < min[axis] || from[axis] > max[axis]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float a = (min[axis] - from[axis]) / along[axis], b = (max[axis] - from[axis]) / along[axis];
                    enter = System.Math.Max(enter, System.Math.Min(a, b));
                    exit = System.Math.Min(exit, System.Math.Max(a, b));
                }
                if (enter <= exit && enter >= 0 && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Whether a sphere touches a box on one of the mask's layers.</summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            float[] centre = Axes(position);
            return Boxes().Any(box =>
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) return false;
                float[] min = box.Min, max = box.Max;
                float distance = 0;
                for (int axis = 0; axis < 3; axis++)
                {
                    float gap = centre[axis] - System.Math.Clamp(centre[axis], min[axis], max[axis]);
                    distance += gap * gap;
                }
                return distance <= radius * radius;
            });
        }
    }

    /// <summary>Moves its transform and stands it on the top of a box that its feet, 1 m below, sink into.</summary>
    public class CharacterController : Component
    {
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            foreach (BoxCollider box in Physics.Boxes())
            {
                float[] min = box.Min, max = box.Max;
                float feet = position.y - 1;
                if (position.x >= min[0] && position.x <= max[0] && position.z >= min[2] && position.z <= max[2]
                    && feet > min[1] && feet < max[1])
                {
                    position.y = max[1] + 1;
                }
            }
            transform.position = position;
        }
    }
}
