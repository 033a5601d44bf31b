using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CaltaLia
{
    public static class Utils
    {
        /// <summary>
        /// Packs each part into three digits: "1.2.3" becomes "001002003", which is 1002003. Fewer
        /// than three parts, non-numeric parts or overflow are caught and return 0.
        /// </summary>
        public static int ConvertVersionToInt(string versionString)
        {
            var parts = versionString.Split(new[] { '.' });
            try
            {
                var intString = string.Format("{0}{1}{2}", int.Parse(parts[0]).ToString("000"), int.Parse(parts[1]).ToString("000"), int.Parse(parts[2]).ToString("000"));
                return int.Parse(intString);
            }
            catch (Exception e)
            {
                Debug.Log(string.Format("Converting version '{0}' to int failed: {1}", versionString, e.ToString()));
                return 0;
            }
        }

        /// <summary>
        /// C# masks the shift count to five bits, so layer 32 would test layer 0.
        /// </summary>
        public static bool IsInLayerMask(int layer, LayerMask mask)
        {
            return ((mask.value & (1 << layer)) != 0);
        }

        /// <summary>
        /// Recurses through every descendant. The tag must be defined in the project or Unity
        /// throws.
        /// </summary>
        public static void SetTagWithChildren(Transform transform, string tag)
        {
            transform.tag = tag;

            for (var i = 0; i < transform.childCount; i++)
            {
                SetTagWithChildren(transform.GetChild(i), tag);
            }
        }

        public static void SetLayerWithChildren(Transform transform, int layer)
        {
            transform.gameObject.layer = layer;

            for (var i = 0; i < transform.childCount; i++)
            {
                SetLayerWithChildren(transform.GetChild(i), layer);
            }
        }

        /// <summary>
        /// null always returns false, even for reference or nullable T. The cast does not convert,
        /// so a boxed int read as long fails and returns false.
        /// </summary>
        public static bool TryCast<T>(object obj, out T result)
        {
            result = default(T);
            if (obj == null) return false;
            try
            {
                result = (T)obj;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Numbers ending in 1, 2 and 3 get st, nd and rd, but 11, 12 and 13 (and 111 …) get th,
        /// as every other number does.
        /// </summary>
        public static string FormatNumeral(int number)
        {
            int lastTwoDigits = number % 100;
            if (number % 10 == 1 && lastTwoDigits != 11)
            {
                return string.Format("{0}st", number);
            }
            else if (number % 10 == 2 && lastTwoDigits != 12)
            {
                return string.Format("{0}nd", number);
            }
            else if (number % 10 == 3 && lastTwoDigits != 13)
            {
                return string.Format("{0}rd", number);
            }
            else
            {
                return string.Format("{0}th", number);
            }
        }

        /// <summary>
        /// Joins language, platform, seconds since the instant above, startup microseconds and a
        /// random number with dashes, the last three in hex. Oversized values are swapped for
        /// random ones before Convert.ToInt64.
        /// </summary>
        public static string GenerateUniqueID()
        {
            var gen = new System.Random();

            var unixEpoc = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);

            var timeStamp = (System.DateTime.UtcNow - unixEpoc).TotalSeconds;

            if (timeStamp >= Int64.MaxValue)
            {
                timeStamp = gen.Next(Int32.MaxValue-1);
            }
            var uTimeStamp = Time.realtimeSinceStartup * (1000000);

            if (uTimeStamp >= Int64.MaxValue)
            {
                uTimeStamp = gen.Next(Int32.MaxValue-1);
            }

            return ((int)Application.systemLanguage) + "-" + ((int)Application.platform) + "-" + string.Format("{0:X}", Convert.ToInt64(timeStamp)) + "-" + string.Format("{0:X}", Convert.ToInt64(uTimeStamp)) + "-" + string.Format("{0:X}", gen.Next(Int32.MaxValue-1));
        }

        /// <summary>
        /// Inverse of Lerp: a=10, b=20, ab=15 gives 0.5. Not clamped, and a equal to b divides by
        /// zero.
        /// </summary>
        public static float UnLerp(float a, float b, float ab)
        {
            return (ab - a) / (b - a);
        }

        /// <summary>
        /// Gets value for if type 'obj' requires type 'requirement'
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="requirement"></param>
        /// <returns></returns>
        public static bool Requires(Type obj, Type requirement)
        {
            // Only the first required type of each attribute, m_Type0, is checked.
            return Attribute.IsDefined(obj, typeof(RequireComponent)) &&
                Attribute.GetCustomAttributes(obj, typeof(RequireComponent))
                    .OfType<RequireComponent>()
                        .Any(rc => rc.m_Type0.IsAssignableFrom(requirement));
        }

        /// <summary>
        /// True when no component on go declares a RequireComponent for t.
        /// </summary>
        public static bool CanDestroy(this GameObject go, Type t)
        {
            return !go.GetComponents<Component>().Any(c => Requires(c.GetType(), t));
        }

        /// <summary>
        /// Destroys all components that can be destroyed (this checks for the RequireComponentAttribute,
        /// so it won't throw dependency errors). It will not destroy transforms.  Optionally takes in a
        /// list of types to preserve the components for
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="except"></param>
        public static void DestroyAllComponents(GameObject parent, bool immediate, Type[] except = null)
        {
            // comps is a snapshot, so the indices kept in badDestroys stay valid while components
            // are removed.
            var comps = parent.GetComponents<Component>();
            var badDestroys = new List<int>();
            // A deferred Destroy leaves a component in place until the end of the frame, so the
            // retry below leaves out those already destroyed here.
            var destroyed = new HashSet<Component>();

            Type type = null;
            bool canBeDestroyed = true;
            for (int i = 0; i < comps.Length; i++)
            {
                type = comps[i].GetType();
                canBeDestroyed = true;
                // Every GameObject has a Transform or RectTransform, and neither can be removed.
                if (type == typeof(Transform) || type == typeof(RectTransform))
                {
                    // ignore these two things
                    canBeDestroyed = false;
                }
                else if (except != null && Array.Exists(except, element => (type.IsSubclassOf(element) || type == element)))
                {
                    // if the type is meant to be ignored, ignore it.  also check for inheriting types
                    canBeDestroyed = false;
                }
                if (canBeDestroyed)
                {
                    // destroy or add to bad destroys
                    if (parent.CanDestroy(type))
                    {
                        destroyed.Add(comps[i]);
                        if (immediate)
                            MonoBehaviour.DestroyImmediate(comps[i]);
                        else
                            MonoBehaviour.Destroy(comps[i]);
                    }
                    else
                        badDestroys.Add(i);
                }
            }

            // retry the components that could not be destroyed at first
            for (int i = 0; i < badDestroys.Count; i++)
            {
                // Dependants removed later in the first pass may have unblocked these, so each is
                // checked again, against the components not destroyed, before logging.
                if (!comps.Any(c => !destroyed.Contains(c) && Requires(c.GetType(), comps[badDestroys[i]].GetType())))
                {
                    destroyed.Add(comps[badDestroys[i]]);
                    if (immediate)
                        MonoBehaviour.DestroyImmediate(comps[badDestroys[i]]);
                    else
                        MonoBehaviour.Destroy(comps[badDestroys[i]]);
                }
                else
                    Debug.LogError(parent.name + ": Cannot destroy component '" + comps[badDestroys[i]] + "'");
            }
        }
    }
}
