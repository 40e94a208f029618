// Stands in for DOTween (namespace DG.Tweening). The game's files only import the namespace and call
// nothing in it: this empty class keeps the namespace in the build.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
