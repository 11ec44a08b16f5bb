/*
 * Drives shape building and holds the shared geometry helpers. Each shape overload fills vertices,
 * then triangles, then lines, in that order, because the later steps read sides and the vertex
 * layout that the first step sets. resize rescales the generated vertices from verticesOriginal to
 * the requested dimensions. The remaining methods supply the base size, edge lengths and triangle
 * areas.
 */
using System;
using UnityEngine;

namespace MakeShapes
{
    public static class Shapes
    {
        /// <summary>
        /// Routes to the Shapes2D builders, and the bool only selects this overload.
        /// </summary>
        public static void shape (Shape s, bool _2d)
        {
            if (s.points != null)
            {
                Shapes2D.vertices (s, s.points);
            }
            else
            {
                Shapes2D.vertices (s);
            }
            Shapes2D.triangles (s);
            Shapes2D.lines (s);
        }

        public static void shape (Shape s)
        {
            if (s.points != null)
            {
                Shapes3D.vertices (s, s.points);
            }
            else
            {
                Shapes3D.vertices (s);
            }
            Shapes3D.triangles (s);
            Shapes3D.lines (s);
        }

        /// <summary>
        /// Rebuilds vertices from verticesOriginal on every call, so repeated calls do not
        /// compound. y and z follow x unless their change flag is set, and a set flag with no value
        /// gives 1.
        /// </summary>
        public static void resize (Shape shape)
        {
            float x = (float) shape.x;
            float y = x, z = x;
            if (shape.changeY != null && (bool)shape.changeY)
            {
                y = shape.y != null ? (float) shape.y : 1 ;
            }
            if (shape.changeZ != null && (bool)shape.changeZ)
            {
                z = shape.z != null ? (float) shape.z : 1 ;
            }
            // Caps the largest dimension at 6. For example, x=12 and y=3 give max 2, so x becomes
            // 6 and y becomes 1.5, while dimensions up to 6 are left as given.
            float max = Mathf.Max (Mathf.Max (x, y, z) / 6, 1);
            x /= max;
            y /= max;
            z /= max;
            Debug.Log ("x: " + x + "\ny: " + y + "\nz: " + z);
            Vector3[] toScale = shape.verticesOriginal;
            shape.vertices = new Vector3[toScale.Length];
            bool premade = shape.premade;
            for (int i = 0; i < toScale.Length; i++)
            {
                shape.vertices [i] = new Vector3 (
                    determinePrefix (toScale [i].x, x, premade),
                    determinePrefix (toScale [i].y, y, premade),
                    determinePrefix (toScale [i].z, z, premade)
                );
            }
        }

        /// <summary>
        /// Premade coordinates are multiplied by the factor. Otherwise c moves away from zero by
        /// (r-1)/2, so a span from -0.5 to 0.5 with r=3 becomes -1.5 to 1.5, a width of 3.
        /// Coordinates at zero stay at zero.
        /// </summary>
        static private float determinePrefix (float c, float r, bool premade)
        {
            if (premade)
                return c * r;
            r--;
            if (c > 0)
            {
                return c + (r / 2);
            }
            else if(c < 0)
            {
                return c - (r / 2);
            }

            return 0;
        }

        static private float sizeCalculate (int sides) 
        {
            // 3 sides give 1, 4 sides give about 0.917, and large counts approach 2/3.
            return (sides / 3f + 2) / (2 * sides) + 0.5f;
        }

        public static float calculate (int sides, float axis)
        {
            return 3 * axis / (axis + 5) * sizeCalculate (sides);
        }

        public static float length (Vector3 v1, Vector3 v2)
        {
            return (float) Math.Sqrt (Math.Pow (v2.x - v1.x, 2) + Math.Pow (v2.y - v1.y, 2) + Math.Pow (v2.z - v1.z, 2));
        }

        /// <summary>
        /// Applies Heron's formula to the three side lengths.
        /// </summary>
        public static float surface (Vector3 v1, Vector3 v2, Vector3 v3)
        {
            float a = length (v1, v2);
            float b = length (v2, v3);
            float c = length (v3, v1);

            float s = (a + b + c) / 2;
            return (float) Math.Sqrt (s * (s - a) * (s - b) * (s - c));
        }
    }
}
