using UnityEngine;

namespace Mimpi
{
    /// <summary>
    /// Marks a string field that holds a Resources path; only the editor reads it.
    /// </summary>
    public class ResourcesPropertyAttribute : PropertyAttribute
    {
        public ResourcesPropertyAttribute(string filter)
        {
        }
    }
}
