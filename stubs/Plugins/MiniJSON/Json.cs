// Stands in for MiniJSON (namespace MiniJSON). The game's files only import the namespace and call
// nothing in it: this empty class keeps the namespace in the build.
namespace MiniJSON
{
    public static class Json
    {
    }
}
