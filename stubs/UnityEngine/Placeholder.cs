// Stand-in for the Unity engine (UnityEngine.dll): see the README.
namespace UnityEngine
{
}
