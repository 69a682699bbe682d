// Stand-ins for engine namespaces that src only imports (UnityEngine.Serialization, UnityEngine.Scripting, UnityEngine.Internal): one placeholder type each.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}

namespace UnityEngine.Internal
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class ExcludeFromDocsAttribute : Attribute
    {
    }
}
