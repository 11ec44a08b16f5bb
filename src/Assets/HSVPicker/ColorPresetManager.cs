/*
 * Returns the shared preset list for an id, creating and caching an empty one on the first request
 * so that later callers get the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.HSVPicker
{
    public static class ColorPresetManager
    {
        public static ColorPresetList Get(string listId = "default")
        {
            ColorPresetList list;
            if (!_presets.TryGetValue(listId, out list))
            {
                list = new ColorPresetList(listId);
                _presets.Add(listId, list);
            }

            return list;
        }

        private static Dictionary<string, ColorPresetList> _presets = new Dictionary<string, ColorPresetList>();
    }
}
