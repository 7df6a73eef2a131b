// Stand-in for UnityEngine.ExposedReference<T>: a reference from an asset to a scene object, resolved by name through
// the graph's resolver; with no resolver or no entry it gives its default value.
namespace UnityEngine
{
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                bool valid;
                Object value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid)
                    return value as T;
            }
            return defaultValue as T;
        }
    }
}
