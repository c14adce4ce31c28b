/*
 * Serializable pair of a sorting layer name and an order. It is built from a "layer:order" string
 * by ConvertFrom, which logs and returns null on any malformed input.
 */
using System;
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Unity SortingGroup에 해당하는 데이터 모델.
    /// </summary>
    [System.Serializable]
    public class SortingInfo
    {
        public SortingInfo()
        {
        }

        public SortingInfo(string layer, int order)
        {
            layerName = layer;
            this.order = order;
        }

        public string layerName;
        public int order;

        static public SortingInfo ConvertFrom(string groupName)
        {
            // Exactly one colon is required: "UI:3" splits into two tokens, while "UI" and
            // "UI:3:1" are rejected.
            var tokens = groupName.Split(':');
            if (tokens.Length != 2)
            {
                Log.Error("Invalid group name style. (ex)UI:3, {0}", groupName);
                return null;
            }

            string sortingLayerName = tokens[0];
            int sortingLayer = UnityEngine.SortingLayer.NameToID(sortingLayerName);
            // An ID of 0 is treated as unknown. The Default layer also has ID 0, so names
            // resolving to it fail this check as well.
            if (sortingLayer == 0)
            {
                Log.Error("Invalid sorting layer name token. {0}", sortingLayerName);
                return null;
            }

            var token2 = tokens[1];
            int sortingOrder = -1;
            if (int.TryParse(token2, out sortingOrder) == false)
            {
                Log.Error("Invalid sorting order token. {0}", token2);
                return null;
            }

            return new SortingInfo(sortingLayerName, sortingOrder);
        }
    }
}
