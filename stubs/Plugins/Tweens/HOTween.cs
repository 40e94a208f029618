// Stands in for HOTween (namespace Holoville.HOTween). The game's files only import the namespace and
// call nothing in it: this empty class keeps the namespace in the build.
namespace Holoville.HOTween
{
    public static class HOTween
    {
    }
}
