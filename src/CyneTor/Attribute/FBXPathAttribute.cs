/*
 * Attribute for a field or property that stores a path string exactly as given.
 */
using System;

namespace CyneTor.Attribute
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FBXPathAttribute : System.Attribute
    {
        public string path;

        public FBXPathAttribute(string path)
        {
            this.path = path;
        }
    }
}
