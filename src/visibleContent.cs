/*
 * Shows the size, exercise and data panels for the selected Shape and builds one sizeCheck row for
 * each dimension it marks as changeable. Rows from the previous selection are destroyed first.
 * Length rows run from 0.5 with no upper limit and a "cm" suffix. The sides row runs from 3 to 10.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ReadJson;
using SimpleJSON;
using UnityEngine;

public class visibleContent : MonoBehaviour
{
    [SerializeField] private GameObject sizePannel;
    
    [SerializeField] private GameObject insert;

    [SerializeField] private GameObject exercisePannel;

    [SerializeField] private GameObject dataPanel;


    [SerializeField] private GameObject sizeTemplate;

    private List<GameObject> objects = new List<GameObject>();
    
    public void setActiveContent(Shape o) {
        sizePannel.SetActive(true);
        exercisePannel.SetActive(true);
        dataPanel.SetActive(true);


        reset();
        if (o.changeX != null)
            if (o.changeX.Value)
                makeOption("x", "cm", 0.5f, 0, o.x.Value, "#FF0000");
        if (o.changeY != null)
            if (o.changeY.Value)
                makeOption("y", "cm", 0.5f, 0, o.y != null ? o.y.Value : o.x.Value, "#00FF00");
        if (o.changeZ != null)
            if (o.changeZ.Value)
                makeOption("z", "cm", 0.5f, 0, o.z != null ? o.z.Value : o.x.Value, "#0000FF");
        if (o.changeSides != null)
            if (o.changeSides.Value)
                makeOption("s", "", 3, 10, o.sides.Value);
    }
    /// <summary>
    /// Waiting for the end of the frame lets the new row's parenting settle before the container is
    /// toggled to redo its layout.
    /// </summary>
    IEnumerator wait() {
        yield return new WaitForEndOfFrame();
        insert.SetActive(false);
        insert.SetActive(true);
    }

    void makeOption(string type, String suffix, float min, float max, float value, String color = null) {
        var n = Instantiate(sizeTemplate);
        var sz = n.GetComponent<sizeCheck>();
        sz.suffix = suffix;
        sz.axis = type;
        sz.min = min;
        sz.max = max;
        sz.setText(color);
        // changed runs before the row is parented, so the first value is pushed into the current
        // shape straight away, except for a value of 1, which changed ignores.
        sz.changed(value);
        
        n.transform.SetParent(insert.transform);

        objects.Add(n);
        StartCoroutine(wait());
    }

    public void reset() {
        foreach (GameObject o in objects)
            Destroy(o);
        objects = new List<GameObject>();
    }

}
