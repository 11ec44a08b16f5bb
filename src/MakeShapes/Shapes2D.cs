/*
 * Builds the mesh data for a flat regular polygon (shape "2d") and holds the ring that Shapes3D
 * stacks into prisms and pyramids, then measures it. A ring lies in the plane y = offset around
 * the y axis, its corners in order so that corner i and i+1 are neighbours. Its corners sit on a
 * circle of radius max/sqrt(2), placed so that one edge runs along the x axis: a square ring
 * has edges of length max along the x and z axes, so a prism of 4 sides with height max is a cube.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MakeShapes
{
    public static class Shapes2D
    {
        public static Vector3[] vertices (int sides, float max, float offset)
        {
            Vector3[] ring = new Vector3[sides];
            float radius = max / (float) Math.Sqrt (2);
            for (int i = 0; i < sides; i++)
            {
                // The last corner and corner 0 lie either side of the -z direction, so the edge
                // between them is parallel to x.
                double angle = 2 * Math.PI * i / sides + Math.PI / sides - Math.PI / 2;
                ring [i] = new Vector3 (radius * (float) Math.Cos (angle), offset, radius * (float) Math.Sin (angle));
            }
            return ring;
        }

        /// <summary>
        /// Unpacks flat x,y,z triples into vertices as Shapes3D does; sides is the number of corners.
        /// </summary>
        public static void vertices (Shape shape, float[] data)
        {
            Shapes3D.vertices (shape, data);
            shape.sides = shape.vertices.Length;
        }

        public static void vertices (Shape shape)
        {
            int sides = (int) shape.sides;
            Vector3[] polygon = vertices (sides, Shapes.calculate (sides, 1f), 0);
            shape.vertices = polygon;
            shape.verticesOriginal = polygon;
            Shapes.resize (shape);
        }

        /// <summary>
        /// A fan from vertex 0: (0,i+1,i+2) for each of the sides-2 triangles, the cap that
        /// Shapes3D.triangles starts with and, for a shape that is neither "0" nor "1", all it adds.
        /// </summary>
        public static void triangles (Shape shape)
        {
            Shapes3D.triangles (shape);
        }

        /// <summary>
        /// Fills lines with the closed outline: (i, i+1) for each corner, the last back to 0.
        /// </summary>
        public static void lines (Shape shape)
        {
            int sides = (int) shape.sides;
            shape.lines = new int[sides * 2];
            for (int i = 0; i < sides; i++)
            {
                shape.lines [i * 2] = i;
                shape.lines [i * 2 + 1] = i + 1 < sides ? i + 1 : 0;
            }
        }

        /// <summary>
        /// The length around the first ring: corner i to i+1, closing back to 0.
        /// </summary>
        public static float perimeter (Shape shape)
        {
            int sides = (int) shape.sides;
            float perimeter = 0f;
            for (int i = 0; i < sides; i++)
            {
                perimeter += Shapes.length (shape.vertices [i], shape.vertices [i + 1 < sides ? i + 1 : 0]);
            }
            return perimeter;
        }

        /// <summary>
        /// The area of the whole surface: the sum of all the shape's triangles.
        /// </summary>
        public static float surface (Shape shape)
        {
            return surface (shape.vertices, shape.triangles);
        }

        public static float surface (Vector3[] vertices, int[] triangles)
        {
            float surface = 0f;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                surface += Shapes.surface (vertices [triangles [i]], vertices [triangles [i + 1]], vertices [triangles [i + 2]]);
            }
            return surface;
        }
    }
}
