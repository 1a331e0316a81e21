/*
 * Folds an angle into 0–360 by adding or subtracting 360 repeatedly (-30 becomes 330, 720 becomes
 * 360), then InRange tests inclusive bounds.
 */
namespace VelveZo
{
    public static class Angle
    {
        // Returns an angle in the range [0,360]
        public static float Normalize(float angle)
        {
            while (angle > 360f)
                angle -= 360f;
            while (angle < 0f)
                angle += 360f;
            return angle;
        }

        public static bool InRange(float angle, float min, float max)
        {
            angle = Normalize(angle);
            return angle >= min && angle <= max;
        }
    }
}
