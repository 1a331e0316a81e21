// Stand-in for the LibraMage geometry library (not to be had): the circle of a given radius inside the
// angle at a vertex, tangent to both lines through it, and its two tangent points.
using LibraMage.Results;
using UnityEngine;

namespace LibraMage
{
    public sealed class Circle
    {
        public Vector2 Center { get; internal set; }
    }

    public static class LibraMageUtils
    {
        public static TangentCircleResult GetCircleTangentToTwoLines(Vector2 vertex, Vector2 pointOnFirstLine, Vector2 pointOnSecondLine, float radius)
        {
            Vector2 first = (pointOnFirstLine - vertex).normalized, second = (pointOnSecondLine - vertex).normalized;
            float halfAngle = Mathf.Acos(Mathf.Clamp(Vector2.Dot(first, second), -1f, 1f)) * 0.5f;
            Vector2 bisector = (first + second).normalized;
            var result = new TangentCircleResult { FirstIntersectionPoint = vertex, SecondIntersectionPoint = vertex };
            if (halfAngle < 1e-4f)
            {
                // Both lines run the same way: no circle fits inside, it shrinks onto the vertex.
                result.Circle = new Circle { Center = vertex };
            }
            else if (bisector.sqrMagnitude < 0.5f)
            {
                // A straight line: the circle touches it at the vertex, on the side below it.
                Vector2 below = new Vector2(-first.y, first.x);
                if (below.y > 0f) below = -below;
                result.Circle = new Circle { Center = vertex + below * radius };
            }
            else
            {
                float tangentDistance = radius / Mathf.Tan(halfAngle);
                result.FirstIntersectionPoint = vertex + first * tangentDistance;
                result.SecondIntersectionPoint = vertex + second * tangentDistance;
                result.Circle = new Circle { Center = vertex + bisector * (radius / Mathf.Sin(halfAngle)) };
            }
            return result;
        }
    }
}

namespace LibraMage.Results
{
    public sealed class TangentCircleResult
    {
        public Circle Circle { get; internal set; }
        public Vector2 FirstIntersectionPoint { get; internal set; }
        public Vector2 SecondIntersectionPoint { get; internal set; }
    }
}
