// Stands in for OrgLitJson (a LitJson build). The game's files only import the namespace and call
// nothing in it: this empty class keeps the namespace in the build.
namespace OrgLitJson
{
    public static class JsonMapper
    {
    }
}
