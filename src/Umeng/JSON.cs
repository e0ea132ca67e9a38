/*
 * Thin entry point that forwards JSON text to JSONNode.Parse.
 */
using UnityEngine;
namespace Umeng
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
