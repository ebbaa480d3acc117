// Working replacement of DOTween's called members: the shortcuts on transforms (see README).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Launch(target, duration, () => start = target.position,
                e => target.position = start + (endValue - start) * e);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, 0, false, endValue, duration, false);
        }

        public static Tween DOMoveZ(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, 2, false, endValue, duration, false);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, 0, true, endValue, duration, false);
        }

        /// <summary>With snapping, the value is rounded to whole units.</summary>
        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, 1, true, endValue, duration, snapping);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Launch(target, duration, () => start = target.localScale,
                e => target.localScale = start + (endValue - start) * e);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        /// <summary>
        /// The scale swings toward start + punch and back (the backswings scaled by elasticity),
        /// vibrato times, fading out, and settles on the start scale.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Launch(target, duration, () => start = target.localScale, e =>
            {
                float wave = Mathf.Sin(e * 2f * Mathf.PI * Mathf.Max(1, vibrato));
                if (wave < 0f)
                {
                    wave *= elasticity;
                }
                target.localScale = start + punch * (wave * (1f - Mathf.Clamp01(e)));
            });
        }

        /// <summary>
        /// The local position jumps between vibrato random offsets in the screen plane (x, y), each about
        /// opposite the last (turned by up to randomness degrees) and weaker, and settles on the start.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            Vector3 start = Vector3.zero;
            int count = Mathf.Max(1, vibrato);
            Vector3[] offsets = new Vector3[count + 2];
            float angle = Random.Range(0f, 360f);
            for (int i = 1; i <= count; i++)
            {
                float radians = angle * Mathf.Deg2Rad;
                offsets[i] = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * (strength * (1f - (i - 1f) / count));
                angle += 180f + Random.Range(-randomness, randomness);
            }
            return TweenRunner.Launch(target, duration, () => start = target.localPosition, e =>
            {
                float x = Mathf.Clamp01(e) * (offsets.Length - 1);
                int i = Mathf.Min((int)x, offsets.Length - 2);
                Vector3 a = offsets[i], b = offsets[i + 1];
                target.localPosition = start + a + (b - a) * (x - i);
            });
        }

        /// <summary>
        /// Moves the transform at even speed along a Catmull-Rom curve from where it is through the
        /// points; with SetLookAt it faces along the path.
        /// </summary>
        public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color gizmoColor)
        {
            CatmullRomPath curve = null;
            Tween tween = null;
            tween = TweenRunner.Launch(target, duration, () =>
            {
                Vector3[] points = new Vector3[path.Length + 1];
                points[0] = target.position;
                path.CopyTo(points, 1);
                curve = new CatmullRomPath(points, resolution);
            }, e =>
            {
                Vector3 position = curve.At(e);
                target.position = position;
                if (tween.lookAhead >= 0f)
                {
                    Vector3 direction = e + tween.lookAhead <= 1f
                        ? curve.At(e + tween.lookAhead) - position
                        : position - curve.At(1f - tween.lookAhead);
                    if (direction != Vector3.zero)
                    {
                        target.rotation = Quaternion.LookRotation(direction);
                    }
                }
            });
            return tween;
        }

        /// <summary>Kills the tweens of this target; with complete, they first jump to their end. Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }

        static Tween MoveAxis(Transform target, int axis, bool local, float endValue, float duration, bool snapping)
        {
            float start = 0f;
            return TweenRunner.Launch(target, duration, () => start = (local ? target.localPosition : target.position)[axis], e =>
            {
                Vector3 position = local ? target.localPosition : target.position;
                float value = start + (endValue - start) * e;
                position[axis] = snapping ? Mathf.Round(value) : value;
                if (local)
                {
                    target.localPosition = position;
                }
                else
                {
                    target.position = position;
                }
            });
        }

        /// <summary>
        /// Fast takes the shortest turn to the end rotation; FastBeyond360 turns the angles
        /// themselves, so 720 on an axis is two full turns.
        /// </summary>
        static Tween Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion from = Quaternion.identity;
            Vector3 fromAngles = Vector3.zero;
            return TweenRunner.Launch(target, duration, () =>
            {
                from = local ? target.localRotation : target.rotation;
                fromAngles = local ? target.localEulerAngles : target.eulerAngles;
            }, e =>
            {
                Quaternion rotation = mode == RotateMode.Fast
                    ? Quaternion.SlerpUnclamped(from, Quaternion.Euler(endValue), e)
                    : Quaternion.Euler(fromAngles + (endValue - fromAngles) * e);
                if (local)
                {
                    target.localRotation = rotation;
                }
                else
                {
                    target.rotation = rotation;
                }
            });
        }
    }

    /// <summary>A Catmull-Rom curve through the points, measured so it can be followed at even speed.</summary>
    internal class CatmullRomPath
    {
        readonly Vector3[] points;
        readonly int steps;
        readonly float[] lengths;

        internal CatmullRomPath(Vector3[] points, int resolution)
        {
            this.points = points;
            steps = Mathf.Max(1, resolution) * 10;
            int segments = points.Length - 1;
            lengths = new float[segments * steps + 1];
            Vector3 last = points[0];
            for (int k = 1; k < lengths.Length; k++)
            {
                Vector3 next = Point((float)k / steps);
                lengths[k] = lengths[k - 1] + Vector3.Distance(last, next);
                last = next;
            }
        }

        /// <summary>The point at this share (0..1) of the path's length.</summary>
        internal Vector3 At(float share)
        {
            float distance = Mathf.Clamp01(share) * lengths[lengths.Length - 1];
            int k = 0;
            while (k < lengths.Length - 2 && lengths[k + 1] < distance)
            {
                k++;
            }
            float span = lengths[k + 1] - lengths[k];
            float part = span > 0f ? (distance - lengths[k]) / span : 0f;
            return Point((k + Mathf.Clamp01(part)) / steps);
        }

        /// <summary>x counts segments: 1.5 is halfway between the second and third points.</summary>
        Vector3 Point(float x)
        {
            int last = points.Length - 1;
            int segment = Mathf.Min((int)x, last - 1);
            float u = x - segment;
            Vector3 p0 = points[Mathf.Max(segment - 1, 0)], p1 = points[segment];
            Vector3 p2 = points[segment + 1], p3 = points[Mathf.Min(segment + 2, last)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
