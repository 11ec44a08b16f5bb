/*
 * Holds a named, mutable list of preset colours and raises OnColorsUpdated with that same list
 * after each add or replace.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.HSVPicker
{
    public class ColorPresetList
    {
        public string ListId { get; private set; }
        public List<Color> Colors { get; private set; }

        public event UnityAction<List<Color>> OnColorsUpdated;

        public ColorPresetList(string listId, List<Color> colors = null)
        {
            if (colors == null)
                colors = new List<Color>();

            // A supplied list is kept by reference, so outside changes to it show up here without
            // raising the event.
            Colors = colors;
            ListId = listId;
        }

        public void AddColor(Color color)
        {
            Colors.Add(color);

            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }

        public void UpdateList(IEnumerable<Color> colors)
        {
            Colors.Clear();
            Colors.AddRange(colors);

            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }
    }
}
