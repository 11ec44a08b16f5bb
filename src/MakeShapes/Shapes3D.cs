/*
 * Builds the mesh data for a prism (shape "0") or a pyramid (shape "1") on a regular polygon base,
 * then measures it. Vertices are set first, either from supplied coordinates or from generated
 * rings, and this step also sets sides. Triangles and lines then index into that vertex layout,
 * and volume reads the base fan at the head of the triangle list, so vertices and triangles must
 * run before volume. A prism stores its first ring at indices 0 to sides-1 and its second ring at
 * sides to 2*sides-1. A pyramid stores its base ring at 0 to sides-1 and its apex at index sides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MakeShapes
{
    public static class Shapes3D
    {
        /// <summary>
        /// Unpacks flat x,y,z triples into vertices, and a trailing one or two floats are dropped.
        /// Unlike the generated path, it neither sets verticesOriginal nor calls resize, so the
        /// coordinates are used as given.
        /// </summary>
        public static void vertices (Shape shape, float[] data)
        {
            Vector3[] vertices = new Vector3[data.Length / 3];
            int index = 0;
            for (int i=0; i<data.Length / 3; i++)
            {
                vertices [i] = new Vector3 (data[index++], data[index++], data[index++]);
            }
            shape.vertices = vertices;
            // Derives sides from the layout: a prism has two rings, so 8 vertices give 4, and a
            // pyramid has one ring plus the apex, so 5 vertices give 4.
            shape.sides = shape.shape == "0" ? vertices.Length / 2 : vertices.Length - 1;
        }

        public static void vertices (Shape shape)
        {
            int sides = (int) shape.sides;
            Vector3[] combination = new Vector3[8];
            // With axis 1, calculate gives 0.5 times sizeCalculate, for example 0.5 for 3 sides
            // and about 0.458 for 4. This value sizes both rings and sets the apex height.
            float max = Shapes.calculate (sides, 1f);

            switch (shape.shape)
            {
                case "0":
                    combination = new Vector3[sides * 2];
                    // The first ring is built with offset -max/2 and the second with +max/2. Each
                    // is copied in order, so vertex i and vertex i+sides are partners.
                    Vector3[] bottom = Shapes2D.vertices (sides, max, -max / 2);
                    for (int i = 0; i < sides; i++)
                    {
                        combination [i] = bottom [i];
                    }
                    Vector3[] top = Shapes2D.vertices (sides, max, max / 2);
                    for (int i = sides; i < sides * 2; i++)
                    {
                        combination [i] = top [i - sides];
                    }
                    break;

                case "1":
                    combination = new Vector3[sides + 1];
                    Vector3[] baseArray = Shapes2D.vertices (sides, max, -max / 2);
                    for (int i = 0; i < sides; i++)
                    {
                        combination [i] = baseArray [i];
                    }
                    // The apex sits on the axis at height max/2.
                    combination [sides] = new Vector3 (0f, max / 2, 0);
                    break;
            }
                
            shape.vertices = combination;
            // Both fields share this array. resize then assigns a new scaled array to vertices and
            // leaves verticesOriginal as the unscaled source for later resizes.
            shape.verticesOriginal = combination;
            Shapes.resize (shape);
        }

        public static void triangles (Shape shape)
        {
            int sides = (int) shape.sides;
            List<int> triangles = new List<int> ();

            // A fan from vertex 0 over the first ring gives sides-2 triangles (0,i+1,i+2), for
            // example (0,1,2) and (0,2,3) for 4 sides. It must stay at the start of the list,
            // because volume reads exactly these (sides-2)*3 indices.
            for (int i = 0; i < sides - 2; i++)
            {
                triangles.Add (0);    
                triangles.Add (i + 1);
                triangles.Add (i + 2);
            }

            switch (shape.shape)
            {
                case "0":
                    // Each side i adds two triangles that form the quad between the rings: (i,
                    // i+sides, i+sides+1) and (i+sides+1, i+1, i). On the last side the next
                    // indices wrap to sides and 0, so with 4 sides, i=3 gives (3,7,4) and (4,0,3).
                    for (int i = 0; i < sides; i++)
                    {
                        triangles.Add (i);
                        triangles.Add (i + sides);

                        if (i + sides + 1 < sides * 2)
                        {
                            triangles.Add (i + sides + 1);
                            triangles.Add (i + sides + 1);
                        }
                        else
                        {
                            triangles.Add (sides);
                            triangles.Add (sides);
                        }

                        if (i + 1 < sides)
                        {
                            triangles.Add (i + 1);
                        }
                        else
                        {
                            triangles.Add (0);
                        }

                        triangles.Add (i);
                    }

                    // A fan over the second ring around vertex sides, with its indices reversed
                    // relative to the first cap, for example (6,5,4) and (7,6,4) for 4 sides.
                    for (int i = sides; i < (sides * 2) - 2; i++)
                    {
                        triangles.Add (i + 2);
                        triangles.Add (i + 1);
                        triangles.Add (sides);
                    }
                    break;

                case "1":
                    // Adds one triangle per side from the apex, (sides, next, i), where next wraps
                    // to 0.
                    for (int i = 0; i < sides; i++)
                    {
                        triangles.Add (sides);
                        if (i + 1 < sides)
                        {
                            triangles.Add (i + 1);
                        }
                        else
                        {
                            triangles.Add (0);
                        }
                        triangles.Add (i);
                    }
                    break;
            }
        
            shape.triangles = triangles.ToArray ();
        }

        /// <summary>
        /// Fills lines with pairs of vertex indices, one pair per edge.
        /// </summary>
        public static void lines (Shape shape)
        {
            int sides = (int) shape.sides;
            int index = 0;
            switch (shape.shape)
            {
                case "0":
                    // Three edges per side: the first-ring edge, the matching second-ring edge,
                    // and the edge joining i to i+sides. With 4 sides this gives 12 edges and 24
                    // entries.
                    shape.lines = new int[sides * 2 * 3];
                    for (int i = 0; i < sides; i++)
                    {
                        shape.lines [index] = i;
                        shape.lines [index + 1] = i + 1 < sides ? i + 1 : 0;
                        index += 2;
                        shape.lines [index] = i + sides;
                        shape.lines [index + 1] = i + 1 < sides ? i + sides + 1 : sides;
                        index += 2;
                        shape.lines [index] = i;
                        shape.lines [index + 1] = i + sides;
                        index += 2;
                    }
                    break;

                case "1":
                    // Two edges per side: the base edge and the edge from i to the apex at index
                    // sides.
                    shape.lines = new int[sides * 2 * 2];
                    for (int i = 0; i < sides; i++)
                    {
                        shape.lines [index] = i;
                        shape.lines [index + 1] = i + 1 < sides ? i + 1 : 0;
                        index += 2;
                        shape.lines [index] = i;
                        shape.lines [index + 1] = sides;
                        index += 2;
                    }
                    break;
            }

        }

        /// <summary>
        /// Computes the total edge length. The Shapes2D.perimeter result is doubled for a prism and
        /// taken once for a pyramid, and the loop then adds each joining edge, from vertex i to
        /// i+sides or to the apex.
        /// </summary>
        public static void perimeter (Shape shape)
        {
            float perimeter = 0f;
            Vector3[] vertices = shape.vertices;
            int sides = (int) shape.sides;

            switch (shape.shape)
            {
                case "0":
                    perimeter += Shapes2D.perimeter (shape) * 2;
                    for (int i = 0; i < sides; i++)
                    {
                        perimeter += Shapes.length (vertices [i], vertices [i + sides]);
                    }
                    break;

                case "1":
                    perimeter += Shapes2D.perimeter (shape);
                    for (int i = 0; i < sides; i++)
                    {
                        perimeter += Shapes.length (vertices [i], vertices [sides]);
                    }
                    break;
            }
            Debug.Log (perimeter);
            shape.perimeter = perimeter;
        }

        public static void surface (Shape shape)
        {
            shape.surface = Shapes2D.surface (shape);
        }

        /// <summary>
        /// Multiplies the base area by a height, and a pyramid's by a third of it. The area comes from
        /// the first (sides-2)*3 triangle indices, which form the cap fan, so triangles must already
        /// have run. With fewer than 2 sides the length is negative and SubArray throws.
        /// </summary>
        public static void volume (Shape shape)
        {
            int sides = (int) shape.sides;
            Vector3[] vertices = shape.vertices;
            float volume = Shapes2D.surface (vertices, SubArray (shape.triangles, 0, (sides - 2) * 3));
            switch (shape.shape)
            {
                case "0":
                    // The prism height is the distance between vertex 0 and its partner in the
                    // second ring.
                    volume *= Shapes.length (vertices [0], vertices [sides]);
                    break;

                case "1":
                    // The pyramid height is the apex's height above the base ring, and a pyramid
                    // holds a third of the prism on the same base.
                    volume = volume * (vertices [sides].y - vertices [0].y) / 3;
                    break;
            }
            Debug.Log (volume);
            shape.volume = volume;
        }

        /// <summary>
        /// Copies length elements, starting at index, into a new array. Array.Copy throws if the
        /// range runs past the end of data.
        /// </summary>
        public static T[] SubArray<T> (this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy (data, index, result, 0, length);
            return result;
        }
    }
}
