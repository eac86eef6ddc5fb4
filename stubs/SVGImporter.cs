// Stand-in for the SVG asset package: a vector asset, the UI graphic that shows one, and the 2D
// transform that the UV mappers pass on.
using System;
using UnityEngine;

namespace SVGImporter
{
    public class VrSVGAsset : ScriptableObject
    {
    }

    public class VrSVGImage : MonoBehaviour
    {
        public VrSVGAsset vectorGraphics;
    }
}

namespace SVGImporter.Rendering
{
    /// <summary>Position, rotation in degrees around z, and scale.</summary>
    [Serializable]
    public class SVGTransform2D
    {
        public Vector2 position;
        public float rotation;
        public Vector2 scale = Vector2.one;

        public SVGTransform2D() { }

        public SVGTransform2D(Vector2 position, float rotation, Vector2 scale)
        {
            TRS(position, rotation, scale);
        }

        public Matrix4x4 matrix
        {
            get { return Matrix4x4.TRS(position, Quaternion.Euler(0f, 0f, rotation), new Vector3(scale.x, scale.y, 1f)); }
        }

        public void SetTransform(SVGTransform2D other)
        {
            TRS(other.position, other.rotation, other.scale);
        }

        public void TRS(Vector2 position, float angle, Vector2 scale)
        {
            this.position = position;
            rotation = angle;
            this.scale = scale;
        }

        /// <summary>Translation, the angle of the x axis, and the lengths of the x and y axes.</summary>
        public static SVGTransform2D DecomposeMatrix(Matrix4x4 matrix)
        {
            return new SVGTransform2D(new Vector2(matrix[0, 3], matrix[1, 3]),
                                      Mathf.Atan2(matrix[1, 0], matrix[0, 0]) * Mathf.Rad2Deg,
                                      new Vector2(new Vector2(matrix[0, 0], matrix[1, 0]).magnitude, new Vector2(matrix[0, 1], matrix[1, 1]).magnitude));
        }
    }
}
