/*
 * Holds one shape: its identity, mesh arrays, optional dimensions, flags for which dimensions may
 * change, exercise lists and computed measures. setData clears the shape and then copies another
 * shape's fields. change updates a dimension and rebuilds the data string through _data.
 * makeObject and refresh hand the shape to Shapes to draw or resize it. The data string is the
 * serialized form: dimension pairs for premade shapes or a vertex list otherwise, always ending
 * with the shape type.
 */
using System.Collections.Generic;
using MakeShapes;
using UnityEngine;
using System.Globalization;

public class Shape
{
    //Basic shape information
    public string id { get; set; }
    public string shape { get; set; }
    public string variante { get; set; }
    public string data { get; set; }

    //temp shape information
    public Vector3[] vertices { get; set; }
    public Vector3[] verticesOriginal { get; set; }
    public int[] triangles { get; set; }
    public int[] lines { get; set; }
    public float[] points { get; set; }


    //Shape dimentions
    public float? x { get; set; } = null;
    public float? y { get; set; } = null;
    public float? z { get; set; } = null;
    public int? sides { get; set; } = null;

    //Premade shape dimension value allow change
    public bool? changeX { get; set; } = null;
    public bool? changeY { get; set; } = null;
    public bool? changeZ { get; set; } = null;
    public bool? changeSides { get; set; } = null;
    public List<string> exercises { get; set; } = null;
    public List<string> selectedExercises { get; set; } = null;
    public List<string> selectedGivenData { get; set; } = null;
    public Texture2D image { get; set; } = null;
    public bool premade { get; set; }

    //On the fly information
    public float? perimeter { get; set; } = null;
    public float? surface { get; set; } = null;
    public float? volume { get; set; } = null;

    //Set data for a new shape if information is given than use given
    public void setData(Shape s)
    {
        clear();

        id = s.id;
        shape = s.shape;
        variante = s.variante;
        data = s.data;

        vertices = s.vertices;
        // verticesOriginal takes the source's vertices, not its verticesOriginal. Both fields then
        // share the same array, just as the other arrays, lists and the texture are shared with
        // the source.
        verticesOriginal = s.vertices;
        triangles = s.triangles;
        lines = s.lines;
        points = s.points;

        x = s.x;
        y = s.y;
        z = s.z;
        sides = s.sides;

        changeSides = s.changeSides;
        changeX = s.changeX;
        changeY = s.changeY;
        changeZ = s.changeZ;

        exercises = s.exercises;
        selectedExercises = s.selectedExercises;
        selectedGivenData = s.selectedGivenData;

        image = s.image;
        premade = s.premade;

        perimeter = s.perimeter;
        surface = s.surface;
        volume = s.volume;

    }
    public void clear()
    {
        id = null;
        shape = null;
        variante = null;
        data = null;

        vertices = null;
        verticesOriginal = null;
        triangles = null;
        lines = null;
        points = null;

        x = null;
        y = null;
        z = null;
        sides = null;

        changeSides = null;
        changeX = null;
        changeY = null;
        changeZ = null;

        exercises = null;
        selectedExercises = null;
        selectedGivenData = null;

        image = null;
        // premade stays true until setData copies a value.
        premade = true;

        perimeter = null;
        surface = null;
        volume = null;
    }

    //Changes a shape dimensions
    //@return string is a data paramater
    public string change(float i, string a)
    {
        // i is the new value and a the dimension key: x, y, z, or s for sides. An unknown key
        // changes nothing but still rebuilds data. Example: with changeY false, change(3, "x")
        // sets both x and y to 3.
        Debug.Log(string.Format("Changing: {0} -> {1}\n Previous values: x:{2}, y:{3}, z:{4}, sides:{5}",a,i,x,y,z,sides));
        switch (a)
        {
            case "x":
                x = i;
                if ((changeY ?? true) == false) y = i;
                if ((changeZ ?? true) == false) z = i;
                break;
            case "y":
                y = i;
                break;
            case "z":
                z = i;
                break;
            case "s":
                // Sides are truncated: 4.7 becomes 4.
                sides = (int)i;
                break;

        }

        _data();

        return data;
    }
    //Take all shape dimensions and make datastring from it
    public void _data()
    { 
        // Premade example: sides 4, x 2, y 3.456, z equal to x, shape "3d" gives
        // "s=4;x=2;y=3.46;o=3d". y or z is written only when it is set and differs from x.
        string d = "";
        if (premade)
        {
            d += "s="+sides +";";
            // en-US formatting keeps a dot as the decimal separator whatever the device culture.
            d += "x=" + Round((float)x,2).ToString("G",new CultureInfo("en-US")) + ";";
            if (x != y && y != null) d += "y=" + Round((float)y, 2).ToString("G", new CultureInfo("en-US")) + ";";
            if (x != z && z != null) d += "z=" + Round((float)z, 2).ToString("G", new CultureInfo("en-US")) + ";";
        }
        else
        {
            // Other shapes list each vertex as x,y,z, leaving zero components empty, so (1, 0,
            // 0.5) becomes "1,,0.5;". These numbers keep a dot as well.
            foreach (var v in vertices)
            {
                var fx = v.x == 0 ? "" : Round(v.x,2).ToString("G", new CultureInfo("en-US"));
                var fy = v.y == 0 ? "" : Round(v.y,2).ToString("G", new CultureInfo("en-US"));
                var fz = v.z == 0 ? "" : Round(v.z,2).ToString("G", new CultureInfo("en-US"));
                d += fx + "," + fy + "," + fz + ";";
            }

        }
        d += "o=" + shape;
        data = d;
    }
    /// <summary>
    /// Round(3.456f, 2) scales to 345.6, rounds to 346 and divides back to 3.46.
    /// </summary>
    public static float Round(float value, int digits)
    {
        float mult = Mathf.Pow(10.0f, digits);
        return Mathf.Round(value * mult) / mult;
    }

    //Make a new object in scene
    public void makeObject()
    {
        // Only the shape value "2d" passes true; any other value, including null, takes the second
        // call.
        if(shape == "2d")
        {
            Shapes.shape(this,true);
        }
        else
        {
            Shapes.shape(this);
        }
        
    }

    //Redraw a object in scene
    public void refresh()
    {
        Shapes.resize(this);
    }
}
