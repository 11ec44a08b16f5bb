// Stand-in for the Unity engine, not Unity itself: textures (with a real PNG encoder), meshes,
// materials and the camera. Nothing is drawn; each keeps what it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Rows from the bottom, as in Unity.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// Does nothing here; Unity's Apply uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>A PNG file image, top row first, so the picture is upright.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var px = tex.GetPixels();
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = tex.height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < tex.width; x++)
                    {
                        var c = px[y * tex.width + x];
                        foreach (var v in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)Math.Round(Math.Clamp(v, 0, 1) * 255));
                    }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)tex.width);
            BigEndian(header, 4, (uint)tex.height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            var len = new byte[4];
            BigEndian(len, 0, (uint)data.Length);
            s.Write(len);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var sum = new byte[4];
            BigEndian(sum, 0, ~crc);
            s.Write(sum);
        }
    }

    public enum MeshTopology { Triangles, Lines }

    public class Mesh : Object
    {
        readonly Dictionary<int, int[]> indices = new Dictionary<int, int[]>();
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; indices.Clear(); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => this.indices[submesh] = indices;
        public int[] GetIndices(int submesh) => indices.TryGetValue(submesh, out var i) ? i : triangles;
        /// <summary>
        /// Does nothing here; Unity's RecalculateNormals computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get; set; } = Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
    }

    public class MeshFilter : Component
    {
        Mesh made;
        public Mesh mesh => made ??= new Mesh();
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }
}
