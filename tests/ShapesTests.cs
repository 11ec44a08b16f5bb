/*
 * Tests that shapes build the expected geometry. Each test builds a shape from a sides count (via
 * the Make helper) or from explicit corner points, then calls makeObject. It checks the vertices,
 * the triangle indices and the line index pairs, and compares the computed perimeter, surface and
 * volume with closed-form formulas. Shapes2D returns its measures directly, while the Shapes3D
 * calls store them on the shape, so those calls must come before the shape's perimeter, surface
 * and volume values are read.
 */
using System;
using System.Globalization;
using System.Linq;
using MakeShapes;
using UnityEngine;

public class ShapesTests
{
    /// <summary>
    /// The flags are set before makeObject, which reads them while building the mesh. x is fixed at
    /// 1 and changeX is always on.
    /// </summary>
    static Shape Make(string o, int sides, bool changeY = false, bool changeZ = false)
    {
        var s = new Shape { shape = o, sides = sides, x = 1, premade = true, changeX = true };
        if (changeY) s.changeY = true;
        if (changeZ) s.changeZ = true;
        s.makeObject();
        return s;
    }

    static float Length(Vector3 a, Vector3 b) => Shapes.length(a, b);

    [Fact]
    public void A2dPolygonIsARegularPolygonWithFanAndClosedOutline()
    {
        var s = Make("2d", 5);
        Assert.Equal(5, s.vertices.Length);
        // The triangles form a fan from vertex 0, giving sides − 2 triangles: three for a
        // pentagon.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, s.triangles);
        // Lines are index pairs, and the final pair 4,0 closes the outline.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3, 4, 4, 0 }, s.lines);
        Assert.All(s.vertices, v => Assert.Equal(0, v.y));
        float r = Length(Vector3.zero, s.vertices[0]);
        Assert.All(s.vertices, v => Assert.Equal(r, Length(Vector3.zero, v), 4));
        // With circumradius r, each side is 2r·sin(π/n), so the perimeter is n times that. The
        // area is n/2·r²·sin(2π/n), which is 2.5·r²·sin(2π/5) for n = 5.
        Assert.Equal(5 * 2 * r * Math.Sin(Math.PI / 5), Shapes2D.perimeter(s), 3);
        Assert.Equal(2.5 * r * r * Math.Sin(2 * Math.PI / 5), Shapes2D.surface(s), 3);
    }

    [Fact]
    public void APrismOfFourSidesIsACubeThenResizesIntoACuboid()
    {
        var s = Make("0", 4, changeY: true, changeZ: true);
        // Entries at even indices start each pair, so this yields one length per edge: twelve for
        // a cube.
        var edges = s.lines.Select((v, i) => i).Where(i => i % 2 == 0).Select(i => Length(s.vertices[s.lines[i]], s.vertices[s.lines[i + 1]])).ToArray();
        Assert.Equal(12, edges.Length);
        Assert.All(edges, e => Assert.Equal(edges[0], e, 4));
        // These calls fill the shape's perimeter, surface and volume, which are then read through
        // .Value.
        Shapes3D.perimeter(s);
        Shapes3D.surface(s);
        Shapes3D.volume(s);
        float a = edges[0];
        Assert.Equal(12 * a, s.perimeter.Value, 4);
        Assert.Equal(6 * a * a, s.surface.Value, 4);
        Assert.Equal(a * a * a, s.volume.Value, 4);

        s.change(2, "x");
        s.change(3, "y");
        s.change(4, "z");
        // refresh rebuilds the vertices after the three change calls. The bounding box then
        // measures 2a by 3a by 4a.
        s.refresh();
        var size = new Vector3(s.vertices.Max(v => v.x) - s.vertices.Min(v => v.x), s.vertices.Max(v => v.y) - s.vertices.Min(v => v.y), s.vertices.Max(v => v.z) - s.vertices.Min(v => v.z));
        Assert.Equal(2 * a, size.x, 4);
        Assert.Equal(3 * a, size.y, 4);
        Assert.Equal(4 * a, size.z, 4);
        Shapes3D.perimeter(s);
        Shapes3D.surface(s);
        Shapes3D.volume(s);
        // A cuboid has four edges of each length, so the perimeter is 36a. The surface is
        // 2(6+8+12)a² = 52a², and the volume is 24a³.
        Assert.Equal(4 * (2 + 3 + 4) * a, s.perimeter.Value, 3);
        Assert.Equal(2 * (2 * 3 + 2 * 4 + 3 * 4) * a * a, s.surface.Value, 3);
        Assert.Equal(24 * a * a * a, s.volume.Value, 3);
    }

    [Fact]
    public void APyramidIsItsBaseRingAndApex()
    {
        var s = Make("1", 4, changeY: true);
        s.change(2, "y");
        s.refresh();
        Assert.Equal(5, s.vertices.Length);
        var apex = s.vertices[4];
        Assert.Equal(0, apex.x, 5);
        Assert.Equal(0, apex.z, 5);
        Assert.All(s.vertices.Take(4), v => Assert.True(v.y < apex.y));
        float edge = Length(s.vertices[0], s.vertices[1]), slant = Length(s.vertices[0], apex);
        // Sixteen entries give eight edges: four around the base and four up to the apex.
        Assert.Equal(16, s.lines.Length);
        Shapes3D.perimeter(s);
        Shapes3D.surface(s);
        Shapes3D.volume(s);
        Assert.Equal(4 * edge + 4 * slant, s.perimeter.Value, 4);
        float face = Shapes.surface(s.vertices[0], s.vertices[1], apex);
        Assert.Equal(edge * edge + 4 * face, s.surface.Value, 3);
        // This volume, base × height / 3, implies that the height after change(2, "y") equals two
        // base edges.
        Assert.Equal(edge * edge * 2 * edge / 3, s.volume.Value, 4);
    }

    [Fact]
    public void AShapeGivenAsPointsKeepsExactlyThoseCorners()
    {
        // Five xyz triples: four base corners at y = 0 and an apex at height 2.5.
        var points = new float[] { 1, 0, 1, -1, 0, 1, -1, 0, -1, 1, 0, -1, 0, 2.5f, 0 };
        var s = new Shape { shape = "1", points = points };
        s.makeObject();
        // sides comes from the points, here the four base corners.
        Assert.Equal(4, s.sides);
        Assert.Equal(points, s.vertices.SelectMany(v => new[] { v.x, v.y, v.z }));
        var culture = CultureInfo.CurrentCulture;
        // sl-SI uses a comma as its decimal separator. The culture is restored in finally so that
        // later tests are unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("sl-SI");
        try { s.change(1, "x"); }
        finally { CultureInfo.CurrentCulture = culture; }
        // Coordinates are comma-separated with zeros written as empty fields, and 2.5 keeps its
        // dot even under the comma culture.
        Assert.Equal("1,,1;-1,,1;-1,,-1;1,,-1;,2.5,;o=1", s.data);
        // A right triangle with legs 2 and 1 on the y = 0 plane, so its area is 1.
        var flat = new Shape { shape = "2d", points = new float[] { 0, 0, 0, 2, 0, 0, 2, 0, 1 } };
        flat.makeObject();
        Assert.Equal(3, flat.sides);
        Assert.Equal(1, Shapes2D.surface(flat), 5);
    }
}
