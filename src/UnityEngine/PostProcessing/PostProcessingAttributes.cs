/*
 * Declares attributes that attach metadata to serialized fields for inspector drawing: a property
 * name with a dirty flag, a minimum float, a method name for trackball controls, and a trackball
 * grouping marker.
 */
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        /// <summary>
        /// Unlike name, this field is public and writable, so it can be changed after the attribute
        /// is constructed.
        /// </summary>
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The method name is kept as a plain string, and nothing here checks that it names an
        /// existing method.
        /// </summary>
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute() {}
    }
}
