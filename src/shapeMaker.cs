/*
 * Singleton that turns a Shape into the on-screen object. makeData copies a list entry, optionally
 * parses a data string into it, and then calls refresh. refresh has the Shape rebuild its
 * geometry, loads vertices and triangles into this object's mesh and collider, and replaces a
 * child "sides" object that draws shape.lines as line segments. Shapes whose shape field is "2d"
 * are rotated −90° about X together with the axis object after building.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Mesh = UnityEngine.Mesh;
using Object = UnityEngine.Object;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Material))]
[RequireComponent(typeof(MeshCollider))]
public class shapeMaker : MonoBehaviour
{

    public Shape shape;
    
    GameObject go;
    
    Mesh mesh;
    MeshCollider mcol;

    [SerializeField] private Material linesMat;

    [SerializeField] private GameObject axis;

    readonly NumberStyles style = NumberStyles.Number | NumberStyles.AllowCurrencySymbol;
    readonly CultureInfo culture = CultureInfo.InvariantCulture;

    public static shapeMaker Instance;
    /// <summary>
    /// Only the first instance registers itself and caches its GameObject, mesh and collider. Any
    /// later instance keeps these null.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            go = gameObject;
            mesh = GetComponent<MeshFilter>().mesh;
            mcol = GetComponent<MeshCollider>();
        }
    }

    
    /// <summary>
    /// Returns increase with the sign of def. For example (−2, 0.5) gives −0.5, while (0, 0.5)
    /// gives 0.5 because zero counts as positive.
    /// </summary>
    float plusMinus(float def, float increase) {
        if (def < 0)
            return -increase;
        else
            return increase;
    }

    

    /// <summary>
    /// _data is split on ';'. A part holding '=' sets a field by its two-letter prefix (o=, x=, y=,
    /// z=, s=), and o= may carry a variant after ':'. Any other part is a comma-separated row of
    /// points. For example "o=cube:b;x=2;1,2,3;4,5,6" gives shape "cube", variante "b", x 2 and
    /// points [1,2,3,4,5,6].
    /// </summary>
    public void makeData(String name = null, Shape obj = null, string _data = null) {

        shape = new Shape();
        
        if (obj != null)
            shape.setData(obj);
        if (_data != null)
        {
            float _f;
            int _i, expected = 0;
            string[] s;
            var temp = new List<float>();
            foreach (string parameters in _data.Split(';'))
            {
                if (parameters.Contains("="))
                {
                    if (parameters.Substring(0, 2) == "o=")
                    {
                        s = parameters.Substring(2).Split(':');
                        shape.shape = s[0];
                        if (s.Length > 1)
                            shape.variante = s[1];
                    }
                    else if (parameters.Substring(0, 2) == "x=" && float.TryParse(parameters.Substring(2), style, culture, out _f))
                        shape.x = _f;
                    else if (parameters.Substring(0, 2) == "y=" && float.TryParse(parameters.Substring(2), style, culture, out _f))
                        shape.y = _f;
                    else if (parameters.Substring(0, 2) == "z=" && float.TryParse(parameters.Substring(2), style, culture, out _f))
                        shape.z = _f;
                    else if (parameters.Substring(0, 2) == "s=" && int.TryParse(parameters.Substring(2), style, culture, out _i))
                        shape.sides = _i;
                }
                else
                {
                    var pp = new List<float>();
                    int curr = 0;
                    foreach (string point in parameters.Split(','))
                    {
                        curr++;
                        // An empty field counts as 0, so "1,,3" adds 1, 0, 3. An unparsable field
                        // counts toward the row length but adds no value.
                        if (point == "")
                        {
                            pp.Add(0);
                            continue;
                        }
                            
                        if (float.TryParse(point, style, culture, out _f))
                        {
                            pp.Add(_f);
                        }
                    }

                    // The first point row fixes the expected field count. A later row of a
                    // different length shows "ERROR 24" for five seconds and stops parsing, while
                    // rows already added are kept.
                    if (expected == 0)
                        expected = curr;
                    
                    if (expected == curr)
                        temp.AddRange(pp);
                    else
                    {
                        console.Instance.startCountdown("ERROR 24", 5f);
                        break;
                    }
                }
            }
            // points is replaced only when at least one row was read, so data with only key=value
            // parts keeps the copied points.
            if (temp.Count > 0)
                shape.points = temp.ToArray();
            Debug.Log("Data created!");
        }
        
        refresh(true);
    }

    /// <summary>
    /// Rotations are zeroed first so the geometry is built upright. setup chooses Shape.makeObject
    /// (a full rebuild) over Shape.refresh.
    /// </summary>
    public void refresh(bool setup = false) {

        axis.transform.eulerAngles = new Vector3(0, 0, 0);
        go.transform.eulerAngles = new Vector3(0, 0, 0);

        if (setup)
            shape.makeObject();
        else
            shape.refresh();

        CreateMesh();
        makeLines();

        if (shape.shape == "2d") {
            axis.transform.eulerAngles = new Vector3(-90, 0, 0);
            go.transform.eulerAngles = new Vector3(-90, 0, 0);
        }
    }

    public void CreateMesh()
    {
        
        // Clearing first stops the new vertex array being checked against the old triangle
        // indices, which would fail when the vertex count shrinks.
        mesh.Clear();
        mesh.vertices = shape.vertices;
        mesh.triangles = shape.triangles;
        mesh.RecalculateNormals();

        // The collider is given the rebuilt mesh so picking matches what is drawn.
        mcol.sharedMesh = mesh;
        
        Debug.Log("Mesh created!");
    }

    GameObject lines;

    /// <summary>
    /// Destroys the previous line object and its mesh instance before making a new one, so repeated
    /// refreshes do not pile up children or meshes.
    /// </summary>
    void makeLines()
    {
        if (lines != null)
        {
            Destroy(lines.GetComponent<MeshFilter>().mesh);
            Destroy(lines);
        }

        lines = new GameObject("sides");
        lines.transform.parent = go.transform;
        lines.transform.localScale = Vector3.one;
        lines.transform.localPosition = Vector3.zero;

        lines.AddComponent<MeshFilter>();
        var mesh_ = lines.GetComponent<MeshFilter>().mesh;
        
        lines.AddComponent<MeshRenderer>();
        lines.GetComponent<MeshRenderer>().material = linesMat;

        mesh_.vertices = shape.vertices;
        mesh_.triangles = shape.triangles;
        // Replaces submesh 0's triangles with shape.lines drawn as line pairs, so this child shows
        // only edges in linesMat.
        mesh_.SetIndices(shape.lines, MeshTopology.Lines, 0);
        
        mesh.RecalculateNormals();
    }


}
