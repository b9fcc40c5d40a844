// Unity engine stand-in (being written).
namespace UnityEngine
{
}
