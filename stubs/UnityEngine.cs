// Stand-in for the engine (UnityEngine): the base classes only.
namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class MonoBehaviour : Object
    {
    }
}
